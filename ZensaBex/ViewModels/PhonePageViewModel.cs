/*
 * Backs the phone-entry step. It builds a full number from the user's spaced input, probes the API
 * with it, and then opens either the authorize page or the SMS code flow. GoForwardCommand sends
 * the number with a fixed password as a Basic header; error code -12 opens AuthorizePage, and any
 * other result, null included, goes to SendSMS. SendSMS asks for a code, stores the OTP validity
 * and send time, and opens ConfirmCodePage, retrying through a captcha popup on codes -98 or -99.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using ZensaBex.Models;
using ZensaBex.Views;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using ZensaBex.Helpers;

namespace ZensaBex.ViewModels
{
    public class PhonePageViewModel : BaseViewModel
    {
        string _phone;

        /// <summary>
        /// Set here, but the commands below use the captured constructor argument tempCity, not
        /// this field.
        /// </summary>
        public City TempCity;
        public string Phone
        {
            get => _phone;
            set => SetProperty(ref _phone, value);
        }
        public ICommand GoForwardCommand { get; }
        public ICommand GoToAuthorizePageCommand { get; }
        public ICommand GoToForgotPasswordPageCommand { get; }

        public PhonePageViewModel(City tempCity)
        {
            TempCity = tempCity;
            if (App.User != null)
            {
                // Pre-fills the field from the signed-in user by dropping the first four
                // characters and inserting spaces. For example, four prefix characters followed by
                // 501234567 become "50 123 45 67". The stored phone must be long enough for these
                // offsets.
                Phone = App.User.Phone
                    .Remove(0, 4)
                    .Insert(2, " ")
                    .Insert(6, " ")
                    .Insert(9, " ");
            }

            GoForwardCommand = new Command<bool>(async (isActive) =>
            {
                if (isActive)
                {
                    // If the countryCode resource is missing, ?. yields null and the concatenation
                    // leaves only the digits.
                    string phone = Application.Current.Resources["countryCode"]?.ToString() +
                        Phone.Replace(" ", "");

                    UserDialogs.Instance.ShowLoading(LocalizationResourceManager.Current["Checking"]);
                    string authorization = Helper.Base64Encode(phone + ":randompassword");
                    var result = await App.ApiService.Authorize("Basic " + authorization, tempCity.TaxiServiceId);
                    UserDialogs.Instance.HideLoading();
                    if (result != null && result.ErrorCode == -12)
                    {
                        await Application.Current.MainPage.Navigation.PushAsync(new AuthorizePage(tempCity, phone));
                        // The alert is awaited only after AuthorizePage has been pushed.
                        await UserDialogs.Instance.AlertAsync(LocalizationResourceManager.Current["YouWereRegistered"], null, LocalizationResourceManager.Current["Understood"]);
                    }
                    else
                    {
                        await SendSMS(tempCity, phone);
                    }
                }
            });

            GoToAuthorizePageCommand = new Command(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new AuthorizePage(tempCity, null));
            });

            GoToForgotPasswordPageCommand = new Command(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new ForgotPasswordPage(tempCity));
            });
        }

        async Task SendSMS(City tempCity, string phone, string captchaToken = null)
        {
            UserDialogs.Instance.ShowLoading(LocalizationResourceManager.Current["SendingSMS"]);

            var response = await App.ApiService.GetCode(tempCity.TaxiServiceId, phone, captchaToken);

            if (response != null && response.Success)
            {
                // A zero interval leaves the previously stored Settings.OtpValidity in place.
                if (response.OtpValidityInterval != 0)
                {
                    Settings.OtpValidity = response.OtpValidityInterval;
                }
                App.LastSentSmsDate = DateTime.Now;
                UserDialogs.Instance.HideLoading();
                // App.IsChangingAccount is set by ProfilePageViewModel; in that mode the current
                // user's password and name are carried to ConfirmCodePage.
                if (App.IsChangingAccount)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new ConfirmCodePage(tempCity, phone, App.User.Password, App.User.Name));
                }
                else
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new ConfirmCodePage(tempCity, phone));
                }
            }
            else if (response?.ErrorCode == -98 || response?.ErrorCode == -99)
            {
                UserDialogs.Instance.HideLoading();
                // A null popup result ends the flow with the loading dialog already hidden. A
                // token starts a recursive request with it, which can open the popup again.
                var result = await Shell.Current.Navigation.ShowPopupAsync(new CaptchaPopup());
                if (result != null)
                {
                    string token = result.ToString();
                    await SendSMS(tempCity, phone, token);
                }
            }
            else
            {
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.Toast(LocalizationResourceManager.Current["CantSendCode"]);
            }
        }
    }
}
