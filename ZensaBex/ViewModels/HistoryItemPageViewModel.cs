/*
 * Builds the detail view of one past or active order. The constructor takes the order and its
 * status, fills a list of icon rows for the page, and sets up three commands that work through the
 * shared main view model taken from the current AppShell. When the order can still be cancelled
 * and has a preliminary time, a one-second timer rewrites the first row as a countdown. It stops
 * when the time passes or the page leaves the navigation stack. Repeating an order hands its
 * points and section to the main screen and returns to the root page, while cancelling calls the
 * API and, on success, opens the reasons page.
 */
using Acr.UserDialogs;
using ZensaBex.Helpers;
using ZensaBex.Models;
using ZensaBex.Models.CalveViaModels;
using ZensaBex.Views;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ZensaBex.ViewModels
{
    public class HistoryItemPageViewModel : BaseViewModel
    {
        private ObservableCollection<OrderInfoItem> _orderInfoItems;

        public HistoryItem TempOrder { get; set; }

        public string OrderDateTime { get; set; }

        public MainPageViewModel MainVM { get; set; }

        public HistoryItemStatus Status { get; set; }

        public ObservableCollection<OrderInfoItem> OrderInfoItems
        {
            get => _orderInfoItems;
            set => SetProperty(ref _orderInfoItems, value);
        }

        #region Commands

        public ICommand RepeatOrderTappedCommand { get; }

        public ICommand CancelOrderTappedCommand { get; }

        public ICommand ToOrderTappedCommand { get; }

        #endregion Commands

        public HistoryItemPageViewModel(HistoryItem tempOrder, HistoryItemStatus status)
        {
            // The cast assumes Shell.Current is an AppShell; any other shell throws here, before
            // the order is read.
            MainVM = ((AppShell)Shell.Current).MainVM;
            TempOrder = tempOrder;
            Status = status;
            // FillOrder reads TempOrder and Status, so both must be assigned before this call; it
            // runs before the commands are created.
            FillOrder();
            RepeatOrderTappedCommand = new AsyncCommand(RepeatOrderTapped);
            CancelOrderTappedCommand = new AsyncCommand(CancelOrderTapped);
            ToOrderTappedCommand = new AsyncCommand(ToOrderTapped);
        }

        private void FillOrder()
        {
            // Open orders show their serve time; every other status shows the closing time.
            if (Status == HistoryItemStatus.CanCancel || Status == HistoryItemStatus.CanGoToOrder)
            {
                OrderDateTime = TempOrder.ServeDateTime;
            }
            else
            {
                // Drops the last three characters of ClosedDateTime; a string shorter than three
                // characters makes Remove throw.
                OrderDateTime = TempOrder.ClosedDateTime.Remove(TempOrder.ClosedDateTime.Length - 3);
            }

            // Base rows in fixed order: first point, payment, car type, requests. Points[0] is
            // read directly, so an order with no points throws here.
            OrderInfoItems = new ObservableCollection<OrderInfoItem>
            {
                new OrderInfoItem
                {
                    Icon = "map_medium_24px.png",
                    Main = TempOrder.Points[0].Main,
                    Description = TempOrder.Points[0].Description
                },
                new OrderInfoItem
                {
                    Icon = TempOrder.CardImage + ".png",
                    Main = TempOrder.PaymentName,
                    TextColor = Color.Black,
                    Description = LocalizationResourceManager.Current["Payment"]
                },
                new OrderInfoItem
                {
                    Icon = "smallcar_orange.png",
                    Main = TempOrder.CarType?.CarName,
                    Description = LocalizationResourceManager.Current["CarType"]
                },
                new OrderInfoItem
                {
                    Icon = "message_24px.png",
                    Main = Helper.FillRequests(TempOrder.Parameters, TempOrder.Notes),
                    Description = LocalizationResourceManager.Current["RequestsComments"],
                    SeparatorColor = Color.White,
                }
            };

            if (Status == HistoryItemStatus.CanCancel && TempOrder.PreliminaryDateTime != null)
            {
                // Time left until the preliminary time; DateTime.Parse throws on a string it
                // cannot read, and unlike in UpdateTimer nothing catches that here.
                var ts = (DateTime.Parse(TempOrder.PreliminaryDateTime) - DateTime.Now);
                // The mm:ss format shows only the minutes and seconds parts, so whole hours are
                // appended separately: 1 h 5 min 30 s gives "05:30", then the localized And, 1 and
                // H.
                var tsStr = ts.ToString(@"mm\:ss");

                // Inserted at index 0 because UpdateTimer always rewrites the first row.
                OrderInfoItems.Insert(0,
                        new OrderInfoItem
                        {
                            Icon = "schedule_24px.png",
                            Main = ts.TotalHours >= 1 ?
                            $"{tsStr} {LocalizationResourceManager.Current["And"]} {(int)ts.TotalHours} {LocalizationResourceManager.Current["H"]}"
                            : tsStr,
                            Description = LocalizationResourceManager.Current["LeftTime"]
                        }
                    );

                // The timer repeats while the callback returns true: while this order's page is
                // still open and UpdateTimer has time left to show.
                Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                {
                    // The && short-circuits, so UpdateTimer is not called once this view model's
                    // page is no longer on the stack.
                    return Shell.Current.Navigation.NavigationStack.Any(page => page?.BindingContext == this) && UpdateTimer();
                });

                // With the countdown at index 0 and the first point at 1, the remaining points
                // start at 2.
                AddAllPointsToOrderInfo(2);
            }
            else
            {
                AddAllPointsToOrderInfo(1);
            }
        }

        /// <summary>
        /// Inserts Points[1] through the last point right after the first point row. Walking
        /// backwards while inserting at one index leaves them in ascending order: for points A, B,
        /// C and startFrom 1, C goes in at 1, then B at 1, giving A, B, C. With a single point the
        /// loop does nothing.
        /// </summary>
        private void AddAllPointsToOrderInfo(int startFrom)
        {
            for (int i = TempOrder.Points.Count - 1; i >= 1; i--)
            {
                var item = new OrderInfoItem
                {
                    Icon = "circle_medium_24px.png",
                    Main = TempOrder.Points[i].Main,
                    Description = TempOrder.Points[i].Description
                };
                OrderInfoItems.Insert(startFrom, item);
            }
        }

        /// <summary>
        /// Refreshes the countdown in the first row. It stops the timer once the time is up, or on
        /// any exception, such as an unparseable date.
        /// </summary>
        private bool UpdateTimer()
        {
            try
            {
                var ts = (DateTime.Parse(TempOrder.PreliminaryDateTime) - DateTime.Now);
                var tsStr = ts.ToString(@"mm\:ss");

                // FirstOrDefault assumes the countdown row is still first; on an empty list it
                // returns null and the resulting exception ends the timer.
                OrderInfoItems.FirstOrDefault().Main = ts.TotalHours >= 1 ?
                    $"{tsStr} {LocalizationResourceManager.Current["And"]} {(int)ts.TotalHours} {LocalizationResourceManager.Current["H"]}"
                    : tsStr;
                // The new value is written before this check, so the last tick shows the zero or
                // past time and then stops the timer.
                return ts > TimeSpan.Zero;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private async Task RepeatOrderTapped()
        {
            MainVM.MainTimerID = 0;
            // The order's points and section are handed to the main screen's order view model
            // before the route command runs with true, then the stack is popped back to the main
            // page.
            MainVM.OrderVM.Points = TempOrder.Points;
            MainVM.OrderVM.Section = TempOrder.Section;
            MainVM.CalculateAndBuildRouteCommand.Execute(true);
            await Shell.Current.Navigation.PopToRootAsync();
        }

        private async Task CancelOrderTapped()
        {
            try
            {
                MainVM.MainTimerID = 0;
                UserDialogs.Instance.ShowLoading(LocalizationResourceManager.Current["CancelingOrder"]);
                // OrderStatusVM.Id is assigned before CreateRequest is called with "CLOSE"; the
                // request is sent with the user's authorization and the city's taxi service id.
                MainVM.OrderStatusVM.Id = TempOrder.Id;
                var response = await App.ApiService.StatusOrCancel(App.User.Authorization, MainVM.OrderStatusVM.CreateRequest("CLOSE"), App.User.CityInfo.TaxiServiceId);

                if (response.Success)
                {
                    MainVM.ResetPageCommand.Execute(null);
                    await Shell.Current.Navigation.PushAsync(new ReasonsPage(TempOrder.Id, CancellationPageSource.HistoryItem));
                }
                else
                {
                    // An unsuccessful response is thrown so it shares the catch path: the loading
                    // dialog is hidden and a toast shows this message.
                    throw new Exception("Bad response from server");
                }

                // Reached only after the reasons page has been pushed, so the loading dialog stays
                // up during that navigation.
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.Toast("Failed to cancel order: " + ex.Message);
            }
        }

        private async Task ToOrderTapped()
        {
            // Opens the order's info page for the same HistoryItem.
            await Shell.Current.Navigation.PushAsync(new OrderInfoPage(TempOrder));
        }
    }
}
