/*
 * Holds one car type option for a bindable list, with its price and selection state; selecting it
 * raises change notices for the two computed highlight colors, and its image is looked up from the
 * car type.
 */
using ZensaBex.Helpers;
using ZensaBex.Models.CalveViaModels;
using Xamarin.CommunityToolkit.ObjectModel;

namespace ZensaBex.Models
{
    public class CarTypeInfoItem : ObservableObject
    {
        private double _price;
        public double Price
        {
            get
            {
                return _price;
            }
            set
            {
                SetProperty(ref _price, value);
            }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // BackgroundColor and BorderColor are computed from IsSelected and have no
                // setters, so these notices make bound views redraw the highlight.
                SetProperty(ref _isSelected, value);
                OnPropertyChanged(nameof(BackgroundColor));
                OnPropertyChanged(nameof(BorderColor));
            }
        }

        /// <summary>
        /// Selected items get the border's yellow at 12% opacity.
        /// </summary>
        public Xamarin.Forms.Color BackgroundColor => IsSelected ? Xamarin.Forms.Color.FromHex("#FDCD23").MultiplyAlpha(0.12) : Xamarin.Forms.Color.Transparent;
        public Xamarin.Forms.Color BorderColor => IsSelected ? Xamarin.Forms.Color.FromHex("#FDCD23") : Xamarin.Forms.Color.Transparent;
        
        public CarType CarType { get; set; }
        /// <summary>
        /// Computed on each read; CarType raises no change notice, so views bound to CarImage do
        /// not refresh when CarType is changed later.
        /// </summary>
        public Xamarin.Forms.ImageSource CarImage => Xamarin.Forms.ImageSource.FromResource(Helper.GetCarIcon(CarType));

        public CarTypeInfoItem()
        {
        }
    }
}
