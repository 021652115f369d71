/*
 * Holds one city entry for a list.
 */
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace ZensaBex.Models
{
    public class CityItem : ObservableObject
    {
        private bool _isCurrentCity;

        public bool IsCurrentCity
        {
            get => _isCurrentCity;
            // SetProperty raises change notification only when the value actually differs, so
            // bound views refresh when the current city moves.
            set => SetProperty(ref _isCurrentCity, value);
        }

        public City City { get; set; }

        public Color SeparatorColor { get; set; } = Color.FromHex("#E0E0E0");
    }
}
