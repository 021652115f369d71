/*
 * Xamarin.Forms page code-behind whose constructor just loads its XAML-defined layout.
 */
using ZensaBex.ViewModels;
using Xamarin.Forms;

namespace ZensaBex.Views
{
    public partial class HistoryPage : ContentPage
    {
        public HistoryPage()
        {
            InitializeComponent();
        }
    }
}
