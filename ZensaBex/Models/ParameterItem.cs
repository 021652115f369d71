/*
 * Represents a named, typed parameter row whose IsAdded flag notifies bound views when it changes;
 * the separator color has a fixed hex default.
 */
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace ZensaBex.Models
{
    public class ParameterItem : ObservableObject
    {
        public string Name { get; set; }
        public string Type { get; set; }

        private bool _isAdded;

        public bool IsAdded
        {
            get => _isAdded;
            set => SetProperty(ref _isAdded, value);
        }

        public Color SeparatorColor { get; set; } = Color.FromHex("#E0E0E0");
    }
}
