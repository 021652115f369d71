using System.Collections.Generic;

namespace ZensaBex.Models.CalveViaModels
{
    /// <summary>
    /// Every taxi-backend answer carries these two; ErrorCode is 0 on success.
    /// </summary>
    public class BaseResponse
    {
        public bool Success { get; set; }
        public int ErrorCode { get; set; }
    }

    /// <summary>
    /// Code request, OTP, login and unregister. OtpValidityInterval is in seconds; 0 keeps the
    /// app's current value.
    /// </summary>
    public class RegistrationResponse : BaseResponse
    {
        public int OtpValidityInterval { get; set; }
    }

    /// <summary>
    /// Popular addresses and the local geo search (exact and reverse).
    /// </summary>
    public class PointsResponse : BaseResponse
    {
        public List<Point> Points { get; set; }
    }

    /// <summary>
    /// Url is where push registration goes (Settings.ServerUrl).
    /// </summary>
    public class ServerSettingsResponse
    {
        public string Url { get; set; }
        public string GeoVisicomApiKey { get; set; }
        public string FirebaseUrl { get; set; }
    }
}
