namespace ZensaBex.Models.CalveViaModels
{
    public class DriverLocationsResponse : BaseResponse
    {
        public DriverLocation[] Locations { get; set; }
    }

    /// <summary>
    /// Status "free" is a free car; null, "closed_office" and "closed_debt" are not shown; any
    /// other value is busy.
    /// </summary>
    public class DriverLocation
    {
        public string Status { get; set; }
        public double Bearing { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public CarType[] CarTypes { get; set; }
    }
}
