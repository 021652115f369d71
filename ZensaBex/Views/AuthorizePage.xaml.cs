/*
 * Code-behind for a compiled XAML page that loads its markup, then binds it to a view model built
 * from the given city and optional phone.
 */
using ZensaBex.Models;
using ZensaBex.ViewModels;
using Refit;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZensaBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AuthorizePage : ContentPage
    {
        /// <summary>
        /// When phone is omitted it stays null and is passed to the view model as is.
        /// </summary>
        public AuthorizePage(City tempCity, string phone = null)
        {
            InitializeComponent();
            BindingContext = new AuthorizePageViewModel(tempCity, phone);
        }
    }
}
