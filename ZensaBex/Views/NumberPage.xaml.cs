/*
 * Lets the user type a building number for a street address given to the page, and looks up
 * matching points as they type. Each text change runs a geocoding search on the number joined to
 * the street. The results are shown in a list. Picking a result sends the point to one of three
 * targets, chosen by which view models the constructor received: a favorite, the all-points list,
 * or the main order's route. Navigation then leaves the page.
 */
using ZensaBex.Helpers;
using ZensaBex.Models;
using ZensaBex.Models.CalveViaModels;
using ZensaBex.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FormsApp = Xamarin.Forms.Application;
using Point = ZensaBex.Models.CalveViaModels.Point;

namespace ZensaBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NumberPage : ContentPage
    {
        /// <summary>
        /// Set only when the constructor gets one; a null here is what OnNumberSelected checks to
        /// pick the target.
        /// </summary>
        readonly FavoritesPageViewModel _favoritesVM;
        readonly AllPointsPageViewModel _allPointsVM;

        List<Point> NumberSearchResults;
        public NumberPage(string address, FavoritesPageViewModel favoritesVM = null, AllPointsPageViewModel allPointsPageViewModel = null,List<Point> points=null)
        {
            InitializeComponent();

            numberEntry.TextChanged += OnTextChangedAsync;
            numberEntry.Keyboard = Keyboard.Default;
            streetNameLabel.Text = address;

            if (favoritesVM != null)
            {
                _favoritesVM = favoritesVM;
            }
            if (allPointsPageViewModel != null)
            {
                _allPointsVM = allPointsPageViewModel;
            }
            // The cast requires the current shell to be an AppShell, whose MainVM holds the order
            // and route commands.
            MainVM = ((AppShell)Shell.Current).MainVM;
        }

        public MainPageViewModel MainVM { get; set; }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Focus is set once, half a second after the page appears, because returning false
            // stops the timer after its first call.
            Device.StartTimer(TimeSpan.FromSeconds(0.5), () =>
            {
                numberEntry.Focus();
                return false;
            });
        }
        private async void OnNumberSelected(object sender, SelectedItemChangedEventArgs e)
        {
            Point point = (e.SelectedItem as Point);
            if (_favoritesVM == null)
            {
                if (_allPointsVM != null)
                {
                    var points = _allPointsVM.Points;
                    // A non-null EditedPointName means an existing point is being replaced. The
                    // point whose Main matches it is swapped in place, keeping its position;
                    // otherwise the new point is appended.
                    if (MainVM.EditedPointName != null)
                    {
                        int index = points.ToList().FindIndex(p => p.Main.Equals(MainVM.EditedPointName));
                        points.RemoveAt(index);
                        points.Insert(index, point);
                    }
                    else
                    {
                        points.Add(point);
                    }
                    // Removes the page directly under this one before popping. For a stack [Root,
                    // List, Street, Number], Street is dropped and the pop lands on List.
                    Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
                    await Navigation.PopAsync();
                }
                else
                {
                    if (MainVM.EditedPointName != null)
                    {
                        int index = MainVM.OrderVM.Points.FindIndex(p => p.Main.Equals(MainVM.EditedPointName));
                        MainVM.OrderVM.Points[index] = point;
                    }
                    else
                    {
                        MainVM.OrderVM.Points.Add(point);
                    }

                    // With a single point there is no route to build, so the map only moves to
                    // that point; two or more points trigger route calculation.
                    if (MainVM.OrderVM.Points.Count == 1)
                    {
                        MainVM.MoveToFirstPoint.Execute(null);
                    }
                    else
                    {
                        MainVM.CalculateAndBuildRouteCommand.Execute(true);
                    }
                    await Navigation.PopToRootAsync();
                }
            }
            else
            {
                // House and work favorites get a localized name and are saved at once. Any other
                // favorite type is only handed back as TempPoint in editing mode.
                if (_favoritesVM.SelectedFavItem?.Type == "house")
                {
                    point.ObjectName = LocalizationResourceManager.Current["House"];
                    SaveAndPop(point);

                }
                else if (_favoritesVM.SelectedFavItem?.Type == "work")
                {
                    point.ObjectName = LocalizationResourceManager.Current["Work"];
                    SaveAndPop(point);
                }
                else
                {
                    _favoritesVM.IsEditingMode = true;
                    _favoritesVM.TempPoint = point;
                    await Navigation.PopAsync();
                }
            }
        }

        private async void SaveAndPop(Point point)
        {
            _favoritesVM.SelectedFavItem.FavPoint = point;
            // FavoriteItems is assigned a new collection holding the same items before saving.
            _favoritesVM.FavoriteItems = new System.Collections.ObjectModel.ObservableCollection<FavoriteItem>(_favoritesVM.FavoriteItems);
            _favoritesVM.SaveCommand.Execute(null);
            Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
            await Navigation.PopAsync();
        }

        private async void OnTextChangedAsync(object sender, TextChangedEventArgs e)
        {
            
            // Empty text starts no search and leaves the current list as it is.
            if(!string.IsNullOrEmpty(e.NewTextValue))
            {
                // Typing "12" with the label "Main St" searches for "12, Main St".
                string address = e.NewTextValue + ", " + streetNameLabel.Text;
                numberSearchList.ItemsSource = null;
                NumberSearchResults = new List<Point>();
                // Searches use the saved language preference, or "en" if none is stored.
                string language = Preferences.Get("language", "en");

                NumberSearchResults = Helper.TransformGoogleResult(await App.ApiService.GetGoogleResultsClosestByAddress(address, language),false,false);
                // An answer for a text that has changed since is dropped, so an older search that
                // answers last cannot replace the list for the newer text.
                if (numberEntry.Text != e.NewTextValue)
                    return;
                foreach(var result in NumberSearchResults)
                {
                    // Results without a building number take the typed text. That way every listed
                    // point carries the number the user entered.
                    if(result.BuildingNumber==null)
                    {
                        result.BuildingNumber = e.NewTextValue;
                    }
                }
                numberSearchList.ItemsSource = NumberSearchResults;
            }
            
        }
    }
}
