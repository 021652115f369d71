/*
 * Shows one history item by binding the page's XAML to a view model built from the item and its
 * status.
 */
using ZensaBex.Models;
using ZensaBex.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZensaBex.Models.CalveViaModels;

namespace ZensaBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HistoryItemPage : ContentPage
    {
        public HistoryItemPage(HistoryItem tempOrder, HistoryItemStatus status)
        {
            // Creates the XAML-defined controls first, so their bindings exist when the binding
            // context is set.
            InitializeComponent();

            BindingContext = new HistoryItemPageViewModel(tempOrder, status);
        }
    }
}
