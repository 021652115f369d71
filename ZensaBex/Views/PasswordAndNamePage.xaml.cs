/*
 * Loads the page's compiled XAML, then hands the received city, phone and code to a new view model
 * that becomes its binding context.
 */
using ZensaBex.Models;
using ZensaBex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZensaBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PasswordAndNamePage : ContentPage
    {
        public PasswordAndNamePage(City tempCity, string phone, string code)
        {
            InitializeComponent();
            // Set after InitializeComponent, so the controls built from XAML already exist and
            // inherit this context.
            BindingContext = new PasswordAndNamePageViewModel(tempCity, phone, code);
        }
    }
}
