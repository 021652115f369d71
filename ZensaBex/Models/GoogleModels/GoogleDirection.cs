using System.Collections.Generic;

namespace ZensaBex.Models.GoogleModels
{
    /// <summary>
    /// Directions: each route has its encoded overview polyline and one leg per stop-to-stop
    /// stretch, with the distance in metres in Distance.Value.
    /// </summary>
    public class GoogleDirection
    {
        public List<GoogleRoute> Routes { get; set; }
    }

    public class GoogleRoute
    {
        public GooglePolyline OverviewPolyline { get; set; }
        public List<GoogleLeg> Legs { get; set; }
    }

    public class GooglePolyline
    {
        public string Points { get; set; }
    }

    public class GoogleLeg
    {
        public GoogleDistance Distance { get; set; }
    }

    public class GoogleDistance
    {
        public int Value { get; set; }
    }
}
