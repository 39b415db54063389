/*
 * Three device size tiers, from High at zero down to Low at two.
 */
namespace TaldeVex.Core.Tools
{
	public enum DeviceSize
	{
		High,
		Medium,
		Low
	}
}
