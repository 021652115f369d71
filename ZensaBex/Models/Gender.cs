/*
 * Gender choices, with Other as the zero default for unset values.
 */
namespace ZensaBex.Models
{
	public enum Gender
	{
		Other = 0,
		Male = 1,
		Female = 2
	}
}
