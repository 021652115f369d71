using System.Text.Json.Serialization;

namespace ZensaBex.Models.GoogleModels
{
    /// <summary>
    /// Place details; the service names the place "result".
    /// </summary>
    public class GooglePlaceResult
    {
        [JsonPropertyName("result")]
        public GoogleAddress PlaceResult { get; set; }
    }
}
