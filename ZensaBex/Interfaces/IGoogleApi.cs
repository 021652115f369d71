/*
 * Declares a Refit client for Google Maps web services: directions between two points, reverse and
 * address geocoding, place autocomplete and place details. Coordinates go in latitude,longitude
 * order, and autocomplete and details share a sessionToken so a search and its chosen result are
 * grouped.
 */
using ZensaBex.Models.GoogleModels;
using Refit;
using System.Threading;
using System.Threading.Tasks;

namespace ZensaBex.Interfaces
{
	public interface IGoogleApi
	{
		/// <summary>
		/// waypoints has no slot in the template, so Refit appends it as an extra query parameter.
		/// </summary>
		[Get("/directions/json?origin={originLatitude},{originLongitude}&destination={destinationLatitude},{destinationLongitude}&key={apiKey}")]
		Task<GoogleDirection> GetGoogleDirections(double originLatitude, double originLongitude, double destinationLatitude, double destinationLongitude, string apiKey = "YOUR_GOOGLE_API_KEY", string waypoints = null);

		[Get("/geocode/json?latlng={latLng}&language={language}&key={apiKey}")]
		Task<GoogleResult> GetGoogleResultsClosest(string latLng, string language, string apiKey = "YOUR_GOOGLE_API_KEY", CancellationToken cancellationToken = default);

		[Get("/geocode/json?address={address}&language={language}&key={apiKey}")]
		Task<GoogleResult> GetGoogleResultsClosestByAddress(string address, string language, string apiKey = "YOUR_GOOGLE_API_KEY");

		/// <summary>
		/// Suggestions are limited to Azerbaijan and biased to a 50 km radius around location,
		/// which also serves as origin for distances.
		/// </summary>
		[Get("/place/autocomplete/json?input={text}&language={language}&components=country:az&location={location}&radius=50000&origin={location}&sessiontoken={sessionToken}&key={apiKey}")]
		Task<GoogleResult> GetGoogleResultsExact(string text, string language, string location, string sessionToken, string apiKey = "YOUR_GOOGLE_API_KEY");

		[Get("/place/details/json?placeid={placeId}&language={language}&sessiontoken={sessionToken}&key={apiKey}")]
		Task<GooglePlaceResult> GetPlaceDetails(string placeId, string language, string sessionToken, string apiKey = "YOUR_GOOGLE_API_KEY");
	}
}
