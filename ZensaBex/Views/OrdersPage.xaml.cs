/*
 * Code-behind for a Xamarin.Forms page whose layout is defined in compiled XAML.
 */
using ZensaBex.ViewModels;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZensaBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrdersPage : ContentPage
    {
        public OrdersPage()
        {
            // Creates the XAML-declared controls, which stay unset until this call.
            InitializeComponent();
        }
    }
}
