/*
 * Contract for starting to listen for incoming SMS messages.
 */
namespace ZensaBex.Services
{
	public interface ISmsRetrieverService
	{
		void StartListening();
	}
}
