/*
 * Shows the favourites list through a FavoritesPageViewModel, assigned as binding context before
 * the XAML loads, and turns Shell query parameters into view-model actions. A tapped item opens
 * the add-favourite flow. A "go" query coming from AllPointsPage switches to editing a route
 * point, and one coming from MainPage opens the add flow for the favourite whose Type matches the
 * id.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using ZensaBex.Models;
using ZensaBex.ViewModels;

namespace ZensaBex.Views;

public partial class FavoritesPage : ContentPage, IQueryAttributable
{
	public FavoritesPage()
	{
        BindingContext = new FavoritesPageViewModel();
        InitializeComponent();
	}

    private void FavoriteTapped(FavoriteItem item)
    {
        (BindingContext as FavoritesPageViewModel).GoToAddFavoritePageTappedCommand.Execute(item);
    }

    void IQueryAttributable.ApplyQueryAttributes(IDictionary<string, string> query)
    {
        // Shell calls this on every push too, with an empty query, so a missing key reads as
        // null; "id" is read only when gotPage is "go".
        query.TryGetValue("gotPage", out string gotPage);
        query.TryGetValue("lastPage", out string lastPage);

        if (gotPage == "go")
        {
            var favoritesVM = BindingContext as FavoritesPageViewModel;
            // A "go" query must carry "id"; the indexer throws when the key is absent.
            var id = query["id"];
            if (lastPage == "AllPointsPage")
            {
                favoritesVM.IsEditingMode = true;
                // The point is matched by its Main text; with no match TempPoint becomes null.
                favoritesVM.TempPoint = ((AppShell)Shell.Current).MainVM.OrderVM.Points.FirstOrDefault(p => p.Main == id);
            }
            else if (lastPage == "MainPage")
            {
                favoritesVM.GoToAddFavoritePageTappedCommand.Execute(favoritesVM.FavoriteItems.FirstOrDefault(x => x.Type == id));
            }
        }
    }
}
