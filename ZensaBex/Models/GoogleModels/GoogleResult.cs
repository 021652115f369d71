using System.Collections.Generic;

namespace ZensaBex.Models.GoogleModels
{
    /// <summary>
    /// Map-service answer: geocoding fills Results, place autocomplete fills Predictions.
    /// </summary>
    public class GoogleResult
    {
        public List<GoogleAddress> Results { get; set; }
        public List<GooglePrediction> Predictions { get; set; }
    }

    /// <summary>
    /// A geocoded address or place; Types holds "route" for a street without a house number.
    /// </summary>
    public class GoogleAddress
    {
        public List<GoogleAddressComponent> AddressComponents { get; set; }
        public GoogleGeometry Geometry { get; set; }
        public string PlaceId { get; set; }
        public List<string> Types { get; set; }
    }

    /// <summary>
    /// Types: "street_number", "route", "locality", "administrative_area_level_1", "country" or
    /// "point_of_interest".
    /// </summary>
    public class GoogleAddressComponent
    {
        public string LongName { get; set; }
        public List<string> Types { get; set; }
    }

    public class GoogleGeometry
    {
        public GoogleLocation Location { get; set; }
    }

    public class GoogleLocation
    {
        public double Lat { get; set; }
        public double Lng { get; set; }
    }

    public class GooglePrediction
    {
        public string Description { get; set; }
        public string PlaceId { get; set; }
        public GoogleStructuredFormatting StructuredFormatting { get; set; }
    }

    public class GoogleStructuredFormatting
    {
        public string MainText { get; set; }
        public string SecondaryText { get; set; }
    }
}
