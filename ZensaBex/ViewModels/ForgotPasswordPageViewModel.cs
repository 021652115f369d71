/*
 * Starts password recovery by requesting an SMS code for the entered phone and, on success,
 * opening ConfirmAndAuthorizePage with the full number. SendSMS follows the same response handling
 * as the code page: it may adopt a new validity interval, records the send time, and retries with
 * a captcha token after error -98 or -99.
 */
using Acr.UserDialogs;
using ZensaBex.Models;
using ZensaBex.Views;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace ZensaBex.ViewModels
{
    public class ForgotPasswordPageViewModel : BaseViewModel
    {
        private string _phone;
        public string Phone
        {
            get { return _phone; }
            set { SetProperty(ref _phone, value); }
        }

        public Command GoForwardCommand { get; }

        public ForgotPasswordPageViewModel(City tempCity)
        {
            GoForwardCommand = new Command<bool>(async (bool isActive) =>
            {
                if (isActive)
                {
                    await SendSMS(tempCity);
                }
            });
        }

        private async Task SendSMS(City tempCity, string captchaToken = null)
        {
            // The full number is the countryCode application resource followed by Phone with its
            // spaces removed, so a code "+1" and the input "555 0100" give "+15550100"; a missing
            // resource adds nothing.
            string phone = Application.Current.Resources["countryCode"]?.ToString() + Phone.Replace(" ", "");

            UserDialogs.Instance.ShowLoading(LocalizationResourceManager.Current["SendingSMS"]);

            var response = await App.ApiService.GetCode(tempCity.TaxiServiceId, phone, captchaToken);
            if (response != null && response.Success)
            {
                if (response.OtpValidityInterval != 0)
                {
                    Settings.OtpValidity = response.OtpValidityInterval;
                }
                // Recording the send time here feeds the resend check on the code page, which
                // waits OtpValidity seconds from this moment.
                App.LastSentSmsDate = System.DateTime.Now;
                UserDialogs.Instance.HideLoading();

                await Application.Current.MainPage.Navigation.PushAsync(new ConfirmAndAuthorizePage(tempCity, phone, false));
            }
            else if (response != null && (response.ErrorCode == -98 || response.ErrorCode == -99))
            {
                UserDialogs.Instance.HideLoading();
                var token = await Shell.Current.Navigation.ShowPopupAsync(new CaptchaPopup());
                if (token != null)
                {
                    var captchaResult = token.ToString();
                    await SendSMS(tempCity, captchaResult);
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
