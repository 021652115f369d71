/*
 * Drives the step where the user sets a password and name after receiving a code, and completes
 * registration. The constructor receives the city, phone and code from the previous step and
 * prefills the fields from an existing App.User. GoForwardCommand checks the two password entries,
 * sends everything to ConfirmCode, and on success stores a new user and replaces the main page
 * with a fresh AppShell. EyeTappedCommand toggles whether each password field is masked.
 */
using System.Threading.Tasks;
using Acr.UserDialogs;
using ZensaBex.Helpers;
using ZensaBex.Models;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace ZensaBex.ViewModels
{
    public class PasswordAndNamePageViewModel: BaseViewModel
    {
        public PasswordAndNamePageViewModel(City tempCity, string phone, string code)
        {
          

            if (App.User != null)
            {
                Password = App.User.Password;
                Password2 = App.User.Password;
                Name = App.User.Name;
            }

            // The command's bool argument gates the submission: when it is false, only the length
            // toast can appear.
            GoForwardCommand = new Command<bool>(async (isActive) =>
            {
                if (Password != null && Password.Length < 6)
                {
                    UserDialogs.Instance.Toast(LocalizationResourceManager.Current["MoreSymbols"]);
                }
                if (isActive)
                {
                    // A mismatch stops the command before any loading dialog is shown or any
                    // network call is made.
                    if (Password != Password2)
                    {
                        UserDialogs.Instance.Toast(LocalizationResourceManager.Current["DifferentPasswords"]);
                        return;
                    }
                    
                    UserDialogs.Instance.ShowLoading(LocalizationResourceManager.Current["Checking"]);

                    var result = await App.ApiService.ConfirmCode(tempCity.TaxiServiceId, phone, code, Password, Name);

                    // A null result is handled the same way as a failed one, with the "incorrect
                    // code" toast.
                    if (result != null && result.Success)
                    {
                        Helper.SetUser(new User()
                        {
                            Phone = phone,
                            Name = Name,
                            CityInfo = tempCity,
                            Password = Password,
                            HashCode = Helper.Base64Encode(phone + ":" + Password)
                        });

                        await Task.Delay(200);

                        // Replacing MainPage with a new shell discards the current navigation
                        // stack, including this page.
                        Application.Current.MainPage = new AppShell(true);
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();

                        UserDialogs.Instance.Toast(LocalizationResourceManager.Current["IncorrectCode"]);
                    }
                }
            });
            
            // The argument "1" toggles the first password field; any other value toggles the
            // confirmation field.
            EyeTappedCommand = new Command<string>((string eyeId) =>
            {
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

        public Command GoForwardCommand { get; }

        string _name;
        public string Name 
        { 
            get => _name; 
            set => SetProperty(ref _name, value);
        }
                         
        string _password;
        public string Password 
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }
               
        bool _isPassword = true;
        public bool IsPassword
        {
            get => _isPassword;
            set => SetProperty(ref _isPassword, value);
        }

        #region props

        public Command EyeTappedCommand { get; }

        string _password2;
        public string Password2 
        {
            get => _password2;
            set => SetProperty(ref _password2, value);
        } 
        bool _isPassword2 = true;
        public bool IsPassword2
        {
            get => _isPassword2;
            set => SetProperty(ref _isPassword2, value);
        }        
        
        #endregion
    }
}
