/*
 * Password-recovery page whose XAML bindings resolve against a view model built from the supplied
 * city.
 */
namespace ZensaBex.Views {
    using Xamarin.Forms.Xaml;
    
    
    public partial class ForgotPasswordPage : global::Xamarin.Forms.ContentPage {

        public ForgotPasswordPage(ZensaBex.Models.City tempCity)
        {
            InitializeComponent();
            BindingContext = new ZensaBex.ViewModels.ForgotPasswordPageViewModel(tempCity);
        }
    }
}
