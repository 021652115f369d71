/*
 * Holds one row of order details with an icon, a description and colors.
 */
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace ZensaBex.Models
{
    public class OrderInfoItem : ObservableObject
    {
        private string _main;

        /// <summary>
        /// Only Main raises change notification, so its text can update in place; both colors keep
        /// their hex defaults unless set.
        /// </summary>
        public string Main
        {
            get => _main;
            set => SetProperty(ref _main, value);
        }

        public string Icon { get; set; }
        public string Description { get; set; }
        public Color SeparatorColor { get; set; } = Color.FromHex("#E0E0E0");
        public Color TextColor { get; set; } = Color.FromHex("#333333");
    }
}
