namespace ZensaBex.Views;

public partial class FavoritesPage : ContentPage, IQueryAttributable
{
	public FavoritesPage()
	{
        BindingContext = new FavoritesIdViewModel();
        InitializeComponent();
	}

    private void FavoriteTapped(FavoriteItem item)
    {
        (BindingContext as FavoritesIdViewModel).Command.Execute(item);
    }

    void IQueryAttributable.ApplyQueryAttributes(IDictionary<string, string> query)
    {
        // ApplyQueryAttributes reads "gotPage" and "lastPage" by indexer, so both keys must be
        // present in every navigation query to this page; "id" is read only when gotPage is "go".
        string gotPage = (string)query["gotPage"];
        string lastPage = (string)query["lastPage"];

        if (gotPage == "go")
        {
            var favoritesIdViewModel = BindingContext as FavoritesIdViewModel;
            var id = query["id"].ToString();
            if (lastPage == "AllPointsPage")
            {
                // Coming from AllPointsPage puts the view model in edit mode for the point named
                // by id rather than running the command.
                favoritesIdViewModel.ID_IdentifierForIDVM = 1;
                favoritesIdViewModel.Title_IdentifierForIDVM = id;
                favoritesIdViewModel.EditedPoint = id;
            }
            else if (lastPage == "MainPage")
            {
                favoritesIdViewModel.Command.Execute(id);
            }
        }
    }
}
