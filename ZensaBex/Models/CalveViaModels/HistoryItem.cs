using System.Collections.Generic;
using ZensaBex.Helpers;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace ZensaBex.Models.CalveViaModels
{
    public class HistoryItemsResponse : BaseResponse
    {
        public List<HistoryItem> HistoryItems { get; set; }
    }

    /// <summary>
    /// One order, as the history lists it and as STATUS returns it. Dates are server strings
    /// ("yyyy-MM-dd HH:mm:ss"); the last four members are set by the pages, never sent.
    /// </summary>
    public class HistoryItem
    {
        public int Id { get; set; }
        public double Cost { get; set; }
        public string FormattedCost => $"{Cost:0.##} ₼";
        public List<Point> Points { get; set; }
        public string ServeDateTime { get; set; }
        public string PreliminaryDateTime { get; set; }
        public string ArrivedDateTime { get; set; }
        public string WithPassengersDateTime { get; set; }
        public string ClosedDateTime { get; set; }

        /// <summary>
        /// 0 open, 1 done, 4 cancelled, 8 cancelled by the driver; other values: no car found.
        /// </summary>
        public int ClosedStatus { get; set; }
        public CarInfo CarInfo { get; set; }
        public bool HasCarInfo => CarInfo != null;
        public CarLocation Location { get; set; }
        public CarType CarType { get; set; }
        public string[] Parameters { get; set; }
        public string Notes { get; set; }
        public int Section { get; set; }
        public PaymentObject Payment { get; set; }
        public bool? UseBonus { get; set; }

        /// <summary>
        /// Icon base name and label of the payment, as the main page shows them for its order.
        /// </summary>
        public string CardImage => Payment == null ? (UseBonus.HasValue ? "bonus" : "cash") : Helper.ReturnBrand(Payment.Number, true);
        public string PaymentName => Payment == null ? LocalizationResourceManager.Current[UseBonus.HasValue ? "Bonuses" : "Cash"] : Payment.ShortCardName;

        public string StatusName { get; set; }
        public Color BackgroundColor { get; set; }
        public Color TextColor { get; set; }
        public string ClosedDateTimeShort { get; set; }
    }

    public class CarInfo
    {
        public string CarColorName { get; set; }
        public string CarModel { get; set; }
        public string CarStateNumber { get; set; }
        public string Phone { get; set; }
        public string ColorAndModel => CarColorName + " " + CarModel;
    }

    /// <summary>
    /// The car's last fix; DateTime is a server date string.
    /// </summary>
    public class CarLocation
    {
        public string DateTime { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Bearing { get; set; }
    }
}
