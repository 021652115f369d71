/*
 * Manages the user's saved favourite places. When the page opens, FavoriteItems is the same
 * collection object as App.User.LocalFavorites. Every add or delete ends by running SaveCommand,
 * which writes the collection back to the user, persists it and asks the main view model to refill
 * its user points. Editing an entry goes through GoToAddFavoritePage, which records the chosen
 * item before opening the add page.
 */
using Acr.UserDialogs;
using ZensaBex.Models;
using ZensaBex.Models.CalveViaModels;
using ZensaBex.Views;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Point = ZensaBex.Models.CalveViaModels.Point;

namespace ZensaBex.ViewModels
{
    public class FavoritesPageViewModel : BaseViewModel
    {
        private bool isEditingMode;

        public ICommand SaveCommand { get; }
        public ICommand AddCommand { get; }
        public ICommand DeleteCommand { get; }
        public ICommand CheckBoxTappedCommand { get; }
        public ICommand GoToAddFavoritePageTappedCommand { get; }

        public Point TempPoint { get; set; }

        public bool IsEditingMode
        {
            get { return isEditingMode; }
            set { SetProperty(ref isEditingMode, value); }
        }

        private ObservableCollection<FavoriteItem> _favoriteItems;
        public ObservableCollection<FavoriteItem> FavoriteItems
        {
            get { return _favoriteItems; }
            set { SetProperty(ref _favoriteItems, value); }
        }

        public FavoriteItem SelectedFavItem { get; set; }

        public FavoritesPageViewModel()
        {
            FillItems();

            SaveCommand = new Command(() =>
            {
                App.User.LocalFavorites = FavoriteItems;
                Helpers.Helper.SaveUser(App.User);
                ((AppShell)Shell.Current).MainVM.FillUserPointsCommand.Execute(null);
            });

            AddCommand = new Command<FavoriteItem>((FavoriteItem favItem) =>
            {
                FavoriteItems.Add(favItem);
                SaveCommand.Execute(null);
            });

            DeleteCommand = new Command<FavoriteItem>((FavoriteItem favItem) =>
            {
                if (favItem == null)
                    return;
                // Entries typed "house" or "work" stay in the list and only lose their point; all
                // other entries are removed entirely.
                if (favItem.Type == "house" || favItem.Type == "work")
                {
                    favItem.FavPoint = null;
                    // Clearing FavPoint does not change the collection, so a copy is assigned
                    // instead. The new reference makes SetProperty raise a change notification for
                    // FavoriteItems, and the save that follows stores this copy on the user.
                    FavoriteItems = new ObservableCollection<FavoriteItem>(FavoriteItems);
                }
                else
                    FavoriteItems.Remove(favItem);
                SaveCommand.Execute(null);
            });

            GoToAddFavoritePageTappedCommand = new AsyncCommand<FavoriteItem>(async (FavoriteItem item) => await GoToAddFavoritePage(item));
        }

        private async Task GoToAddFavoritePage(FavoriteItem item)
        {
            // SelectedFavItem is set before the push, so it is already in place when the page is
            // built with this view model.
            SelectedFavItem = item;
            await Shell.Current.Navigation.PushAsync(new AddFavoritePage(this));
        }

        private void FillItems()
        {
            FavoriteItems = App.User.LocalFavorites;
        }
    }
}
