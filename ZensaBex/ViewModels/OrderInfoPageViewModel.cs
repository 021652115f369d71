/*
 * Shows a single order taken from a HistoryItem: the constructor copies its id, cost, car details,
 * driver phone and route points, and centers the map camera on the first point. The user can call
 * the driver or cancel the order. A confirmed cancellation sends a CLOSE request for OrderId and,
 * on success, opens the reasons page; any failure is reported in a toast.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using ZensaBex.Models;
using ZensaBex.Models.CalveViaModels;
using ZensaBex.Views;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Shell = Xamarin.Forms.Shell;
using Point = ZensaBex.Models.CalveViaModels.Point;

namespace ZensaBex.ViewModels
{
    public class OrderInfoPageViewModel : BaseViewModel
    {
        public CameraUpdate InitialPosition { get; set; }

        public bool PinsDrawn { get; set; }
        public bool ContinueTimer { get; set; } = true;

        public int OrderId { get; set; }

        private string _mainText;
        public string MainText
        {
            get
            {
                return _mainText;
            }
            set
            {
                SetProperty(ref _mainText, value);
            }
        }

        /// <summary>
        /// Plain auto-properties, unlike MainText and Cost, raise no change notification, so the
        /// view sees only the values present when it binds.
        /// </summary>
        public string ColorAndModel { get; set; }
        public string CarStateNumber { get; set; }

        private double _cost;
        public double Cost
        {
            get => _cost;
            set => SetProperty(ref _cost, value);
        }

        public string DriverPhone { get; set; }

        public List<Point> Points { get; set; }

        public Polyline RoutePolyline { get; set; }

        public ICommand DrawRouteAndPinsCommand { get; set; }

        public ICommand CallDriverTappedCommand { get; }
        public ICommand CancelOrderTappedCommand { get; }

        public OrderInfoPageViewModel(HistoryItem historyItem)
        {
            OrderId = historyItem.Id;
            Cost = historyItem.Cost;
            // HistoryItem.CarInfo must be non-null here.
            ColorAndModel = historyItem.CarInfo.ColorAndModel;
            CarStateNumber = historyItem.CarInfo.CarStateNumber;
            DriverPhone = historyItem.CarInfo.Phone;
            Points = historyItem.Points;

            // Points must hold at least one point, or Points[0] throws; the camera starts on that
            // point at zoom 17.
            var initialPoint = new Xamarin.Forms.GoogleMaps.Position(Points[0].Latitude, Points[0].Longitude);
            InitialPosition = CameraUpdateFactory.NewCameraPosition(new CameraPosition(initialPoint, 17));

            CallDriverTappedCommand = new Command(CallDriverTapped);
            CancelOrderTappedCommand = new AsyncCommand  (CancelOrderTapped);
        }

        //Call to driver
        private void CallDriverTapped()
        {
            try
            {
                // A null phone is skipped, and dialer exceptions are caught and only logged.
                if (DriverPhone != null)
                {
                    PhoneDialer.Open(DriverPhone);
                }
            }
            catch
            {
                Console.WriteLine("Exception while opening dialer");
            }
        }

        //Cancel order
        private async Task CancelOrderTapped()
        {
            // Nothing happens unless the user confirms; the dialog has no title.
            bool confirmed = await UserDialogs.Instance.ConfirmAsync(LocalizationResourceManager.Current["ReallyCancel"], null, LocalizationResourceManager.Current["Yes"], LocalizationResourceManager.Current["Back"]);

            if (confirmed)
            {
                try
                {
                    UserDialogs.Instance.ShowLoading(LocalizationResourceManager.Current["CancelingOrder"]);

                    var cancelRequest = new StatusOrCancelRequest()
                    {
                        Data = new StatusData()
                        {
                            Id = OrderId
                        },
                        Mode = "CLOSE"
                    };
                    var cancelResult = await App.ApiService.StatusOrCancel(App.User.Authorization, cancelRequest, App.User.CityInfo.TaxiServiceId, true);

                    // A failed result is turned into an exception so the catch hides the loading
                    // indicator and shows the toast with the message.
                    if (cancelResult.Success)
                    {
                        // The loading indicator stays up while ReasonsPage is pushed and is hidden
                        // only after the push completes.
                        await Shell.Current.Navigation.PushAsync(new ReasonsPage(OrderId, CancellationPageSource.OrderInfo));
                    }
                    else
                    {
                        throw new Exception("Bad response from server");
                    }

                    UserDialogs.Instance.HideLoading();
                }
                catch (Exception e)
                {
                    // Hides the indicator on every failure path, including exceptions thrown by
                    // StatusOrCancel itself.
                    UserDialogs.Instance.HideLoading();
                    UserDialogs.Instance.Toast("Failed to cancel order: " + e.Message);
                }
            }
        }
    }
}
