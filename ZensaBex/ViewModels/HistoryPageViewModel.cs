/*
 * Loads the user's order history for the history page. The constructor shows a loading text and an
 * empty list, then a one-shot timer starts the API fetch on the main thread. Each returned order
 * gets point indexes, a short closing date, and a status label and colors before the whole list is
 * assigned. A failed or empty response replaces the loading text with a no-data text, and tapping
 * an order opens its detail page in repeat mode.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using ZensaBex.Helpers;
using ZensaBex.Models;
using ZensaBex.Models.CalveViaModels;
using ZensaBex.Views;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace ZensaBex.ViewModels
{
    public class HistoryPageViewModel : BaseViewModel
    {

		#region Private fields

		private List<HistoryItem> _historyItems;
		private string _loadingOrEmpty;

		#endregion

		#region Public fields

		public List<HistoryItem> HistoryItems
		{
			get => _historyItems;
			set => SetProperty(ref _historyItems, value);
		}

		public string LoadingOrEmpty
		{
			get => _loadingOrEmpty;
			set => SetProperty(ref _loadingOrEmpty, value);
		}
		public ICommand CollectionItemTappedCommand { get; }

		#endregion

		public HistoryPageViewModel()
        {
			CollectionItemTappedCommand = new AsyncCommand<HistoryItem>((item) => CollectionItemTapped(item));
			HistoryItems = new List<HistoryItem>();
            LoadingOrEmpty = LocalizationResourceManager.Current["LoadingData"];

            // The callback returns false, so the timer fires once, 100 ms after construction; the
            // fetch is dispatched to the main thread because it sets bound properties.
            Device.StartTimer(TimeSpan.FromMilliseconds(100), () =>
            {
                Device.BeginInvokeOnMainThread(async() =>
                {
                    await FillOrders();
                });
                return false;
            });
        }

        private async Task CollectionItemTapped(HistoryItem item)
        {
            // History entries always open with CanRepeat, so the detail page shows the closing
            // time and no countdown.
            await Shell.Current.Navigation.PushAsync(new HistoryItemPage(item, HistoryItemStatus.CanRepeat));
        }

        private async Task FillOrders()
        {
            var result = await App.ApiService.GetHistory(App.User.Authorization, App.User.CityInfo.TaxiServiceId);

            // A failed call and an empty history both end with the no-data text.
            if (result.Success && result.HistoryItems.Count > 0)
            {
                List<HistoryItem> items = new List<HistoryItem>();

                for (int i = 0; i < result.HistoryItems.Count; i++)
                {
                    for (int j = 0; j < result.HistoryItems[i].Points.Count; j++)
                    {
                        // Each point's Index is its position within its own order, starting at 0.
                        result.HistoryItems[i].Points[j].Index = j;
                    }

                    // DateTime.Parse uses the current culture and throws on a ClosedDateTime it
                    // cannot read.
                    result.HistoryItems[i].ClosedDateTimeShort = DateTime.Parse(result.HistoryItems[i].ClosedDateTime).ToShortDateString();

					// ClosedStatus 1 is shown as done in green; any other value is shown as
					// canceled in red.
					if (result.HistoryItems[i].ClosedStatus == 1)
					{
						result.HistoryItems[i].StatusName = LocalizationResourceManager.Current["IsDone"];
						result.HistoryItems[i].BackgroundColor = Color.FromHex("#EEF9F0");
						result.HistoryItems[i].TextColor = Color.FromHex("#51C569");
					}
					else
					{
						result.HistoryItems[i].StatusName = LocalizationResourceManager.Current["IsCanceled"];
						result.HistoryItems[i].BackgroundColor = Color.FromHex("#FFEBEB");
                        result.HistoryItems[i].TextColor = Color.FromHex("#FF3939");
                    }

                    items.Add(result.HistoryItems[i]);
                }

                // A new list is assigned rather than filling the old one, since SetProperty raises
                // a change only when the property itself is set.
                HistoryItems = items;
            }
            else
            {
                LoadingOrEmpty = LocalizationResourceManager.Current["NoData"];
            }
        }
    }
}
