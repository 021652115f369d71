/*
 * Declares a Refit client for the taxi backend, where nearly every request goes under a proxy path
 * chosen by taxiServiceId. A caller requests a code by phone, completes registration with token,
 * password and name, then passes an Authorization header value to login and to the history,
 * address, order, rating, settings and unregister calls. Driver positions, server settings and geo
 * searches are sent without that header.
 */
using ZensaBex.Models.CalveViaModels;
using Refit;
using System.Threading;
using System.Threading.Tasks;

namespace ZensaBex.Interfaces
{
	public interface ICalveViaApi
	{
		/// <summary>
		/// The optional captcha token travels as the h-captcha-response header, not in the query
		/// string.
		/// </summary>
		[Get("/api/online_order/taxi_service/{taxiServiceId}/calvevia/proxy/client/register.cgi?phone_number={phone}")]
		Task<RegistrationResponse> GetCode(int taxiServiceId, string phone, [Header("h-captcha-response")] string captchaToken = null);

		/// <summary>
		/// Registration is completed by sending the phone again with token, password and name as
		/// query values.
		/// </summary>
		[Get("/api/online_order/taxi_service/{taxiServiceId}/calvevia/proxy/client/register/otp.cgi?phone_number={phone}&token={token}&password={password}&name={name}")]
		Task<RegistrationResponse> ConfirmCode(int taxiServiceId, string phone, string token, string password, string name);

		[Get("/api/online_order/taxi_service/{taxiServiceId}/calvevia/proxy/client/login.cgi")]
		Task<RegistrationResponse> Authorize([Header("Authorization")] string authorization, int taxiServiceId);

		[Get("/api/online_order/taxi_service/{taxiServiceId}/calvevia/proxy/client/order_history.cgi?only_open={onlyOpen}")]
		Task<HistoryItemsResponse> GetHistory([Header("Authorization")] string authorization, int taxiServiceId, int onlyOpen);

		[Get("/api/online_order/taxi_service/{taxiServiceId}/calvevia/proxy/client/unregister.cgi")]
		Task<RegistrationResponse> Unregister([Header("Authorization")] string authorization, int taxiServiceId);

		[Get("/api/online_order/taxi_service/{taxiServiceId}/calvevia/proxy/client/popular_addresses.cgi")]
		Task<PointsResponse> GetPopularPoints([Header("Authorization")] string authorization, int taxiServiceId);

		/// <summary>
		/// CreateOrCalculate and StatusOrCancel both POST to the same order.cgi path, so the
		/// serialized request body decides which operation the server performs.
		/// </summary>
		[Post("/api/online_order/taxi_service/{taxiServiceId}/calvevia/proxy/order.cgi")]
		Task<CreateOrCalculateResponse> CreateOrCalculate([Header("Authorization")] string authorization, [Body] CreateOrCalculateRequest request, int taxiServiceId);

		[Post("/api/online_order/taxi_service/{taxiServiceId}/calvevia/proxy/order.cgi")]
		Task<StatusOrCancelResponse> StatusOrCancel([Header("Authorization")] string authorization, [Body] StatusOrCancelRequest request, int taxiServiceId);

		[Post("/api/online_order/taxi_service/{taxiServiceId}/calvevia/proxy/orders/rate.cgi")]
		Task<BaseResponse> SendRating([Header("Authorization")] string authorization, [Body] RatingRequest request, int taxiServiceId);

		[Get("/api/online_order/taxi_service/{taxiServiceId}/calvevia/proxy/settings/all.cgi")]
		Task<SettingsResponse> GetSettings([Header("Authorization")] string authorization, int taxiServiceId);

		/// <summary>
		/// bbox is passed through as a ready-made string, so the caller must supply it already
		/// formatted.
		/// </summary>
		[Get("/api/online_order/taxi_service/{taxiServiceId}/calvevia/proxy/drivers/positions.cgi?bbox={bbox}")]
		Task<DriverLocationsResponse> GetDriversLocations(int taxiServiceId, string bbox);

		/// <summary>
		/// Unlike the other calls, this one sits outside the proxy path and sends the service id as
		/// a query value.
		/// </summary>
		[Get("/widget/online_order/taxi_service_settings.php?id={taxiServiceId}")]
		Task<ServerSettingsResponse> GetServerSettings(int taxiServiceId);

		[Get("/api/online_order/taxi_service/{taxiServiceId}/calvevia/proxy/{language}/geo/search.cgi?text={text}")]
		Task<PointsResponse> GetLocalResultsExact(int taxiServiceId, string language, string text);

		/// <summary>
		/// The search radius is fixed at 200, and Refit uses the cancellation token to abort the
		/// request instead of sending it.
		/// </summary>
		[Get("/api/online_order/taxi_service/{taxiServiceId}/calvevia/proxy/{language}/geo/search/reverse.cgi?longitude={longitude}&latitude={latitude}&radius=200")]
		Task<PointsResponse> GetLocalResultsClosest(int taxiServiceId, string language, double longitude, double latitude, CancellationToken cancellationToken = default);
	}
}
