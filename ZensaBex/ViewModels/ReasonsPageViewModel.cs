/*
 * Lets the user pick one cancellation reason for an order and sends it before leaving the page.
 * FillReasons builds six fixed items from localized strings. A tap marks only the matching item as
 * selected and copies its text to SelectedReason. SendReason posts that text as a rating with
 * IsReason set, then navigates back according to the CancellationPageSource given to the
 * constructor.
 */
using Acr.UserDialogs;
using ZensaBex.Models;
using ZensaBex.Models.CalveViaModels;
using ZensaBex.Views;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ZensaBex.ViewModels
{
    public class ReasonsPageViewModel : BaseViewModel
    {
        #region Fields
        int _orderID;
        string _selectedReason;
        CancellationPageSource _pageSource;
        #endregion
        #region Properties
        public string SelectedReason
        {
            get => _selectedReason;
            set => SetProperty(ref _selectedReason, value);
        }
        public List<ReasonItem> Reasons { get; set; }
        #endregion
        #region Commands
        public ICommand ReasonsListItemTappedCommand { get; }
        public ICommand SendReasonCommand { get; }
        #endregion

        //Constructor
        public ReasonsPageViewModel(int orderID, CancellationPageSource cancellationPageSource = CancellationPageSource.Main)
        {
            // Reasons is filled before the order ID is stored; _orderID is read only when
            // SendReason runs.
            FillReasons();
            ReasonsListItemTappedCommand = new Command<ReasonItem>((item) => ReasonsListItemTapped(item));
            SendReasonCommand = new AsyncCommand(SendReason);

            _orderID = orderID;
            _pageSource = cancellationPageSource;
        }

        //Methods
        async Task SendReason()
        {
            // If no reason has been tapped, nothing is sent and the page stays open.
            if (SelectedReason is null)
                return;

            // Request errors are swallowed in SendReasonRequest, so the navigation below happens
            // whether or not the server received the reason.
            await SendReasonRequest();
            // From the alerts and the order pages, the app returns to the root; from the main page
            // it goes back one page.
            switch (_pageSource)
            {
                case CancellationPageSource.Main:
                    await Shell.Current.Navigation.PopAsync();
                    break;
                case CancellationPageSource.CarArrivedAlert:
                case CancellationPageSource.OnTheWayAlert:
                case CancellationPageSource.HistoryItem:
                case CancellationPageSource.OrderInfo:
                    await Shell.Current.Navigation.PopToRootAsync();
                    break;
            }
        }

        async Task SendReasonRequest()
        {
            try
            {
                // The comment carries the localized reason text, so the same reason is sent in
                // different wording depending on the app language.
                RatingRequest request = new RatingRequest()
                {
                    Id = _orderID,
                    IsReason = true,
                    RatingComment = SelectedReason
                };
                await App.ApiService.SendRating(App.User.Authorization, request, App.User.CityInfo.TaxiServiceId);
            }
            catch
            {

            }
        }

        void ReasonsListItemTapped(ReasonItem item)
        {
            foreach (ReasonItem rItem in Reasons)
            {
                // Selection works by text equality, so each tap clears every other item. Two items
                // with equal text would both become selected.
                rItem.IsSelected = rItem.Reason == item.Reason;
                if (rItem.IsSelected)
                    SelectedReason = item.Reason;
            }
        }

        void FillReasons()
        {
            Reasons = new List<ReasonItem>()
            {
                new ReasonItem()
                {
                    Reason = LocalizationResourceManager.Current["Reason_Mistake"],
                },
                new ReasonItem()
                {
                    Reason = LocalizationResourceManager.Current["Reason_Time"]
                },
                new ReasonItem()
                {
                    Reason = LocalizationResourceManager.Current["Reason_Place"]
                },
                new ReasonItem()
                {
                    Reason = LocalizationResourceManager.Current["Reason_Driver"]
                },
                new ReasonItem()
                {
                    Reason = LocalizationResourceManager.Current["Reason_Plans"]
                },
                new ReasonItem()
                {
                    Reason = LocalizationResourceManager.Current["Reason_Expensive"]
                }
            };
            // Only the last item gets a white separator colour.
            if (Reasons.Count > 0)
                Reasons.Last().SeparatorColor = Color.White;
        }
    }
}
