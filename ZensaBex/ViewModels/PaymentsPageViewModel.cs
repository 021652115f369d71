/*
 * Backs the payment-method page, which lists cash first and then each of the user's saved cards.
 * It shares the OrderViewModel from the current shell, so selecting, removing or adding a card and
 * toggling bonuses all write straight into the pending order. Adding a card uses LiqPay when the
 * server settings offer it: AddNewCard opens the LiqPay checkout in the browser and remembers the
 * transaction id, and AddCard later queries that transaction's status to save the new card.
 * Without LiqPay, an AssetPayments form is shown in a PaymentFormPage that receives this view
 * model. The chosen card token is kept in the "card" preference, which OrderViewModel.ResetOrder
 * reads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using ZensaBex.Helpers;
using ZensaBex.Models;
using ZensaBex.Models.CalveViaModels;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ZensaBex.ViewModels
{
    public class PaymentsPageViewModel : BaseViewModel
    {
        public PaymentsPageViewModel()
        {
            OrderVM = ((AppShell)Shell.Current).MainVM.OrderVM;
            
            FillPaymentItems();

            NewCardCommand = new AsyncCommand(AddNewCard);
            RemoveCardCommand = new Command<PaymentItem>((PaymentItem item) => RemoveCard(item));
            GoBackCommand = new AsyncCommand(GoBack);
            BonusTappedCommand = new Command(BonusTapped);
            OpenTermsCommand = new AsyncCommand(OpenTerms);
        }

        #region props

        public OrderViewModel OrderVM { get; set; }

        /// <summary>
        /// Set to true just before leaving for the browser or the payment form page.
        /// </summary>
        public bool GoingToNewPage = false;

        public ObservableCollection<PaymentItem> PaymentItems { get; set; }

        /// <summary>
        /// Stored by the LiqPay branch of AddNewCard and read by AddCard, so AddCard must run after
        /// that branch.
        /// </summary>
        string _orderOrTransactionId;
        PaymentServerObject _paymentServerObject;

        bool? _useBonus;
        public bool? UseBonus
        {
            get => _useBonus;
            set => SetProperty(ref _useBonus, value);
        }

        /// <summary>
        /// A snapshot of the order's bonus choice at the moment the page was filled.
        /// </summary>
        public bool? InitialUseBonus { get; set; }

        public ICommand NewCardCommand { get; }

        public ICommand RemoveCardCommand { get; }

        public ICommand GoBackCommand { get; }

        public ICommand BonusTappedCommand { get; }

        public ICommand OpenTermsCommand { get; }

        #endregion

        #region methods

        async Task OpenTerms()
        {
            await Browser.OpenAsync("");
        }

        /// <summary>
        /// Switches between true and null only, so the bonus flag is never set to false here; the
        /// page and the order are updated together.
        /// </summary>
        void BonusTapped()
        {
            if (OrderVM.UseBonus == null)
            {
                OrderVM.UseBonus = UseBonus = true;
            }
            else
            {
                OrderVM.UseBonus = UseBonus = null;
            }
        }

        /// <summary>
        /// The cash item always comes first, so the list is never empty and First() and Last() are
        /// valid. A null order payment selects cash. Otherwise the saved card whose token matches
        /// the order's payment is selected. For AssetPayments the Guid is compared through
        /// ToString(), which produces the lowercase hyphenated form, so the stored token must be in
        /// that form to match.
        /// </summary>
        void FillPaymentItems()
        {
            InitialUseBonus = UseBonus = OrderVM.UseBonus;

            List<PaymentItem> items = new List<PaymentItem>
            {
                new PaymentItem()
                {
                    PaymentType = "cash"
                }
            };

            foreach (var card in App.User.SavedCards)
            {
                items.Add(new PaymentItem()
                {
                    PaymentType = "card",
                    Card = card
                });
            }
            items.Last().SeparatorColor = Color.White;

            if (OrderVM.Payment == null)
            {
                items.First().IsSelected = true;
            }
            else
            {
                if (OrderVM.Payment.Provider == "AssetPayments")
                {
                    items.Find(x => x.Card != null && x.Card.PaymentToken == OrderVM.Payment.Data.CardInfo.PaymentToken.ToString()).IsSelected = true;
                }
                else
                {
                    items.Find(x => x.Card != null && x.Card.PaymentToken == OrderVM.Payment.Data.LiqPayCardToken).IsSelected = true;
                }
            }

            PaymentItems = new ObservableCollection<PaymentItem>(items);
        }

        /// <summary>
        /// LiqPay takes precedence over AssetPayments when both are configured. If the server
        /// objects list exists but contains neither type, nothing happens and no message is shown.
        /// </summary>
        async Task AddNewCard()
        {
            if (Settings.SettingsResult.PaymentServerObjects != null)
            {
                PaymentServerObject paymentServerObject = null;

                paymentServerObject = Settings.SettingsResult.PaymentServerObjects.FirstOrDefault(x => x.Type == "LiqPay");

                if (paymentServerObject != null)
                {
                    // The new GUID serves as the LiqPay order id, and the same id is used
                    // afterwards for the status query in AddCard.
                    var guid = Guid.NewGuid();

                    string data = Helper.GenerateLiqPayData(guid.ToString(), paymentServerObject, "pay");
                    string signature = Helper.GenerateSignature(data, paymentServerObject);
                    string result = $"https://www.liqpay.ua/api/3/checkout?data={data}&signature={signature}";

                    _paymentServerObject = paymentServerObject;
                    _orderOrTransactionId = guid.ToString();
                    GoingToNewPage = true;
                    await Browser.OpenAsync(result);
                }
                else
                {
                    paymentServerObject = Settings.SettingsResult.PaymentServerObjects.FirstOrDefault(x => x.Type == "AssetPayments");

                    if (paymentServerObject != null)
                    {
                        // Without a payment URL, the AssetPayments branch does nothing.
                        if (PaymentSettings.PaymentUrl != null)
                        {
                            UserDialogs.Instance.ShowLoading(LocalizationResourceManager.Current["PreparingPaymentForm"]);
                            
                            PaymentSettings.Email = @"client." + App.User.Phone.Remove(0, 1) + @"@gmail.com";

                            var paymentResponse = await App.ApiService.GetAssetPaymentsResponse();

                            var headers = @"<meta name =""viewport"" content=""width=device-width, initial-scale=1"">";

                            if (paymentResponse != null && paymentResponse.HtmlIframeForm != null)
                            {
                                // The head element is never closed before the form markup; the
                                // string only prepends the viewport meta tag to the returned
                                // iframe form.
                                HtmlWebViewSource htmlSource = new HtmlWebViewSource()
                                {
                                    Html = "<html><head>" + headers + paymentResponse.HtmlIframeForm + "</body></html>"
                                };

                                GoingToNewPage = true;
                                await Shell.Current.Navigation.PushAsync(new Views.PaymentFormPage(htmlSource, paymentResponse.TransactionId.ToString(), this, PaymentProvider.AssetPayments));
                            }
                            else
                            {
                                // The form page is opened only when a form was returned; otherwise
                                // the loading dialog is closed and no message is shown.
                                UserDialogs.Instance.HideLoading();
                            }
                        }
                    }
                }
            }
            else
            {
                UserDialogs.Instance.Toast(LocalizationResourceManager.Current["CantAddCard"]);
            }
        }

        /// <summary>
        /// If the removed card is the selected one, selection falls back to cash, the "card"
        /// preference is cleared and the order's payment is reset. The card is then deleted from
        /// the saved cards, which are persisted, and from the list. Because cash always stays in
        /// the list, Last() still finds an item to give the white separator.
        /// </summary>
        void RemoveCard(PaymentItem item)
        {
            var selected = PaymentItems.First(x => x.IsSelected == true);
            
            if (selected.Card != null && selected.Card.PaymentToken == item.Card.PaymentToken)
            {
                Preferences.Set("card", string.Empty);
                PaymentItems.First().IsSelected = true;
                OrderVM.Payment = null;
            }
            var card = App.User.SavedCards.FirstOrDefault(x => x.PaymentToken == item.Card.PaymentToken);
            if (card != null)
            {
                App.User.SavedCards.Remove(card);
            }

            Helper.SaveUser(App.User);

            PaymentItems.Remove(item);
            
            PaymentItems.Last().SeparatorColor = Color.White;
        }

        async Task GoBack()
        {
            await Shell.Current.Navigation.PopAsync();
        }

        /// <summary>
        /// Asks LiqPay for the status of the transaction started in AddNewCard. Both "success" and
        /// "wait_accept" count as accepted, but only when a card token is returned.
        /// </summary>
        public async Task AddCard()
        {
            UserDialogs.Instance.ShowLoading(LocalizationResourceManager.Current["GettingConfirmation"]);

            string data = Helper.GenerateLiqPayData(_orderOrTransactionId, _paymentServerObject, "status");
            string signature = Helper.GenerateSignature(data, _paymentServerObject);
            
            var statusResult = await App.ApiService.GetLiqpayStatus(data, signature);

            bool isStatusSuccess = statusResult.Status == "success" || statusResult.Status == "wait_accept";
            if (isStatusSuccess && statusResult.CardToken != null)
            {
                // Every existing item is deselected and given the grey separator, because the new
                // card is appended last and becomes both the selected item and the one with the
                // white separator.
                foreach (var item in PaymentItems)
                {
                    item.IsSelected = false;
                    item.SeparatorColor = Color.FromHex("#E0E0E0");
                }
                
                // Takes the last two characters of the mask; a mask ending in "1234" gives "34".
                var lastCardDigits = statusResult.CardMask.Substring(statusResult.CardMask.Length - 2);
                var brand = Helper.ReturnBrand(statusResult.CardMask, false);

                CardItem card = new CardItem()
                {
                    CardName = $"{brand} xxxx {lastCardDigits}",
                    CardMask = statusResult.CardMask,
                    PaymentToken = statusResult.CardToken,
                    Provider = "LiqPay",
                    CreationDateTime = DateTime.Now
                };

                PaymentItems.Add(new PaymentItem()
                {
                    PaymentType = "card",
                    Card = card,
                    SeparatorColor = Color.White,
                    IsSelected = true
                });

                App.User.SavedCards.Add(card);
                Helper.SaveUser(App.User);

                // Storing the token lets OrderViewModel.ResetOrder select this card again for the
                // next order.
                Preferences.Set("card", card.PaymentToken);

                OrderVM.Payment = new ZensaBex.Models.CalveViaModels.PaymentObject
                {
                    Provider = "LiqPay",
                    Number = statusResult.CardMask,
                    Data = new PaymentData
                    {
                        LiqPayCardToken = card.PaymentToken
                    }
                };

                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.Toast(LocalizationResourceManager.Current["CardAdded"]);
            }
            else
            {
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.Toast(LocalizationResourceManager.Current["ConfirmationFailed"]);
            }
        }
        #endregion
    }
}
