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
        // ApplyQueryAttributes reads "gotPage" and "lastPage" by indexer, so both keys must be
        // present in every navigation query to this page; "id" is read only when gotPage is "go".
        string gotPage = (string)query["gotPage"];
        string lastPage = (string)query["lastPage"];

        if (gotPage == "go")
        {
            var favoritesIdViewModel = BindingContext as FavoritesPageViewModel;
            var id = query["id"].ToString();
            if (lastPage == "AllPointsPage")
            {
                // Coming from AllPointsPage puts the view model in edit mode for the point named
                // by id rather than running the command.
                favoritesIdViewModel.IsEditingMode = true;
                favoritesIdViewModel.TempPoint = ((AppShell)Shell.Current).MainVM.OrderVM.Points.FirstOrDefault(p => p.Main == id);
            }
            else if (lastPage == "MainPage")
            {
                favoritesIdViewModel.GoToAddFavoritePageTappedCommand.Execute(favoritesIdViewModel.FavoriteItems.FirstOrDefault(x => x.Type == id));
            }
        }
    }
}
