/*
 * Drives a map picker where the user confirms a found point, which is then handed to the screen
 * that opened the picker. The constructor frames the camera. ChoosePointCommand routes FoundPoint
 * by context: a FavoritesPageViewModel gets a home or work favourite saved, or an editable temp
 * point; an AllPointsPageViewModel gets its list edited; otherwise the order's point list on the
 * shell's MainVM is edited and the route rebuilt. In the last two branches, MainVM.EditedPointName
 * decides between replacing a point and appending one.
 */
using Acr.UserDialogs;
using Plugin.FirebasePushNotification;
using ZensaBex.Models;
using ZensaBex.Models.CalveViaModels;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Essentials;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Polly;
using ZensaBex.Helpers;
using Point = ZensaBex.Models.CalveViaModels.Point;

namespace ZensaBex.ViewModels
{
    public class PointOnMapPageViewModel : BaseViewModel
    {
        private readonly AllPointsPageViewModel _allPointsPageViewModel;
        public CameraUpdate InitialPosition { get; set; }

        private Point _foundPoint;
        public Point FoundPoint
        {
            get => _foundPoint;
            set => SetProperty(ref _foundPoint, value);
        }
        public Command ChoosePointCommand { get; }

        public PointOnMapPageViewModel(Position initialPosition, AllPointsPageViewModel allPointsPageViewModel = null, FavoritesPageViewModel favoritesVM = null)
        {
            if (allPointsPageViewModel != null)
                _allPointsPageViewModel = allPointsPageViewModel;
            // Requires App.User to be set. Favourites that have a point widen the initial view,
            // but those 20 km or more from initialPosition are skipped, so if none are near, the
            // bounds hold initialPosition alone.
            var favPoints = App.User.LocalFavorites.Where(x => x.FavPoint != null).ToList();
            if (favPoints.Count > 0)
            {
                List<Position> positions = new List<Position> { initialPosition };
                foreach (var p in favPoints)
                {
                    double lat = p.FavPoint.Latitude;
                    double lon = p.FavPoint.Longitude;
                    var distance = Location.CalculateDistance(lat, lon, initialPosition.Latitude, initialPosition.Longitude, DistanceUnits.Kilometers);
                    if (distance < 20)
                        positions.Add(new Position(lat, lon));
                }
                var bounds = Bounds.FromPositions(positions);
                // The fitted bounds are given a padding of 60.
                InitialPosition = CameraUpdateFactory.NewBounds(bounds, 60);
            }
            else
            {
                // With no favourite points, the camera centres on initialPosition at zoom level
                // 17.
                InitialPosition = CameraUpdateFactory.NewCameraPosition(new CameraPosition(initialPosition, 17));
            }

            ChoosePointCommand = new Command(async () =>
            {
                if (FoundPoint != null)
                {
                    if (favoritesVM != null)
                    {
                        // "house" and "work" entries are saved at once under a localized name. Any
                        // other type, including a null selection, returns to the favourites page
                        // in editing mode with the point held in TempPoint.
                        if (favoritesVM.SelectedFavItem?.Type == "house")
                        {
                            FoundPoint.ObjectName = LocalizationResourceManager.Current["House"];
                            SaveAndPop(FoundPoint, favoritesVM);
                        }
                        else if (favoritesVM.SelectedFavItem?.Type == "work")
                        {
                            FoundPoint.ObjectName = LocalizationResourceManager.Current["Work"];
                            SaveAndPop(FoundPoint, favoritesVM);
                        }
                        else
                        {
                            favoritesVM.IsEditingMode = true;
                            favoritesVM.TempPoint = FoundPoint;
                            await Shell.Current.Navigation.PopAsync();
                        }
                    }
                    else
                    {
                        var vm = ((AppShell)Shell.Current).MainVM;
                        if (_allPointsPageViewModel != null)
                        {
                            ObservableCollection<Point> points = _allPointsPageViewModel.Points;
                            if (vm.EditedPointName != null)
                            {
                                // Replaces the first point whose Main equals EditedPointName at
                                // the same index. This relies on a match existing, because
                                // FindIndex returns -1 when there is none.
                                var i = points.ToList().FindIndex(p => p.Main.Equals(vm.EditedPointName));
                                points.RemoveAt(i);
                                points.Insert(i, FoundPoint);
                            }
                            else
                            {
                                points.Add(FoundPoint);
                            }

                            // Removing the page just below the current one and then popping goes
                            // back two pages in one step.
                            Shell.Current.Navigation.RemovePage(Shell.Current
                            .Navigation.NavigationStack[Shell.Current.Navigation.NavigationStack.Count - 2]);
                            await Shell.Current.Navigation.PopAsync();
                        }
                        else
                        {
                            if (vm.EditedPointName != null)
                            {
                                // Same replace-or-append rule as above, applied to the order's own
                                // list.
                                var i = vm.OrderVM.Points.FindIndex(p => p.Main.Equals(vm.EditedPointName));
                                vm.OrderVM.Points[i] = FoundPoint;
                            }
                            else
                            {
                                vm.OrderVM.Points.Add(FoundPoint);
                            }

                            // The route is rebuilt with the updated list before returning to the
                            // root page.
                            vm.CalculateAndBuildRouteCommand.Execute(true);
                            await Application.Current.MainPage.Navigation.PopToRootAsync();
                        }
                    }

                }
                else
                {
                    UserDialogs.Instance.Toast(LocalizationResourceManager.Current["PointNotChosen"]);
                }
            });
        }

        /// <summary>
        /// Declared async void, so callers do not wait for the navigation to finish. It stores the
        /// point on the selected favourite, swaps FavoriteItems for a new collection holding the
        /// same items, runs SaveCommand, then goes back two pages as in the all-points branch.
        /// </summary>
        async void SaveAndPop(Point point, FavoritesPageViewModel favoritesVM)
        {
            favoritesVM.SelectedFavItem.FavPoint = point;
            favoritesVM.FavoriteItems = new ObservableCollection<FavoriteItem>(favoritesVM.FavoriteItems);
            favoritesVM.SaveCommand.Execute(null);
            Shell.Current.Navigation.RemovePage(Shell.Current
                                .Navigation.NavigationStack[Shell.Current.Navigation.NavigationStack.Count - 2]);
            await Shell.Current.Navigation.PopAsync();
        }
    }
}
