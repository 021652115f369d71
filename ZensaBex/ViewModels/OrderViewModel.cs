/*
 * Holds the state of the order being built and turns it into a request object. The constructor
 * calls ResetOrder, which restores a previously chosen card from preferences and starts with empty
 * point and parameter collections. Other view models edit the shared instance: the parameters page
 * toggles entries in Parameters, and the payments page sets Payment and UseBonus. CreateRequest
 * then copies all fields, together with the current user's name and phone, into a
 * CreateOrCalculateRequest for the given mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using ZensaBex.Models;
using ZensaBex.Models.CalveViaModels;
using Xamarin.Essentials;

namespace ZensaBex.ViewModels
{
    public class OrderViewModel : BaseViewModel
    {
        public OrderViewModel()
        {
            ResetOrder();
        }

        #region props

        int _section;

        public int Section
        {
            get => _section;
            set => SetProperty(ref _section, value);
        }

        /// <summary>
        /// Maps the unset value 0 to null, so Section 0 gives null and Section 5 gives "5".
        /// </summary>
        public string SectionString
        {
            get
            {
                if (Section != 0)
                    return Section.ToString();
                else
                    return null;
            }
        }

        string _preliminaryDateTime;

        public string PreliminaryDateTime
        {
            get => _preliminaryDateTime;
            set => SetProperty(ref _preliminaryDateTime, value);
        }

        string _notes;

        public string Notes
        {
            get => _notes;
            set => SetProperty(ref _notes, value);
        }

        CarType _carType;

        public CarType CarType
        {
            get => _carType;
            set => SetProperty(ref _carType, value);
        }

        public HashSet<string> Parameters { get; set; }

        PaymentObject _payment;

        public PaymentObject Payment
        {
            get => _payment;
            set => SetProperty(ref _payment, value);
        }

        public List<Point> Points { get; set; }

        public List<Point> ReorderedPoints { get; set; }

        public double AddCost { get; set; }

        /// <summary>
        /// A plain field, not a notifying property; the payments page sets it only to true or null.
        /// </summary>
        public bool? UseBonus;

        #endregion

        #region methods

        /// <summary>
        /// Rebuilds the payment from the card token stored under the "card" preference, and only
        /// when that token still matches one of the user's saved cards; otherwise Payment becomes
        /// null. Points and Parameters are replaced with new empty collections, while Section,
        /// Notes, CarType and the other fields keep their values.
        /// </summary>
        void ResetOrder()
        {
            PaymentObject payment = null;

            var cardToken = Preferences.Get("card", string.Empty);
            if (!string.IsNullOrEmpty(cardToken))
            {
                var savedCard = App.User.SavedCards.FirstOrDefault(x => x.PaymentToken == cardToken);
                if (savedCard != null)
                {
                    payment = new PaymentObject()
                    {
                        Number = savedCard.CardMask,
                        Data = new PaymentData()
                    };

                    // A card with no provider is treated as an AssetPayments card. Its token is
                    // parsed with the Guid constructor, which throws a FormatException if the
                    // stored token is not in a GUID format.
                    if (savedCard.Provider == null || savedCard.Provider == "AssetPayments")
                    {
                        payment.Provider = "AssetPayments";
                        payment.Data.CardInfo = new Asset.StatusCard() { PaymentToken = new Guid(savedCard.PaymentToken), CardMask = savedCard.CardMask };
                    }
                    else
                    {
                        payment.Provider = "LiqPay";
                        payment.Data.LiqPayCardToken = savedCard.PaymentToken;
                    }
                }
            }

            Payment = payment;

            Points = new List<Point>();

            Parameters = new HashSet<string>();
        }


        /// <summary>
        /// In "CREATE" mode the points are cloned before names are stripped, so Points itself keeps
        /// its ObjectName values. In any other mode the array holds the same Point instances as
        /// Points. When useReorderedPoints is true, ReorderedPoints is sent instead and must be
        /// non-null. A non-null carType overrides the CarType property for this request only.
        /// </summary>
        public CreateOrCalculateRequest CreateRequest(string mode, bool useReorderedPoints = false, CarType carType = null)
        {
            Point[] points;

            if (mode == "CREATE")
            {
                // Serialising and then deserialising produces independent Point copies, so
                // clearing ObjectName below changes only the request.
                points = JsonSerializer.Deserialize<Point[]>(JsonSerializer.Serialize(this.Points));
                var favs = App.User.LocalFavorites;

                foreach (var p in points)
                {
                    foreach (var fav in favs)
                    {
                        // Any point that equals one of the user's local favorites loses its
                        // ObjectName in the created order.
                        if (p.Equals(fav.FavPoint))
                        {
                            p.ObjectName = null;
                        }
                    }
                }
            }
            else
            {
                points = Points.ToArray();
            }

            return new CreateOrCalculateRequest()
            {
                Data = new ClientData
                {
                    Section = Section,
                    PreliminaryDateTime = PreliminaryDateTime,
                    Notes = Notes,
                    ClientName = App.User.Name,
                    Parameters = Parameters.ToArray(),
                    Phone = App.User.Phone,
                    Points = useReorderedPoints ? ReorderedPoints.ToArray() : points,
                    AddCost = AddCost,
                    CarType = carType ?? CarType,
                    Payment = Payment,
                    UseBonus = UseBonus
                },
                Mode = mode
            };
        }
        #endregion
    }
}
