/*
 * Wraps the taxi backend and map web services, reached through Refit interfaces, and the
 * push-registration and card-payment endpoints, reached through one shared HttpClient, behind
 * task-returning methods. Each public request method except StartFirebaseMessagingService runs its
 * request through Call. Call turns a failure into the fallback value the method passes in, and
 * repeats the request through the static retry pipeline when the method sets its retry flag. Both
 * Refit clients and the direct HttpClient calls share one set of snake_case JSON options. Server
 * base addresses are read from Settings once, in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Plugin.FirebasePushNotification;
using Polly;
using Polly.Retry;
using Refit;
using ZensaBex.Interfaces;
using ZensaBex.Models.CalveViaModels;
using ZensaBex.Models.GoogleModels;

namespace ZensaBex.Services
{
    /// <summary>
    /// Every remote call of the app. A call that fails (no connection, an error status, an
    /// unreadable answer) gives an empty answer whose Success is false, which is what the callers
    /// test; a caller's true flag marks a call that is safe to repeat, and it is tried again. A call
    /// that the caller's token cancels throws TaskCanceledException instead.
    /// </summary>
    public class ApiService
    {
        /// <summary>
        /// Lower snake_case naming: a member such as TransactionId is read and written as
        /// transaction_id; JsonPropertyName on a model overrides it.
        /// </summary>
        static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower };

        /// <summary>
        /// Shared by every instance; MaxRetryAttempts 2 gives at most three attempts, with a
        /// 1-second wait before each repeat.
        /// </summary>
        static readonly ResiliencePipeline RetryPipeline = new ResiliencePipelineBuilder()
            .AddRetry(new RetryStrategyOptions { MaxRetryAttempts = 2, Delay = TimeSpan.FromSeconds(1) })
            .Build();

        /// <summary>
        /// Used only for the payment and push endpoints, whose full URLs come from settings rather
        /// than from a Refit base address.
        /// </summary>
        readonly HttpClient httpClient = new HttpClient();
        readonly ICalveViaApi calveViaApi;
        readonly IGoogleApi googleApi;

        public ApiService()
        {
            // The same options as the direct calls, so Refit bodies and answers follow the same
            // snake_case mapping.
            var refitSettings = new RefitSettings(new SystemTextJsonContentSerializer(JsonOptions));
            // Base addresses are read here once; a later change to Settings does not reach these
            // clients.
            calveViaApi = RestService.For<ICalveViaApi>(Settings.TaxiServerUrl, refitSettings);
            googleApi = RestService.For<IGoogleApi>(Settings.MapsServerUrl, refitSettings);
        }

        /// <summary>
        /// Each caller builds failed fresh, so no fallback object is shared between calls; it is
        /// null for the place and AssetPayments calls, whose callers get null instead of an answer
        /// with Success false.
        /// </summary>
        static async Task<T> Call<T>(Func<Task<T>> call, T failed, bool retry = false, CancellationToken token = default)
        {
            // If the token is already cancelled when the failure is caught, the when filter lets
            // the exception, of any kind, reach the caller instead of returning failed.
            try
            {
                // With retry, failed is returned only after the last of the three attempts throws.
                return retry ? await RetryPipeline.ExecuteAsync(async _ => await call()) : await call();
            }
            catch (Exception ex) when (!token.IsCancellationRequested)
            {
                Console.WriteLine("Request failed: " + ex.Message);
                return failed;
            }
        }

        #region Taxi backend

        public Task<RegistrationResponse> GetCode(int taxiServiceId, string phone, string captchaToken = null) =>
            Call(() => calveViaApi.GetCode(taxiServiceId, phone, captchaToken), new RegistrationResponse());

        public Task<RegistrationResponse> ConfirmCode(int taxiServiceId, string phone, string code, string password, string name) =>
            Call(() => calveViaApi.ConfirmCode(taxiServiceId, phone, code, password, name), new RegistrationResponse());

        public Task<RegistrationResponse> Authorize(string authorization, int taxiServiceId) =>
            Call(() => calveViaApi.Authorize(authorization, taxiServiceId), new RegistrationResponse());

        /// <summary>
        /// onlyOpen 1 lists the open orders only; retry is false for the background timer, which
        /// asks again anyway.
        /// </summary>
        public Task<HistoryItemsResponse> GetHistory(string authorization, int taxiServiceId, int onlyOpen = 0, bool retry = false) =>
            Call(() => calveViaApi.GetHistory(authorization, taxiServiceId, onlyOpen), new HistoryItemsResponse(), retry);

        public Task<RegistrationResponse> Unregister(string authorization, int taxiServiceId) =>
            Call(() => calveViaApi.Unregister(authorization, taxiServiceId), new RegistrationResponse());

        public Task<PointsResponse> GetPopularPoints(string authorization, int taxiServiceId) =>
            Call(() => calveViaApi.GetPopularPoints(authorization, taxiServiceId), new PointsResponse());

        /// <summary>
        /// A calculation may be repeated; a CREATE is sent once, so it never places two orders.
        /// </summary>
        public Task<CreateOrCalculateResponse> CreateOrCalculate(string authorization, CreateOrCalculateRequest request, int taxiServiceId, bool shouldCalculate = false) =>
            Call(() => calveViaApi.CreateOrCalculate(authorization, request, taxiServiceId), new CreateOrCalculateResponse(), shouldCalculate);

        /// <summary>
        /// retry is true for a cancel the rider asked for; status polls ask again anyway.
        /// </summary>
        public Task<StatusOrCancelResponse> StatusOrCancel(string authorization, StatusOrCancelRequest request, int taxiServiceId, bool retry = false) =>
            Call(() => calveViaApi.StatusOrCancel(authorization, request, taxiServiceId), new StatusOrCancelResponse(), retry);

        /// <summary>
        /// Carries a rating or a cancel reason alike, and is sent once.
        /// </summary>
        public Task<BaseResponse> SendRating(string authorization, RatingRequest request, int taxiServiceId) =>
            Call(() => calveViaApi.SendRating(authorization, request, taxiServiceId), new BaseResponse());

        public Task<SettingsResponse> GetSettings(string authorization, int taxiServiceId) =>
            Call(() => calveViaApi.GetSettings(authorization, taxiServiceId), new SettingsResponse());

        /// <summary>
        /// bbox is passed through exactly as the caller formats it.
        /// </summary>
        public Task<DriverLocationsResponse> GetDriversLocations(int taxiServiceId, string bbox) =>
            Call(() => calveViaApi.GetDriversLocations(taxiServiceId, bbox), new DriverLocationsResponse());

        /// <summary>
        /// This answer has no Success member, so a failure shows as one whose Url, GeoVisicomApiKey
        /// and FirebaseUrl are all null.
        /// </summary>
        public Task<ServerSettingsResponse> GetServerSettings(int taxiServiceId) =>
            Call(() => calveViaApi.GetServerSettings(taxiServiceId), new ServerSettingsResponse());

        public Task<PointsResponse> GetLocalResultsExact(int taxiServiceId, string language, string text) =>
            Call(() => calveViaApi.GetLocalResultsExact(taxiServiceId, language, text), new PointsResponse());

        /// <summary>
        /// The token goes both to the request, to stop it, and to Call, so stopping throws instead
        /// of giving an empty PointsResponse.
        /// </summary>
        public Task<PointsResponse> GetLocalResultsClosest(int taxiServiceId, string language, double longitude, double latitude, CancellationToken token = default) =>
            Call(() => calveViaApi.GetLocalResultsClosest(taxiServiceId, language, longitude, latitude, token), new PointsResponse(), token: token);

        #endregion

        #region Map web services

        /// <summary>
        /// points is the whole route; the stops between its first and last go as waypoints.
        /// </summary>
        public Task<GoogleDirection> GetGoogleDirections(double originLatitude, double originLongitude, double destinationLatitude, double destinationLongitude, List<Point> points)
        {
            // For stops A, B, C, D this takes B and C and joins them as "latB,lngB|latC,lngC";
            // with two points or fewer there is no middle stop and waypoints stays null.
            var waypoints = points.Count > 2 ? string.Join("|", points.Skip(1).Take(points.Count - 2).Select(p => LatLng(p.Latitude, p.Longitude))) : null;
            // The fallback has an empty Routes list, so a failure reads as no route rather than a
            // null list.
            return Call(() => googleApi.GetGoogleDirections(originLatitude, originLongitude, destinationLatitude, destinationLongitude, Settings.GoogleMapsApiKeyWeb, waypoints),
                new GoogleDirection { Routes = new List<GoogleRoute>() });
        }

        /// <summary>
        /// The token also reaches Call, so cancelling throws rather than returning an empty
        /// GoogleResult.
        /// </summary>
        public Task<GoogleResult> GetGoogleResultsClosest(double latitude, double longitude, string language, CancellationToken token = default) =>
            Call(() => googleApi.GetGoogleResultsClosest(LatLng(latitude, longitude), language, Settings.GoogleMapsApiKeyWeb, token), new GoogleResult(), token: token);

        public Task<GoogleResult> GetGoogleResultsClosestByAddress(string address, string language) =>
            Call(() => googleApi.GetGoogleResultsClosestByAddress(address, language, Settings.GoogleMapsApiKeyWeb), new GoogleResult());

        public Task<GoogleResult> GetGoogleResultsExact(string text, string language, string location, string sessionToken) =>
            Call(() => googleApi.GetGoogleResultsExact(text, language, location, sessionToken, Settings.GoogleMapsApiKeyWeb), new GoogleResult());

        /// <summary>
        /// Fails to null, not to an empty result.
        /// </summary>
        public Task<GooglePlaceResult> GetPlaceDetails(string placeId, string language, string sessionToken) =>
            Call(() => googleApi.GetPlaceDetails(placeId, language, sessionToken, Settings.GoogleMapsApiKeyWeb), null);

        /// <summary>
        /// Invariant culture keeps "." as the decimal mark, e.g. 1.5,2.25, so the comma stays the
        /// only separator even where the app's culture writes decimals with a comma.
        /// </summary>
        static string LatLng(double latitude, double longitude) =>
            latitude.ToString(CultureInfo.InvariantCulture) + "," + longitude.ToString(CultureInfo.InvariantCulture);

        #endregion

        #region Push registration and payments

        /// <summary>
        /// Registers this device's push token for the order's status notifications; a failure
        /// throws, and the caller logs it.
        /// </summary>
        public Task StartFirebaseMessagingService(string serverUrl, int orderId, string name, string phone, string language) =>
            PostJson<BaseResponse>(serverUrl + "/push/register", new
            {
                CrossFirebasePushNotification.Current.Token,
                ServerId = Settings.FirebaseServerId,
                OrderId = orderId,
                Name = name,
                Phone = phone,
                Language = language
            });

        /// <summary>
        /// Creates an AssetPayments card-check transaction at PaymentSettings.PaymentUrl; the
        /// answer carries its payment form. GetTransactionInfo reads it back, with the card once paid.
        /// </summary>
        public Task<Asset.PaymentResponse> GetAssetPaymentsResponse() =>
            Call(() => PostJson<Asset.PaymentResponse>(PaymentSettings.PaymentUrl, new { PaymentSettings.Email }), null);

        /// <summary>
        /// A GET at the URL the transaction was created at, with its id as the last path segment;
        /// fails to null.
        /// </summary>
        public Task<Asset.TransactionInfo> GetTransactionInfo(string transactionId) =>
            Call(() => httpClient.GetFromJsonAsync<Asset.TransactionInfo>(PaymentSettings.PaymentUrl + "/" + transactionId, JsonOptions), null);

        public Task<LiqPayStatusResponse> GetLiqpayStatus(string data, string signature) =>
            Call(async () =>
            {
                // data and signature are sent form-encoded as given; this method neither builds
                // nor signs them.
                var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["data"] = data, ["signature"] = signature });
                // BaseLiqPayUrl must end with a slash, since "request" is appended directly.
                var response = await httpClient.PostAsync(Settings.BaseLiqPayUrl + "request", form);
                // The status code is not checked here: a body that parses as JSON is returned, and
                // one that does not throws inside Call and gives the empty fallback.
                return await response.Content.ReadFromJsonAsync<LiqPayStatusResponse>(JsonOptions);
            }, new LiqPayStatusResponse());

        /// <summary>
        /// Not guarded itself: StartFirebaseMessagingService lets its exceptions reach the caller,
        /// while GetAssetPaymentsResponse wraps it in Call.
        /// </summary>
        async Task<T> PostJson<T>(string url, object body)
        {
            // Anonymous bodies are named by the same policy, so the push body goes out as token,
            // server_id, order_id, name, phone and language.
            var response = await httpClient.PostAsJsonAsync(url, body, JsonOptions);
            // A non-success status throws here, before the body is read.
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadFromJsonAsync<T>(JsonOptions);
        }

        #endregion
    }
}
