/*
 * Plain data holder for one city: an integer service id, a name and four Point locations, none set
 * or checked here.
 */
using ZensaBex.Models.CalveViaModels;

namespace ZensaBex.Models
{
    public class City
    {
        public int TaxiServiceId { get; set; }
        public string Name { get; set; }
        public Point Center { get; set; }
        public Point RailwayStation { get; set; }
        public Point Airport { get; set; }
        public Point BusStation { get; set; }
    }
}
