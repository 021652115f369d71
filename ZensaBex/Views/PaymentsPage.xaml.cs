/*
 * Code-behind for the page where the user picks how to pay for an order. OnAppearing clears the
 * view model's GoingToNewPage flag, listens for "CardAdded" messages and loads the accumulative
 * bonus balance. OnDisappearing asks the main view model to recalculate unless GoingToNewPage is
 * set, then stops listening. Tapping a list item moves the selection, writes the chosen payment
 * into the order view model and stores the card token in preferences.
 */
using ZensaBex.Models;
using ZensaBex.Models.CalveViaModels;
using ZensaBex.ViewModels;
using Plugin.FirebasePushNotification;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZensaBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentsPage : ContentPage
    {
        public PaymentsPage()
        {
            InitializeComponent();
            
            if (string.IsNullOrEmpty(""))
            {
                termsButton.IsVisible = false;
                bonusFrame.Margin = new Thickness(0, 0, 0, 100);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            (BindingContext as PaymentsPageViewModel).GoingToNewPage = false;
            // Paired with the Unsubscribe in OnDisappearing, so the handler is removed each time
            // the page is left.
            MessagingCenter.Subscribe<object>(this, "CardAdded", async (sender) => {
                await (BindingContext as PaymentsPageViewModel).AddCard(); });
            UpdateBonus();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            PaymentsPageViewModel vm = (PaymentsPageViewModel)BindingContext;

            // OnAppearing clears this flag on every appearance, so recalculation is skipped only
            // when something sets it while the page is shown.
            if (!vm.GoingToNewPage)
            {
                MainPageViewModel main = ((AppShell)Shell.Current).MainVM;
                // The argument is true only in RouteAndPrice status with a changed bonus choice;
                // for example, InitialUseBonus false and UseBonus true gives true.
                main.RecalculateWithParamsCommand.Execute(main.MainPageStatus == PageStatus.RouteAndPrice && vm.InitialUseBonus != vm.OrderVM.UseBonus);
            }
            MessagingCenter.Unsubscribe<object>(this, "CardAdded");
        }

        /// <summary>
        /// Called without awaiting from OnAppearing; the bonus frame is only made visible here, and
        /// only when the settings contain an "accumulative" entry.
        /// </summary>
        async void UpdateBonus()
        {
            var settings = await App.ApiService.GetSettings(App.User.Authorization, App.User.CityInfo.TaxiServiceId);
            if (settings.PaymentServerObjects != null)
            {
                var bonus = settings.PaymentServerObjects.FirstOrDefault(x => x.Type == "accumulative");
                if (bonus != null)
                {
                    bonusFrame.IsVisible = true;
                    bonusCount.Text = bonus.PaymentsSetting.Balance.ToString();
                }
            }
        }

        void PaymentsListItemTapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            PaymentItem item = e.Item as PaymentItem;
            PaymentsPageViewModel vm = BindingContext as PaymentsPageViewModel;

            // Clears the current selection before marking the tapped item.
            vm.PaymentItems.First(x => x.IsSelected).IsSelected = false;
            item.IsSelected = true;

            switch (item.PaymentType)
            {
                // Cash clears the order payment and stores an empty token under "card".
                case "cash":
                    vm.OrderVM.Payment = null; 
                    Preferences.Set("card", string.Empty);
                    break;
                case "card":
                    var payment = new PaymentObject()
                    {
                        Number = item.Card.CardMask,
                        Data = new PaymentData()
                    };

                    // A card with no provider is treated as AssetPayments, whose token is parsed
                    // as a Guid; any other provider is sent as LiqPay with the raw token.
                    if (item.Card.Provider == null || item.Card.Provider == "AssetPayments")
                    {
                        payment.Provider = "AssetPayments";
                        payment.Data.CardInfo = new Asset.StatusCard()
                        {
                            PaymentToken = new Guid(item.Card.PaymentToken),
                            CardMask = item.Card.CardMask
                        };
                    }
                    else
                    {
                        payment.Provider = "LiqPay";
                        payment.Data.LiqPayCardToken = item.Card.PaymentToken;
                    }
                    vm.OrderVM.Payment = payment;
                    Preferences.Set("card", item.Card.PaymentToken);
                    break;
            }
        }
    }
}
