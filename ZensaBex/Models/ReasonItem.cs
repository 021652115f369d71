/*
 * Holds one selectable reason text; IsSelected notifies bound views so a list can highlight the
 * chosen entry as it changes.
 */
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace ZensaBex.Models
{
    public class ReasonItem : ObservableObject
    {
        public string Reason { get; set; }

        private bool _isSelected;

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public Color SeparatorColor { get; set; } = Color.FromHex("#E0E0E0");
    }
}
