/*
 * Actions offered for a history entry; CanRepeat is the zero default.
 */
namespace ZensaBex.Models
{
	public enum HistoryItemStatus
	{
		CanRepeat = 0,
		CanCancel = 1,
		CanGoToOrder = 2
	}
}
