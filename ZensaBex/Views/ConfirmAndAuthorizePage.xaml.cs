/*
 * Screen for confirming a phone number with a code. It passes the city, phone and mode to its view
 * model, shows the phone in spaced groups, and in password-change mode hides the name input but
 * fills it from the current user. On Android it starts an SMS listener, and while the page is
 * shown an "OtpReceived" message puts the code into the view model's Code.
 */
using ZensaBex.ViewModels;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZensaBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmAndAuthorizePage : ContentPage
    {
        public ConfirmAndAuthorizePage(Models.City tempCity, string phone, bool isChangingPassword = false)
        {
            InitializeComponent();
            // The OtpReceived handler casts BindingContext to this view model type, so it must
            // stay one.
            BindingContext = new ConfirmAndAuthorizePageViewModel(tempCity, phone, isChangingPassword);

            // Drops the first four characters of phone (+994), then inserts spaces for grouping; each
            // Insert index counts the spaces already added. A phone shorter than eleven characters
            // throws here.
            phoneLabel.Text = phone.Remove(0, 4).Insert(2, " ").Insert(6, " ").Insert(9, " ");

            if(isChangingPassword)
            {
                titleLabel.Text = Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current["ChangePassword"];
                nameIcon.IsVisible = false;
                nameEntry.Text = App.User.Name;
                nameEntry.IsVisible = false;
                nameBoxView.IsVisible = false;
            }

            if(Device.RuntimePlatform == Device.Android)
            {
                // Listening starts once, at construction, not on each appearance.
                DependencyService.Get<Services.ISmsRetrieverService>().StartListening();
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The subscriber is this page and OnDisappearing removes it, so codes that arrive
            // while the page is hidden are not applied.
            MessagingCenter.Subscribe<object, string>(this, "OtpReceived", (sender, code) => {
                (BindingContext as ConfirmAndAuthorizePageViewModel).Code = code;
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<object, string>(this, "OtpReceived");
        }
    }
}
