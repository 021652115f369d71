/*
 * Page stages in numeric order: initial, route and price, car found.
 */
namespace ZensaBex.Models
{
	public enum PageStatus
	{
		Initial = 0,
		RouteAndPrice= 1,
		CarFound = 2
	}
}
