/*
 * Backs an orders list page. Shortly after construction it loads the user's order history from the
 * API once. It gives each order a localized status label, a colour pair and point indices, then
 * publishes the list for binding. LoadingOrEmpty holds a loading message until a failed or empty
 * response swaps it for a no-data message. Tapping an order opens its details page, or pops the
 * current page when that order is the one the shell's order status view model holds.
 */
using ZensaBex.Models.CalveViaModels;
using ZensaBex.Views;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using static ZensaBex.Models.HistoryItemStatus;

namespace ZensaBex.ViewModels
{
    public class OrdersPageViewModel : BaseViewModel
    {
        private List<HistoryItem> _historyItems;
        public List<HistoryItem> HistoryItems { get => _historyItems; set => SetProperty(ref _historyItems, value); }
        private string _loadingOrEmpty;
        public string LoadingOrEmpty { get => _loadingOrEmpty; set => SetProperty(ref _loadingOrEmpty, value); }

        public ICommand CollectionItemTappedCommand { get; }
        public OrdersPageViewModel()
        {
            CollectionItemTappedCommand = new AsyncCommand<HistoryItem>((item) => CollectionItemTapped(item));
            HistoryItems = new List<HistoryItem>();
            LoadingOrEmpty = LocalizationResourceManager.Current["LoadingData"];
            // A one-shot timer defers the load. Returning false stops the timer, and the work is
            // marshalled to the main thread so that property changes happen on the UI thread after
            // the constructor has returned.
            Device.StartTimer(TimeSpan.FromMilliseconds(100), () =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await FillOrders();

                });
                return false;
            });
        }

        private async Task CollectionItemTapped(HistoryItem item)
        {
            // The details page gets CanCancel or CanGoToOrder depending only on whether the order
            // has car info.
            if (item.HasCarInfo == false)
            {
                await Shell.Current.Navigation.PushAsync(new HistoryItemPage(item, CanCancel));
            }
            else
            {
                // If the tapped order has the same Id as the shell's current order status, no new
                // page is pushed and the top page is popped instead.
                if (((AppShell)Shell.Current).MainVM.OrderStatusVM.Id != item.Id)
                    await Shell.Current.Navigation.PushAsync(new HistoryItemPage(item, CanGoToOrder));
                else
                    await Shell.Current.Navigation.PopAsync();
            }
        }

        private async Task FillOrders()
        {
            var response = await App.ApiService.GetHistory(App.User.Authorization, App.User.CityInfo.TaxiServiceId, 1, true);
            if (response.Success && response.HistoryItems.Count > 0)
            {
                var newHistoryOrders = new List<HistoryItem>();
                // Walking backwards and reversing at the end keeps the response's order. For
                // example, A, B, C are visited as C, B, A and reversed back to A, B, C.
                for (int i = response.HistoryItems.Count - 1; i >= 0; i--)
                {
                    // Points are numbered by position from zero, so three points get 0, 1 and 2.
                    for (int j = 0; j < response.HistoryItems[i].Points.Count; j++)
                    {
                        response.HistoryItems[i].Points[j].Index = j;
                    }
                    if (response.HistoryItems[i].CarInfo != null)
                    {
                        // The last three characters are cut off, so a 19-character value becomes
                        // 16. String.Remove throws if the value is shorter than three characters.
                        response.HistoryItems[i].ServeDateTime = response.HistoryItems[i].ServeDateTime.Remove(response.HistoryItems[i].ServeDateTime.Length - 3);
                        // The boarding time is checked first, so an order with both arrival and
                        // boarding times is labelled as with passengers.
                        if (response.HistoryItems[i].WithPassengersDateTime != null)
                        {
                            response.HistoryItems[i].StatusName = LocalizationResourceManager.Current["IsWithPassengers"];
                        }
                        else if (response.HistoryItems[i].ArrivedDateTime != null)
                        {
                            response.HistoryItems[i].StatusName = LocalizationResourceManager.Current["IsCarArrived"];
                        }
                        else
                        {
                            response.HistoryItems[i].StatusName = LocalizationResourceManager.Current["IsCarFound"];
                        }
                        response.HistoryItems[i].BackgroundColor = Color.FromHex("#EEF9F0");
                        response.HistoryItems[i].TextColor = Color.FromHex("#51C569");


                    }
                    else
                    {
                        if (response.HistoryItems[i].PreliminaryDateTime != null)
                        {
                            response.HistoryItems[i].StatusName = LocalizationResourceManager.Current["IsPreliminaryOrder"];
                            // For preliminary orders, the trimmed preliminary time replaces
                            // ServeDateTime.
                            response.HistoryItems[i].ServeDateTime = response.HistoryItems[i].PreliminaryDateTime.Remove(response.HistoryItems[i].PreliminaryDateTime.Length - 3);

                        }
                        else
                        {
                            response.HistoryItems[i].StatusName = LocalizationResourceManager.Current["IsCarSearching"];

                        }
                        response.HistoryItems[i].BackgroundColor = Color.FromHex("#F4E9FF");
                        response.HistoryItems[i].TextColor = Color.FromHex("#9B51E0");
                    }
                    newHistoryOrders.Add(response.HistoryItems[i]);
                }
                newHistoryOrders.Reverse();
                // A new list is assigned rather than the old one filled, so the setter runs with a
                // new reference.
                HistoryItems = newHistoryOrders;
            }
            else
            {
                // Both a failed request and a successful one with no orders end here, and
                // HistoryItems keeps its empty list.
                LoadingOrEmpty = LocalizationResourceManager.Current["NoData"];
            }

        }

    }
}
