/*
 * Bit flags that combine with OR, so Badge|Alert gives 1 + 4 = 5.
 */
namespace TaldeVex.Core.Native.Utils
{		
	public enum P31RemoteNotificationType : int 
	{ 
         None     = 0,
         Badge    = 1 << 0,
		 Sound    = 1 << 1, 
		 Alert    = 1 << 2,
	}
}
