using Xamarin.Forms;

namespace ZensaBex.Controls
{
    /// <summary>
    /// The ListView of the city, language, payment and order-detail lists; the pages set all
    /// it needs (ItemsSource, ItemTemplate, ItemTapped, Footer, SelectionMode).
    /// </summary>
    public class CustomListView : ListView
    {
    }
}
