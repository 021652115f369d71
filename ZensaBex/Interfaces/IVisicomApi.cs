/*
 * Declares a Refit client for the Visicom geo API: route distance with path geometry, nearby and
 * text geocoding, city lookup and fetching a single feature. Each geocode query is limited to
 * country ua, with the language code as a path segment.
 */
using ZensaBex.Models.VisicomModels;
using Refit;
using System.Threading;
using System.Threading.Tasks;

namespace ZensaBex.Interfaces
{
	public interface IVisicomApi
	{
		/// <summary>
		/// Coordinates go longitude first, the reverse of the Google client, so swapped arguments
		/// silently move the point.
		/// </summary>
		[Get("/core/distance.json?origin={originLongitude},{originLatitude}&destination={destinationLongitude},{destinationLatitude}&geometry=path&key={apiKey}")]
		Task<DirectionResult> GetVisicomDirections(double originLongitude, double originLatitude, double destinationLongitude, double destinationLatitude, string apiKey, string waypoints = null);

		[Get("/{languageCode}/geocode.json?ce=adm_country,adm_district,adr_street,poi_express_mail,poi_atm&country=ua&radius=200&near={searchText}&key={apiKey}")]
		Task<SearchResult> GetVisicomResultsClosest(string languageCode, string searchText, string apiKey, CancellationToken cancellationToken);

		[Get("/{languageCode}/geocode.json?country=ua&text={searchText}&near={near}&order=distance&key={apiKey}")]
		Task<SearchResult> GetVisicomResultsExact(string languageCode, string searchText, string near, string apiKey);

		/// <summary>
		/// Asks for at most one settlement result near the given point.
		/// </summary>
		[Get("/{languageCode}/geocode.json?country=ua&categories=adm_settlement&near={near}&radius=0&limit=1&key={apiKey}")]
		Task<SearchResult> GetVisicomCity(string languageCode, string near, string apiKey);

		[Get("/{languageCode}/feature/{id}.json?key={apiKey}")]
		Task<SearchResultSingle> GetVisicomFeature(string languageCode, string id, string apiKey);
	}
}
