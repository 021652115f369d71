/*
 * Pairs a favorite point with a type string; replacing FavPoint notifies bound views, while
 * changing Type does not.
 */
using Xamarin.CommunityToolkit.ObjectModel;
using ZensaBex.Models.CalveViaModels;

namespace ZensaBex.Models
{
    public class FavoriteItem : ObservableObject
    {
        private Point favPoint;

        public Point FavPoint
        {
            get => favPoint;
            set => SetProperty(ref favPoint, value);
        }

        public string Type { get; set; }
    }
}
