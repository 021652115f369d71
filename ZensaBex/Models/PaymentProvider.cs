/*
 * Selectable payment providers; AssetPayments is the zero default value.
 */
namespace ZensaBex.Models
{
	public enum PaymentProvider
	{
		AssetPayments = 0,
		LiqPay = 1
	}
}
