/*
 * Checks a company ID and password, then signs in the user's phone for that company or sends the
 * phone an SMS code. The constructor prefills the phone for a signed-in user. The one command
 * chains three server calls, first company authorization, then user authorization, then a code
 * request, and each response decides which page opens or which toast shows. The company header
 * from the first step is stored in CompanyAuthHelper and sent again on each later call.
 */
using System;
using Xamarin.Forms;
using ZensaBex.Models.CalveViaModels;
using ZensaBex.Views;
using Acr.UserDialogs;
using ZensaBex.Helpers;
using Xamarin.CommunityToolkit.Helpers;

namespace ZensaBex.ViewModels
{
    public class CompanyPageViewModel : BaseViewModel
    {
        public ZensaBex.Models.City TempCity;

        private string _phone;
        public string Phone
        {
            get { return _phone; }
            set { SetProperty(ref _phone, value); }
        }

        private string _companyId;
        public string CompanyId
        {
            get { return _companyId; }
            set { SetProperty(ref _companyId, value); }
        }

        private string _companyPassword;
        public string CompanyPassword
        {
            get { return _companyPassword; }
            set { SetProperty(ref _companyPassword, value); }
        }


        public Command GoForwardCommand { get; }

        public CompanyPageViewModel(ZensaBex.Models.City tempCity)
        {
            TempCity = tempCity;
            // Skipped while changing account, so the field starts empty. The formatting drops the
            // first four characters and groups the rest: "+000123456789" becomes "123456789", then
            // "12 345 67 89".
            if (App.User != null && !App.IsChangingAccount)
                Phone = App.User.Phone.Remove(0, 4).Insert(2, " ").Insert(6, " ").Insert(9, " ");


            GoForwardCommand = new Command<bool>(async (isActive) =>
            {
                // When the argument is false, the command does nothing.
                if (isActive)
                {
                        // The combined "id:password" text is Base64-encoded, and each later call
                        // sends it through CompanyAuth as a Basic header.
                        CompanyAuthHelper.CompanyBase64 = Helpers.Helper.Base64Encode(CompanyId + ":" + CompanyPassword);

                        // The display spaces are removed and the country-code resource is put in
                        // front, giving the number sent to the server and passed to the next
                        // pages.
                        string phone = Application.Current.Resources["countryCode"]?.ToString() + Phone.Replace(" ", "");
                        UserDialogs.Instance.ShowLoading(LocalizationResourceManager.Current["Checking"]);
                        var response = await App.ApiService.AuthorizeCompany(CompanyAuthHelper.CompanyAuth, tempCity.TaxiServiceId);
                        UserDialogs.Instance.HideLoading();
                        if (response.Success)
                        {
                            var login = Helpers.Helper.Base64Encode(phone + ":randompassword");

                        CompanyAuthHelper.CompanyName = response.ClientName;

                        // The user is authorized with a login built from the phone and a fixed
                        // password, and the company header is sent with it.
                        response = await App.ApiService.Authorize("Basic " + login, tempCity.TaxiServiceId, CompanyAuthHelper.CompanyAuth);
                            // Error -12 opens AuthorizePage, and the registered-with-company alert
                            // appears after that page is pushed.
                            if (response.ErrorCode == -12)
                            {
                                await Application.Current.MainPage.Navigation.PushAsync(new AuthorizePage(tempCity, phone));
                                await UserDialogs.Instance.AlertAsync(LocalizationResourceManager.Current["YouWereRegisteredCompany"], null, LocalizationResourceManager.Current["Understood"]);
                            }
                            else
                            {
                                UserDialogs.Instance.ShowLoading(LocalizationResourceManager.Current["SendingSMS"]);
                                response = await App.ApiService.GetCode(tempCity.TaxiServiceId, phone, CompanyAuthHelper.CompanyAuth);
                                UserDialogs.Instance.HideLoading();
                                if (response.Success)
                                {
                                    // The send time is stored in shared App state, and only when
                                    // the code request succeeds.
                                    App.LastSentSmsDate = DateTime.Now;
                                    if (App.IsChangingAccount)
                                    {
                                        // When changing account, the existing user's password and
                                        // name go to the confirmation page; otherwise both are
                                        // null.
                                        await Application.Current.MainPage.Navigation.PushAsync(new ConfirmCodePage(tempCity, phone, App.User.Password, App.User.Name));
                                    }
                                    else
                                    {
                                        await Application.Current.MainPage.Navigation.PushAsync(new ConfirmCodePage(tempCity, phone, null, null));
                                    }
                                }
                                else if (!response.Success && response.ErrorCode == -10)
                                {
                                    // Error -10 on the code request also opens AuthorizePage
                                    // instead of showing the toast.
                                    await Application.Current.MainPage.Navigation.PushAsync(new AuthorizePage(tempCity, phone));
                                }
                                else UserDialogs.Instance.Toast(LocalizationResourceManager.Current["CantSendCode"]);
                            }
                        }
                        else UserDialogs.Instance.Toast(LocalizationResourceManager.Current["CompanyNotFound"]);
                }
            });
        }
    }
}
