/*
 * Lets the user pick an address suggestion and writes it into a stop list. The list is either the
 * points of the AllPointsPageViewModel handed in or, when none is given, MainVM.OrderVM.Points.
 * Each constructor builds a SearchPageViewModel and then calls SetPage, which must come after
 * BindingContext is set because it casts it. SetPage lays out the entries from edit mode and the
 * current stop count. ItemTapped fetches coordinates for Google suggestions, sends street-only
 * results to NumberPage, and otherwise stores the point and pops back.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using ZensaBex.Models.GoogleModels;
using ZensaBex.Models.CalveViaModels;
using ZensaBex.ViewModels;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Point = ZensaBex.Models.CalveViaModels.Point;

namespace ZensaBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPage : ContentPage
    {
        public SearchPage()
        {
            InitializeComponent();
            // A null all-points view model makes every later branch work on the main view model's
            // order points.
            BindingContext = new SearchPageViewModel(null);
            SetPage();
        }

        public SearchPage(AllPointsPageViewModel allPointsPageViewModel)
        {
            InitializeComponent();
            BindingContext = new SearchPageViewModel(allPointsPageViewModel);
            SetPage();
        }

        private void SetPage()
        {
            SearchPageViewModel vm = (SearchPageViewModel)BindingContext;
            // In edit mode the first entry shows the edited point's name, and the method returns
            // before InitialLoad or the grids are touched.
            if (vm.MainVM.EditedPointName != null)
            {
                originEntry1point.Placeholder = LocalizationResourceManager
                    .Current["EditingPoint"];
                originEntry1point.Text = vm.MainVM.EditedPointName;
                if (vm.AllPointsPageViewModel == null)
                {
                    // The map image is hidden only when the point being edited is the sole stop.
                    if (vm.MainVM.OrderVM.Points.Count == 1)
                    {
                        onMapImg.IsVisible = false;
                    }
                }
                else
                {
                    if (vm.AllPointsPageViewModel.Points.Count == 1)
                    {
                        onMapImg.IsVisible = false;
                    }
                }
                return;
            }
            
            if (vm.AllPointsPageViewModel != null)
            {
                ObservableCollection<Point> points = vm.AllPointsPageViewModel.Points;
                // InitialLoad is cleared only outside edit mode.
                vm.InitialLoad = false;
                // With exactly one stop, that stop fills the second entry of the two-point grid,
                // which replaces the one-point grid. With more stops only the placeholder changes,
                // and with none nothing is changed.
                if (points.Count == 1)
                {
                    originEntry2point.Text = points[0].Main;
                    onePointGrid.IsVisible = false;
                    twoPointGrid.IsVisible = true;
                }
                else if (points.Count > 1)
                {
                    originEntry1point.Placeholder = LocalizationResourceManager.Current["ToWhereGoing"];
                }
            }
            else
            {
                // Same layout rules as the branch above, applied to the order's points.
                OrderViewModel orderVM = vm.MainVM.OrderVM;
                vm.InitialLoad = false;
                if (orderVM.Points.Count == 1)
                {
                    originEntry2point.Text = orderVM.Points[0].Main;
                    onePointGrid.IsVisible = false;
                    twoPointGrid.IsVisible = true;
                }
                else if (orderVM.Points.Count > 1)
                {
                    originEntry1point.Placeholder = LocalizationResourceManager.Current["ToWhereGoing"];
                }
            }
        }

        private async void ItemTapped(object sender, ItemTappedEventArgs e)
        {
            SearchPageViewModel vm = (SearchPageViewModel)BindingContext;
            Point point = (Point)e.Item;
            var lang = Preferences.Get("language", "en");
            bool needStreetNumber = false;

            // A point with settlement and street external ids but no building number skips the
            // details lookup. Because needStreetNumber stays false, it is stored as it stands.
            if (!(point.SettlementExternalId != null && point.StreetExternalId != null && point.BuildingNumber == null))
            {
                // Details are requested only by GoogleId, so a point with a VisicomId alone is
                // used as it stands.
                if (point.GoogleId != null)
                {
                    GooglePlaceResult placeResult = await App.ApiService.GetPlaceDetails(point.GoogleId,lang, vm.SessionToken);
                    // With no details the stop has no coordinates, so the tap is dropped.
                    if (placeResult?.PlaceResult == null)
                        return;
                    // A Places result typed "route" is a street rather than an exact address, so
                    // coordinates are not taken and a house number is requested instead.
                    if (placeResult.PlaceResult.Types.Contains("route"))
                        needStreetNumber = true;
                    else
                    {
                        point.Latitude = placeResult.PlaceResult.Geometry.Location.Lat;
                        point.Longitude = placeResult.PlaceResult.Geometry.Location.Lng;
                    }
                }
            }

            if (needStreetNumber)
            {
                if (vm.AllPointsPageViewModel != null)
                    await Navigation.PushAsync(new NumberPage(point.Main + ", " + point.Description, null,
                        vm.AllPointsPageViewModel));
                else
                    await Navigation.PushAsync(new NumberPage(point.Main + ", " + point.Description));
            }
            else
            {
                if (vm.AllPointsPageViewModel != null)
                {
                    ObservableCollection<Point> points = vm.AllPointsPageViewModel.Points;

                    if (vm.MainVM.EditedPointName != null)
                    {
                        // The edited point is found by matching Main against EditedPointName. The
                        // first match is replaced at the same index, so stop order is kept.
                        int index = points.ToList().FindIndex(p => p.Main.Equals(vm.MainVM.EditedPointName));
                        points.RemoveAt(index);
                        points.Insert(index, point);
                    }
                    else
                    {
                        points.Add(point);
                    }
                }
                else
                {
                    if (vm.MainVM.EditedPointName != null)
                    {
                        // Assigning by index swaps the point in place, again keeping its position
                        // in the route.
                        int index = vm.MainVM.OrderVM.Points.FindIndex(p => p.Main.Equals(vm.MainVM.EditedPointName));
                        vm.MainVM.OrderVM.Points[index] = point;
                    }
                    else
                    {
                        vm.MainVM.OrderVM.Points.Add(point);
                    }

                    // A single stop only moves the map to it. Two or more stops make the main view
                    // model calculate and build the route.
                    if (vm.MainVM.OrderVM.Points.Count == 1)
                    {
                        vm.MainVM.MoveToFirstPoint.Execute(null);
                    }
                    else
                    {
                        vm.MainVM.CalculateAndBuildRouteCommand.Execute(true);
                    }
                }

                // Only the branch that stores the point pops back; the NumberPage branch pushes a
                // page and leaves this one on the stack.
                await Navigation.PopAsync();
            }
        }
    }
}
