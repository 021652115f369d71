using ZensaBex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZensaBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : ContentPage
    {
        public ProfilePage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The view model copies the user's details only here, so a change made on a page
            // opened from this one shows on return.
            (BindingContext as ProfilePageViewModel).RefreshData();
        }
    }
}
