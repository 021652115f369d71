/*
 * A car type the taxi service offers, with its name.
 */
namespace ZensaBex.Models.CalveViaModels
{
    public class CarType
    {
        public int Id { get; set; }
        public string CarName { get; set; }
    }
}
