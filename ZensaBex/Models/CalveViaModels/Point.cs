/*
 * Holds one location that serializes its address fields and coordinates to JSON under snake_case
 * names, while the other properties stay local. Main and Description build display text from the
 * address parts, or return stored text when IsGoogleAutoComplete is true. Equality and hashing use
 * only the coordinates.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ZensaBex.Models.CalveViaModels
{
    public class Point
    {
        /// <summary>
        /// Backing fields that are read and written only while IsGoogleAutoComplete is true.
        /// </summary>
        string main;
        string description;
        [JsonIgnore]
        public int Index { get; set; }

        [JsonIgnore]
        public string VisicomId { get; set; }

        [JsonIgnore]
        public string GoogleId { get; set; }

        [JsonPropertyName("id")]
        public string LocalPointId { get; set; }

        [JsonPropertyName("settlement_external_id")]
        public string SettlementExternalId { get; set; }

        [JsonPropertyName("street_external_id")]
        public string StreetExternalId { get; set; }

        [JsonPropertyName("region_name")]
        public string RegionName { get; set; }

        [JsonPropertyName("settlement_name")]
        public string SettlementName { get; set; }

        [JsonPropertyName("street_name")]
        public string StreetName { get; set; }

        [JsonPropertyName("building_number")]
        public string BuildingNumber { get; set; }

        [JsonPropertyName("object_name")]
        public string ObjectName { get; set; }

        [JsonPropertyName("longitude")]
        public double Longitude { get; set; }

        [JsonPropertyName("latitude")]
        public double Latitude { get; set; }

        [JsonIgnore]
        public double DistanceFromCenter { get; set; }

        [JsonIgnore]
        public bool IsGoogleAutoComplete { get; set; }

        /// <summary>
        /// Set IsGoogleAutoComplete before assigning Main or Description, because the setters drop
        /// the value while it is false.
        /// </summary>
        [JsonIgnore]
        public string Main { 
            get 
            {
                if (IsGoogleAutoComplete)
                    return main;
                // ObjectName wins if present; with settlement "Kyiv" and no street the result is
                // "Kyiv"; with street "Main" and building "5" it is "Main, 5"; with neither
                // settlement nor street it is "".
                return ObjectName is null ? (SettlementName is not null && StreetName is null ? SettlementName : StreetName + (BuildingNumber is not null ? ", " + BuildingNumber : "")) : ObjectName;
            }
            set
            { if(IsGoogleAutoComplete) main = value;}
        }

        [JsonIgnore]
        public string Description
        {
            get
            {
                if (IsGoogleAutoComplete)
                    return description;
                // Without ObjectName, settlement "A" and region "R" give "A, R", and region alone
                // gives "R"; with ObjectName, street "S", building "5" and region "R" give "S, 5,
                // R", and with no street or region the result is "".
                return ObjectName is null ? (SettlementName is null && RegionName is not null ? RegionName : (RegionName is not null ? SettlementName + ", " + RegionName : SettlementName)) : (StreetName is not null ? StreetName + (BuildingNumber is not null ? ", " + BuildingNumber : "") + (RegionName is not null ? ", " + RegionName : "") : RegionName is not null ? RegionName : "");
            }
            set
            { if (IsGoogleAutoComplete) description = value; }
        }

        public override int GetHashCode()
        {
            // Points that are Equal have the same coordinates, so they also share this hash.
            return (Latitude + Longitude).GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Point other))
                return false;
            // Coordinates are compared exactly, and ids and names are ignored.
            return Latitude == other.Latitude && Longitude == other.Longitude;
        }

        [JsonIgnore]
        public string Icon { get; set; } = "mapgray_24px.png";
    }
}
