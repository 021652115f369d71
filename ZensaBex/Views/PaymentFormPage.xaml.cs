/*
 * Shows a payment provider's web form in a WebView and, only for the AssetPayments provider,
 * watches its navigation for redirect URLs containing "success" or "failed". On success it fetches
 * the card from the API by the order or transaction id, adds it as the selected payment item,
 * saves it on the user and in preferences, sets it as the order's payment and pops the page. A
 * failed redirect shows a toast and pops. The handledRedirect flag lets only the first matching
 * redirect be processed.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using ZensaBex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System.Linq;
using ZensaBex.Models.CalveViaModels;
using ZensaBex.Models;
using ZensaBex.Helpers;
using Xamarin.CommunityToolkit.Helpers;

namespace ZensaBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentFormPage : ContentPage
    {
        readonly PaymentProvider _provider;
        /// <summary>
        /// Id sent to GetTransactionInfo once the success redirect arrives.
        /// </summary>
        readonly string _orderOrTransactionId;
        readonly PaymentsPageViewModel _paymentsVM;
        /// <summary>
        /// Becomes true on the first success or failed redirect and is never reset, so every later
        /// navigation is cancelled.
        /// </summary>
        bool handledRedirect = false;

        public PaymentFormPage(WebViewSource webViewSource, string orderOrTransactionId, PaymentsPageViewModel paymentsViewModel, PaymentProvider provider)
        {
            InitializeComponent();
            webView.Source = webViewSource;
            _orderOrTransactionId = orderOrTransactionId;
            _paymentsVM = paymentsViewModel;
            _provider = provider;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            UserDialogs.Instance.HideLoading();
        }

        /// <summary>
        /// Returning true swallows the hardware back button, so the page closes only through the
        /// PopAsync calls in the navigation handler.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        /// <summary>
        /// Get info on the payment - if successful, add the card to user's cards and return to previous screen
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// </summary>
        private async void OnWebViewNavigating(object sender, WebNavigatingEventArgs e)
        {
            if (_provider == PaymentProvider.AssetPayments)
            {
                if (e.Url.Contains("success") && !handledRedirect)
                {
                    // Set before the first await, so a navigation event raised during the delay or
                    // API call falls into the cancel branch instead of repeating the work.
                    handledRedirect = true;
                    // Stops the WebView from loading the redirect page itself.
                    e.Cancel = true;
                    UserDialogs.Instance.ShowLoading(LocalizationResourceManager.Current["GettingConfirmation"]);

                    await Task.Delay(3000);

                    var transactionInfo = await App.ApiService.GetTransactionInfo(_orderOrTransactionId);
                    // A null result or a result without card data counts as failure: nothing is
                    // saved and the page closes.
                    if (transactionInfo?.Card == null)
                    {
                        UserDialogs.Instance.HideLoading();
                        UserDialogs.Instance.Toast(LocalizationResourceManager.Current["ConfirmationFailed"]);
                        await Navigation.PopAsync();
                        return;
                    }

                    // Clears the selection on existing items so the card added below is the only
                    // selected one.
                    foreach (PaymentItem p in _paymentsVM.PaymentItems)
                    {
                        p.IsSelected = false;
                        p.SeparatorColor = Color.FromHex("#E0E0E0");
                    }

                    // Keeps the mask's last two characters, e.g. a mask ending "1234" gives "34"
                    // and a name of brand + " xxxx 34".
                    string endDigits = transactionInfo.Card.CardMask.Substring(transactionInfo.Card.CardMask.Length - 2);
                    string brand = Helper.ReturnBrand(transactionInfo.Card.CardMask, false);
                    var card = new CardItem
                    {
                        CardName = brand + " xxxx " + endDigits,
                        CardMask = transactionInfo.Card.CardMask,
                        PaymentToken = transactionInfo.Card.PaymentToken.ToString(),
                        Provider = "AssetPayments",
                        CreationDateTime = DateTime.Now
                    };
                    _paymentsVM.PaymentItems.Add(new PaymentItem
                    {
                        PaymentType = "card",
                        Card = card,
                        SeparatorColor = Color.White,
                        IsSelected = true
                    });

                    // The card is stored on the user and persisted, and its token is kept under
                    // the "card" preference key.
                    App.User.SavedCards.Add(card);
                    Helper.SaveUser(App.User);
                    Preferences.Set("card", card.PaymentToken);

                    // Makes the new card the order's payment, carrying the full card info from the
                    // transaction.
                    _paymentsVM.OrderVM.Payment = new PaymentObject
                    {
                        Provider = "AssetPayments",
                        Number = transactionInfo.Card.CardMask,
                        Data = new PaymentData
                        {
                            CardInfo = transactionInfo.Card
                        }
                    };

                    UserDialogs.Instance.HideLoading();
                    await Navigation.PopAsync();
                    // The toast is shown after the pop has completed.
                    UserDialogs.Instance.Toast(LocalizationResourceManager.Current["CardAdded"]);
                }
                else if (e.Url.Contains("failed") && !handledRedirect)
                {
                    handledRedirect = true;
                    e.Cancel = true;
                    UserDialogs.Instance.Toast(LocalizationResourceManager.Current["ConfirmationFailed"]);
                    await Navigation.PopAsync();
                }
                else if (handledRedirect)
                {
                    // Any navigation after a handled redirect is blocked.
                    e.Cancel = true;
                }
            }
        }
    }
}
