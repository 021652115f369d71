using Xamarin.Forms;

namespace ZensaBex.Controls
{
    /// <summary>
    /// The arrow at the top left of a page: a tap pops the page it is on.
    /// </summary>
    public class BackButton : ImageButton
    {
        public BackButton()
        {
            Source = "arrow_back_24px.png";
            BackgroundColor = Color.Transparent;
            WidthRequest = 24;
            HeightRequest = 24;
            HorizontalOptions = LayoutOptions.Start;
            VerticalOptions = LayoutOptions.Start;
            Clicked += async (sender, e) =>
            {
                // The first page of the app has nothing under it to go back to.
                if (Navigation.NavigationStack.Count > 1)
                {
                    await Navigation.PopAsync();
                }
            };
        }
    }
}
