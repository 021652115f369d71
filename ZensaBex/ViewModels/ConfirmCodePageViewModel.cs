/*
 * Runs the SMS code entry step of sign-in or registration, with a resend countdown. The code is
 * assembled from three text fields. When a password and name were passed in, the code is confirmed
 * with the API at once, the user is stored and the shell is rebuilt. Otherwise the code is carried
 * forward to the page that asks for a password and name. A timer started in the constructor, and
 * again after each successful resend, counts Seconds down from Settings.OtpValidity, and resending
 * is allowed only once that countdown has finished and the last send is old enough.
 */
using Acr.UserDialogs;
using ZensaBex.Helpers;
using ZensaBex.Models;
using ZensaBex.Views;
using System;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace ZensaBex.ViewModels
{
    public class ConfirmCodePageViewModel : BaseViewModel
    {
        private int _seconds;
        public int Seconds
        {
            get { return _seconds; }
            set { SetProperty(ref _seconds, value); }
        }

        private Color _timerTextColor;
        public Color TimerTextColor
        {
            get { return _timerTextColor; }
            set { SetProperty(ref _timerTextColor, value); }
        }

        public string _codeText1;
        public string CodeText1
        {
            get { return _codeText1; }
            set { SetProperty(ref _codeText1, value); }
        }

        public string _codeText2;
        public string CodeText2
        {
            get { return _codeText2; }
            set { SetProperty(ref _codeText2, value); }
        }

        public string _labelCountDown;
        public string LabelCountDown
        {
            get { return _labelCountDown; }
            set { SetProperty(ref _labelCountDown, value); }
        }

        public string _codeText3;
        public string CodeText3
        {
            get { return _codeText3; }
            set { SetProperty(ref _codeText3, value); }
        }

        private string _smsSentLabelText;
        public string SmsSentLabelText
        {
            get { return _smsSentLabelText; }
            set { SetProperty(ref _smsSentLabelText, value); }
        }

        public Command GoForwardCommand { get; }
        public Command SendAgainCommand { get; }

        /// <summary>
        /// password and name are either both supplied, in which case the code is confirmed here, or
        /// left null so that the next page collects them; passing only one of them also takes the
        /// next-page route.
        /// </summary>
        public ConfirmCodePageViewModel(City tempCity, string phone, string password = null, string name = null)
        {
            StartTimer();

            SmsSentLabelText = LocalizationResourceManager.Current["ConfirmCodePageAdditional"] + " " + phone;
            GoForwardCommand = new Command<bool>(async (bool isActive) =>
            {
                if (isActive)
                {
                    // String concatenation treats a null field as empty, so the fields "1", null
                    // and "3" give "13"; the API decides whether that is a valid code.
                    var confirmationCode = CodeText1 + CodeText2 + CodeText3;
                    if (password != null && name != null)
                    {
                        UserDialogs.Instance.ShowLoading(LocalizationResourceManager.Current["Checking"]);

                        var response = await App.ApiService.ConfirmCode(tempCity.TaxiServiceId, phone, confirmationCode, password, name);
                        if (response != null && response.Success)
                        {
                            if (App.IsChangingAccount)
                            {
                                App.User.Phone = phone;
                                App.User.Name = name;
                                App.User.Password = password;
                                App.User.HashCode = Helper.Base64Encode($"{phone}:{password}");
                                Helper.SaveUser(App.User);
                            }
                            else
                            {
                                Helper.SetUser(new User
                                {
                                    Phone = phone,
                                    Name = name,
                                    CityInfo = tempCity,
                                    Password = password,
                                    HashCode = Helper.Base64Encode($"{phone}:{password}")
                                });
                            }

                            await Task.Delay(200);
                            Application.Current.MainPage = new AppShell(mainPage: true);
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            UserDialogs.Instance.Toast(LocalizationResourceManager.Current["IncorrectCode"]);
                        }
                    }
                    else
                    {
                        await Application.Current.MainPage.Navigation.PushAsync(new PasswordAndNamePage(tempCity, phone, confirmationCode));
                    }
                }
            });

            SendAgainCommand = new Command(async () =>
            {
                // Both conditions must hold: at least OtpValidity seconds have passed since the
                // last send, and Seconds is back at its starting value, which after the first tick
                // happens only once the countdown reaches zero and resets. With OtpValidity 60 and
                // a send at time t, a tap at t+30 shows the wait toast, while a tap at t+61, after
                // the countdown has finished, resends.
                if (App.LastSentSmsDate.AddSeconds(Settings.OtpValidity) < DateTime.Now && Seconds == Settings.OtpValidity)
                {
                    await SendSMS(tempCity, phone);
                }
                else
                    UserDialogs.Instance.Toast(LocalizationResourceManager.Current["WaitForNextSMS"]);
            });
        }

        /// <summary>
        /// On success it may adopt a new validity interval from the server, restarts the countdown
        /// and records the send time. On error -98 or -99 it shows a captcha popup and, if a token
        /// comes back, calls itself again with that token, so each further -98 or -99 means one
        /// more popup. A popup that returns null ends the attempt.
        /// </summary>
        private async Task SendSMS(City tempCity, string phone, string captchaToken = null)
        {
            UserDialogs.Instance.ShowLoading(LocalizationResourceManager.Current["SendingSMS"]);

            var response = await App.ApiService.GetCode(tempCity.TaxiServiceId, phone, captchaToken);
            if (response != null && response.Success)
            {
                // A zero interval from the server leaves the current setting unchanged, so the
                // countdown keeps its previous length.
                if (response.OtpValidityInterval != 0)
                {
                    Settings.OtpValidity = response.OtpValidityInterval;
                }
                StartTimer();
                App.LastSentSmsDate = DateTime.Now;
                UserDialogs.Instance.HideLoading();
            }
            else if (response != null && (response.ErrorCode == -98 || response.ErrorCode == -99))
            {
                UserDialogs.Instance.HideLoading();
                var token = await Shell.Current.Navigation.ShowPopupAsync(new CaptchaPopup());
                if (token != null)
                {
                    var captchaResult = token.ToString();
                    await SendSMS(tempCity, phone, captchaResult);
                }
            }
            else
            {
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.Toast(LocalizationResourceManager.Current["CantSendCode"]);
            }
        }

        void StartTimer()
        {
            // Seconds and the label are set before the first tick, which comes one second later,
            // so the full value shows at once.
            Seconds = Settings.OtpValidity;
            LabelCountDown = $"{LocalizationResourceManager.Current["SendAgain"]}: {Seconds}";
            TimerTextColor = Color.FromHex("#BDBDBD");
            // Device.StartTimer repeats the callback while it returns true. Returning false at
            // zero stops it after switching the text colour and resetting Seconds to OtpValidity,
            // which is the value the resend check expects.
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                if (Seconds > 0)
                {
                    Seconds--;
                    LabelCountDown = $"{LocalizationResourceManager.Current["SendAgain"]}: {Seconds}";

                    return true;
                }
                else
                {
                    TimerTextColor = Color.FromHex("#333333");
                    Seconds = Settings.OtpValidity;
                    LabelCountDown = $"{LocalizationResourceManager.Current["SendAgain"]}: {Seconds}";
                    return false;
                }
            });
        }
    }
}
