/*
 * Three server time formats, valued zero through two in declaration order.
 */
namespace TaldeVex.Core.Controller
{
	public enum ServerTimeFormat
	{
		CLIENT,
		OLD_OFFSET_BASED,
		WITH_CURRENT_OFFSET
	}
}
