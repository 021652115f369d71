/*
 * Backs the profile screen: it shows the signed-in user's fields, routes edits, and handles
 * switching or deleting the account. RefreshData copies values from App.User into the bound
 * properties. The constructor does not call it, so they stay empty until it is called. ChangeInfo
 * sends name, sex and mail edits to ChangeInfoPage, starts an SMS code flow for a password change,
 * and edits the birthday in place.
 */
using Acr.UserDialogs;
using ZensaBex.Models;
using ZensaBex.Models.CalveViaModels;
using ZensaBex.Views;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Essentials;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Helpers;

namespace ZensaBex.ViewModels
{
    public class ProfilePageViewModel : BaseViewModel
    {
        #region Fields
        string name;
        string birthDate;
        Gender sex;
        string phone;
        string email;
        #endregion

        #region Properties
        public string Name 
        { 
            get => name;
            set => SetProperty(ref name, value);
        }
        public string BirthDate
        {
            get => birthDate;
            set => SetProperty(ref birthDate, value);
        }
        public Gender Sex
        {
            get => sex;
            set => SetProperty(ref sex, value);
        }
        public string Phone
        {
            get => phone;
            set => SetProperty(ref phone, value);
        }
        public string Email
        {
            get => email;
            set => SetProperty(ref email, value);
        }
        #endregion

        #region Commands
        public ICommand DeleteAccountCommand { get; }
        public ICommand ChangeAccountCommand { get; }
        public ICommand ChangeInfoCommand { get; }
        #endregion

        //Constructors
        public ProfilePageViewModel()
        {
            DeleteAccountCommand = new AsyncCommand(DeleteAccount);
            ChangeAccountCommand = new Command(async () =>
            {
                // PhonePageViewModel.SendSMS reads this flag and then passes the current password
                // and name to ConfirmCodePage.
                App.IsChangingAccount = true;
                await Shell.Current.Navigation.PushAsync(new PhonePage(App.User.CityInfo));
            });
            ChangeInfoCommand = new AsyncCommand<string>(info =>
            {
                return ChangeInfo(info);
            });
        }

        //Methods
        private async Task SendSMS(string captchaToken = null)
        {
            UserDialogs.Instance.ShowLoading(LocalizationResourceManager.Current["SendingSMS"]);

            // Unlike the phone page, this uses the stored full App.User.Phone and the user's city,
            // so no number is typed.
            var response = await App.ApiService.GetCode(App.User.CityInfo.TaxiServiceId, App.User.Phone, captchaToken);

            if (response != null && response.Success)
            {
                if (response.OtpValidityInterval != 0)
                {
                    Settings.OtpValidity = response.OtpValidityInterval;
                }
                App.LastSentSmsDate = DateTime.Now;
                UserDialogs.Instance.HideLoading();
                // On success, the password route continues on ConfirmAndAuthorizePage, with true
                // as its third argument.
                await Shell.Current.Navigation.PushAsync(new ConfirmAndAuthorizePage(App.User.CityInfo, App.User.Phone, true));
            }
            else if (response?.ErrorCode == -98 || response?.ErrorCode == -99)
            {
                UserDialogs.Instance.HideLoading();
                // Codes -98 or -99 open the captcha popup. A returned token repeats the request
                // with that token; a null result stops without a message.
                var result = await Shell.Current.Navigation.ShowPopupAsync(new CaptchaPopup());
                if (result != null)
                {
                    string token = result.ToString();
                    await SendSMS(token);
                }
            }
            else
            {
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.Toast(LocalizationResourceManager.Current["CantSendCode"]);
            }
        }

        private async Task ChangeInfo(string info)
        {
            // Any info value not listed below falls through the switch and does nothing.
            switch (info)
            {
                case "name":
                case "sex":
                case "mail":
                    await Shell.Current.Navigation.PushAsync(new ChangeInfoPage(info));
                    break;
                case "password":
                    await SendSMS();
                    break;
                case "birthday":
                    // Without a stored birthday, the picker opens ten years back, which is also
                    // the MaximumDate limit. A stored string is parsed with the current culture.
                    var parsedDate = BirthDate != null ? DateTime.Parse(BirthDate) : DateTime.Now.AddYears(-10);
                    var dateResult = await UserDialogs.Instance.DatePromptAsync(new DatePromptConfig
                    {
                        Title = LocalizationResourceManager.Current["ChooseBirthDate"],
                        CancelText = LocalizationResourceManager.Current["Back"],
                        OkText = LocalizationResourceManager.Current["Choose"],
                        iOSPickerStyle = iOSPickerStyle.Compact,
                        MaximumDate = DateTime.Now.AddYears(-10),
                        SelectedDate = parsedDate
                    });

                    if (dateResult.Ok)
                    {
                        // Kept as dd.MM.yyyy on both the view model and App.User, then persisted
                        // through Helper.SaveUser.
                        BirthDate = dateResult.SelectedDate.ToString("dd.MM.yyyy");
                        App.User.BirthDate = BirthDate;
                        Helpers.Helper.SaveUser(App.User);
                    }
                    break;
            }
        }

        public void RefreshData()
        {
            Name = App.User.Name;
            Phone = App.User.Phone;
            BirthDate = App.User.BirthDate;
            Sex = App.User.Sex;
            Email = App.User.Email;
        }

        async Task DeleteAccount()
        {
            try
            {
                var result = await UserDialogs.Instance.ConfirmAsync(LocalizationResourceManager.Current["ConfirmDelete"], null, LocalizationResourceManager.Current["Yes"], LocalizationResourceManager.Current["Back"]);
                if (result)
                {
                    var response = await App.ApiService.Unregister(App.User.Authorization, App.User.CityInfo.TaxiServiceId);
                    // An unsuccessful response leaves everything unchanged and shows no message. A
                    // thrown exception, including one caused by a null response, shows the
                    // FailedDelete toast.
                    if (response.Success)
                    {
                        // Removes the "ID" and "Users" preferences, clears App.User and replaces
                        // MainPage with a fresh AppShell built with false.
                        Preferences.Remove("ID");
                        Preferences.Remove("Users");
                        App.User = null;
                        Application.Current.MainPage = new AppShell(false);
                    }
                }
            }
            catch (Exception)
            {
                UserDialogs.Instance.Toast(LocalizationResourceManager.Current["FailedDelete"]);
            }
        }
    }
}
