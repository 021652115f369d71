/*
 * Models one payment option whose display text, icon and removability are derived from the
 * PaymentType string each time they are read. The recognized types are "cash", "card" and
 * "accumulative"; any other value yields an empty text and icon. Selection and separator color
 * raise change notification, while setting PaymentType, Card or BonusAmount does not by itself
 * notify views of a new Text or Icon.
 */
using ZensaBex.Helpers;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace ZensaBex.Models
{
    public class PaymentItem : ObservableObject
    {
        public string PaymentType { get; set; }

        public string Text
        {
            get
            {
                switch (PaymentType)
                {
                    case "cash":
                        return LocalizationResourceManager.Current["Cash"];
                    case "card":
                        return Card.CardName;
                    case "accumulative":
                        // Example: with BonusAmount 40 this yields the localized Bonuses label
                        // followed by " (40)".
                        return $"{LocalizationResourceManager.Current["Bonuses"]} ({BonusAmount})";
                    default:
                        return "";
                }
            }
        }

        public string Icon
        {
            get
            {
                switch (PaymentType)
                {
                    case "cash":
                        return "cash.png";
                    case "card":
                        // The image name is the brand that Helper.ReturnBrand returns for the card
                        // mask, with ".png" appended.
                        return $"{Helper.ReturnBrand(Card.CardMask, true)}.png";
                    case "accumulative":
                        return "bonus.png";
                    default:
                        return "";
                }
            }
        }

        public bool CanBeRemoved
        {
            // Only card entries report as removable; cash and bonus entries do not.
            get => PaymentType == "card";
        }

        public CardItem Card { get; set; }
        public double BonusAmount { get; set; }

        private bool _isSelected;

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public Color SeparatorColor
        {
            get => _separatorColor;
            set => SetProperty(ref _separatorColor, value);
        }

        private Color _separatorColor = Color.FromHex("#E0E0E0");
    }
}
