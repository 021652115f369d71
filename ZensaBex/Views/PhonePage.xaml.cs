/*
 * Binds the page to a view model for a given city, or for the first entry of Settings.Cities, and
 * passes that city on to the forgot-password page.
 */
namespace ZensaBex.Views {
    
    public partial class PhonePage : global::Xamarin.Forms.ContentPage {
        
        public PhonePage() {
            this.InitializeComponent();
            this.BindingContext = new ZensaBex.ViewModels.PhonePageViewModel(Settings.Cities[0]);
        }
        
        public PhonePage(ZensaBex.Models.City tempCity) {
            this.InitializeComponent();
            this.BindingContext = new ZensaBex.ViewModels.PhonePageViewModel(tempCity);
        }

        async void GoToForgotPasswordPageTapped(object sender, System.EventArgs e)
        {
            // Reads the city back from the view model, so the next page gets the same city this
            // page was built with.
            await Navigation.PushAsync(new ForgotPasswordPage((this.BindingContext as 
            ZensaBex.ViewModels.PhonePageViewModel).TempCity));
        }
    }
}
