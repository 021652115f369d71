/*
 * Drives the sign-in screen: it pre-fills phone, name and password, then on submit builds the full
 * phone number and an encoded "phone:password" credential and calls the authorization API for the
 * given city. A successful answer updates the stored account when App.IsChangingAccount is set, or
 * stores a new User otherwise, and then replaces the main page with a new AppShell. Any other
 * answer goes to SendSMS, which requests a confirmation code and opens ConfirmCodePage, retrying
 * through a captcha popup when the server asks for one.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.CommunityToolkit.Helpers;
using Acr.UserDialogs;
using ZensaBex.Models;
using ZensaBex.Models.CalveViaModels;
using ZensaBex.Views;
using Xamarin.CommunityToolkit.Extensions;
using ZensaBex.Helpers;

namespace ZensaBex.ViewModels
{
    public class AuthorizePageViewModel : BaseViewModel
    {
        private string _phone;

        public string Phone
        {
            get { return _phone; }
            set
            {
                SetProperty(ref _phone, value);
            }
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                SetProperty(ref _name, value);
            }
        }

        private string _password;
        public string Password
        {
            get { return _password; }
            set
            {
                SetProperty(ref _password, value);
            }
        }

        private bool _isPassword;
        public bool IsPassword
        {
            get { return _isPassword; }
            set
            {
                SetProperty(ref _isPassword, value);
            }
        }

        public Command GoForwardCommand { get; }

        public Command EyeTappedCommand { get; }

        public AuthorizePageViewModel(City tempCity, string phone = null)
        {
            // Starts true; EyeTappedCommand flips it on each tap.
            IsPassword = true;

            if (phone != null)
            {
                // Drops the first four characters and adds display spaces, so "abcd123456789"
                // becomes "123456789", then "12 3456789", "12 345 6789" and finally "12 345 67
                // 89"; a shorter string makes Remove or Insert throw.
                Phone = phone.Remove(0, 4).Insert(2, " ").Insert(6, " ").Insert(9, " ");
            }

            //если пользователь уже есть, то подставляем его данные
            if (App.User != null)
            {
                // When switching accounts the phone argument is kept, while password and name
                // still come from the current user.
                if (!App.IsChangingAccount)
                {
                    Phone = App.User.Phone.Remove(0, 4).Insert(2, " ").Insert(6, " ").Insert(9, " ");
                }
                Password = App.User.Password;
                Name = App.User.Name;
            }
              
            GoForwardCommand = new Command<bool>(async (isActive) =>
            {
                // A false parameter returns before any request is made.
                if (!isActive)
                    return;
                var countryCode = Application.Current.Resources["countryCode"]?.ToString();
                // Removing the spaces undoes the display format; a missing countryCode resource
                // concatenates as empty, leaving only the digits.
                string fullPhone = countryCode + Phone.Replace(" ", "");

                UserDialogs.Instance.ShowLoading(LocalizationResourceManager.Current["Checking"]);
                // The same encoded value is sent with a "Basic " prefix and kept as the user's
                // HashCode.
                string hashCode = Helper.Base64Encode(fullPhone + ":" + Password);
                //по номеру отправляем запрос, проверяем, есть ли уже такой пользователь
                RegistrationResponse user = await App.ApiService.Authorize("Basic " + hashCode, tempCity.TaxiServiceId);
                if (user != null && user.Success)
                {
                    // The existing user keeps its city and only its credentials change, whereas a
                    // new user is tied to tempCity.
                    if (App.IsChangingAccount)
                    {
                        App.User.Phone = fullPhone;
                        App.User.Name = Name;
                        App.User.Password = Password;
                        App.User.HashCode = hashCode;
                        Helper.SaveUser(App.User);
                    }
                    else
                    {
                        var tempUser = new User { Phone = fullPhone, Name = Name, CityInfo = tempCity, Password = Password, HashCode = hashCode };
                        Helper.SetUser(tempUser);
                    }
                    await Task.Delay(200);

                    // Replacing MainPage discards the sign-in navigation stack and starts the
                    // shell fresh.
                    Application.Current.MainPage = new AppShell(true);
                }
                //если пользователя нет, то отправляем смс
                else
                {
                    // A null response counts as a failure and also lands here.
                    await SendSMS(tempCity, fullPhone);
                }
                fullPhone = default;
                hashCode = default;
            });

            //Реализация переключения "глазика" для пароля
            EyeTappedCommand = new Command(() =>
            {
                IsPassword = !IsPassword;
            });
        }

        //метод отправки смс для получения кода
        //тут важно сюда нормальный город передать (с id такси-сервиса и зоной)
        private async Task SendSMS(City tempCity, string phone, string captchaToken = null)
        {
            UserDialogs.Instance.HideLoading();
            UserDialogs.Instance.ShowLoading(LocalizationResourceManager.Current["SendingSMS"]);
            RegistrationResponse sms = await App.ApiService.GetCode(tempCity.TaxiServiceId, phone, captchaToken);
            if (sms != null && sms.Success)
            {
                // A zero interval keeps the previously stored Settings.OtpValidity.
                if (sms.OtpValidityInterval != 0)
                {
                    //время жизни кода из поля OtpValidityInterval
                    Settings.OtpValidity = sms.OtpValidityInterval;
                }
                //записываем дату последней отправленной смс для сравнения с OtpValidity и разрешения повторной отправки
                App.LastSentSmsDate = DateTime.Now;
                //закрываем индикатор
                UserDialogs.Instance.HideLoading();
                //переходим на страницу подтверждения кода
                await Application.Current.MainPage.Navigation.PushAsync(new ConfirmCodePage(tempCity, phone, Password, Name));
            }
            else if (sms != null && (sms.ErrorCode == -98 || sms.ErrorCode == -99))
            {
                //закрываем индикатор
                UserDialogs.Instance.HideLoading();
                //показываем попап с капчей
                var result = await Shell.Current.Navigation.ShowPopupAsync(new CaptchaPopup());
                // A null result ends the flow with no message; otherwise the method calls itself
                // with the token, which can repeat as long as the server keeps returning either
                // code.
                if (result != null)
                {
                    string captcha = result.ToString();
                    await SendSMS(tempCity, phone, captcha);
                }
            }
            else
            {
                // Covers a null response and any other error code.
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.Toast(LocalizationResourceManager.Current["CantSendCode"]);
            }
        }
    }
}
