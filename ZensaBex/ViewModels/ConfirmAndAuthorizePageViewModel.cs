/*
 * Drives the page where a received code is confirmed together with a new password and a name. The
 * forward command compares the two password entries and sends the code, phone, password and name
 * to the API. On success it either only replaces the stored password and goes back, or signs the
 * user in by updating or creating the stored user and rebuilding the shell. The eye command
 * toggles masking of either password box.
 */
using Acr.UserDialogs;
using ZensaBex.Helpers;
using ZensaBex.Models;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace ZensaBex.ViewModels
{
    public class ConfirmAndAuthorizePageViewModel : BaseViewModel
    {
        private string _code;
        public string Code
        {
            get { return _code; }
            set { SetProperty(ref _code, value); }
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        private string _password;
        public string Password
        {
            get { return _password; }
            set { SetProperty(ref _password, value); }
        }

        private bool _isPassword = true;
        public bool IsPassword
        {
            get { return _isPassword; }
            set { SetProperty(ref _isPassword, value); }
        }

        private string _password2;
        public string Password2
        {
            get { return _password2; }
            set { SetProperty(ref _password2, value); }
        }

        private bool _isPassword2 = true;
        public bool IsPassword2
        {
            get { return _isPassword2; }
            set { SetProperty(ref _isPassword2, value); }
        }

        public Command GoForwardCommand { get; }
        public Command EyeTappedCommand { get; }

        /// <summary>
        /// tempCity supplies the service id for the API call and becomes the CityInfo of a newly
        /// created user; isChangingPassword selects the branch that only replaces the stored
        /// password and returns to the previous page.
        /// </summary>
        public ConfirmAndAuthorizePageViewModel(City tempCity, string phone, bool isChangingPassword = false)
        {
            GoForwardCommand = new Command<bool>(async (bool isActive) =>
            {
                // Because of the null-conditional comparison, a null Password yields false here,
                // so the length toast appears only for a non-null password of zero to five
                // characters.
                if (Password?.Length < 6)
                {
                    UserDialogs.Instance.Toast(LocalizationResourceManager.Current["MoreSymbols"]);
                }

                if (isActive)
                {
                    // A mismatch stops before any network call and before the loading dialog is
                    // shown, so no HideLoading is needed on this path.
                    if (Password != Password2)
                    {
                        UserDialogs.Instance.Toast(LocalizationResourceManager.Current["DifferentPasswords"]);
                        return;
                    }

                    UserDialogs.Instance.ShowLoading(LocalizationResourceManager.Current["Checking"]);
                    var response = await App.ApiService.ConfirmCode(tempCity.TaxiServiceId, phone, Code, Password, Name);
                    if (response != null && response.Success)
                    {
                        if (isChangingPassword)
                        {
                            App.User.Password = Password;
                            // The stored HashCode is Base64 of the phone and password joined by a
                            // colon, so it has to be recomputed whenever either of them changes.
                            App.User.HashCode = Helper.Base64Encode($"{phone}:{Password}");
                            Helper.SaveUser(App.User);

                            UserDialogs.Instance.HideLoading();
                            await Shell.Current.Navigation.PopAsync();
                        }
                        else
                        {
                            // When switching accounts, the existing User object is edited and
                            // saved in place and its CityInfo is left as it was; otherwise a fresh
                            // User is built with tempCity and handed to SetUser.
                            if (App.IsChangingAccount)
                            {
                                App.User.Phone = phone;
                                App.User.Name = Name;
                                App.User.Password = Password;
                                App.User.HashCode = Helper.Base64Encode($"{phone}:{Password}");
                                Helper.SaveUser(App.User);
                            }
                            else
                            {
                                Helper.SetUser(new User
                                {
                                    Phone = phone,
                                    Name = Name,
                                    CityInfo = tempCity,
                                    Password = Password,
                                    HashCode = Helper.Base64Encode($"{phone}:{Password}")
                                });
                            }
                            await Task.Delay(200);
                            // Replacing MainPage with a new AppShell discards the current
                            // navigation stack, so nothing is popped on this path.
                            Application.Current.MainPage = new AppShell(mainPage: true);
                        }
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                        UserDialogs.Instance.Toast(LocalizationResourceManager.Current["IncorrectCode"]);
                    }
                }
            });

            EyeTappedCommand = new Command<string>((string eyeId) =>
            {
                // The command parameter selects the field: "1" toggles the first password box, and
                // any other value, null included, toggles the second.
                if (eyeId == "1")
                {
                    IsPassword = !IsPassword;
                }
                else
                {
                    IsPassword2 = !IsPassword2;
                }
            });
        }
    }
}
