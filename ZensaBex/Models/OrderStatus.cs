/*
 * Stages of an active order, from awaiting confirmation through the ride.
 */
namespace ZensaBex.Models
{
	public enum OrderStatus
	{
		WaitingConfirmation = 0,
		WaitingDriver = 1,
		Ride = 2
	}
}
