/*
 * Orientation codes with explicit values; LandscapeLeft is 4 and LandscapeRight is 3, so values
 * don't follow declaration order.
 */
namespace TaldeVex.Core.Native.Utils
{
	public enum UIInterfaceOrientation 
	{
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 4,
		LandscapeRight = 3
	}	
}
