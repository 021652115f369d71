/*
 * Confirms a code by showing three two-character boxes backed by a view model built from the city,
 * phone, password and name passed in. On Android it starts SMS listening, and while the page is
 * visible an "OtpReceived" message fills the boxes. Focus moves from box to box as each one fills.
 */
using ZensaBex.Controls;
using ZensaBex.Models;
using ZensaBex.Services;
using ZensaBex.ViewModels;
using System;
using Xamarin.Forms;

namespace ZensaBex.Views
{
    public partial class ConfirmCodePage : ContentPage
    {
        public ConfirmCodePage(City tempCity, string phone, string password = null, string name = null)
        {
            InitializeComponent();
            BindingContext = new ConfirmCodePageViewModel(tempCity, phone, password, name);
            if (Device.RuntimePlatform == Device.Android)
            {
                DependencyService.Get<ISmsRetrieverService>().StartListening();
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            MessagingCenter.Subscribe<object, string>(this, "OtpReceived", (sender, code) =>
            {
                var vm = BindingContext as ConfirmCodePageViewModel;
                // The code is split into three pairs, so "123456" gives "12", "34" and "56".
                // Substring throws if the code is shorter than six characters.
                vm.CodeText1 = code.Substring(0, 2);
                vm.CodeText2 = code.Substring(2, 2);
                vm.CodeText3 = code.Substring(4, 2);
            });

            // Returning false makes this timer fire only once, focusing the first box half a
            // second after the page appears.
            Device.StartTimer(TimeSpan.FromSeconds(0.5), () =>
            {
                codeEntry1.Focus();
                return false;
            });
        }


        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // This pairs with the subscription in OnAppearing, so messages update the boxes only
            // while the page is shown.
            MessagingCenter.Unsubscribe<object, string>(this, "OtpReceived");
        }

        private void CodeEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            // Each check requires focus, so only the box being typed in passes focus on. The third
            // box just drops focus.
            if (codeEntry1.Text?.Length == 2 && codeEntry1.IsFocused)
            {
                codeEntry2.Focus();
            }
            if (codeEntry2.Text?.Length == 2 && codeEntry2.IsFocused)
            {
                codeEntry3.Focus();
            }
            if (codeEntry3.Text?.Length == 2 && codeEntry3.IsFocused)
            {
                codeEntry3.Unfocus();
            }
        }
    }
}
