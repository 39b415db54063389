/*
 * Static wrappers over Unity's Screen, Application and SystemInfo that return screen size,
 * platform and device identifier, read at the moment each method is called.
 */
using UnityEngine;

namespace TaldeVex.Core.Tools
{
	public class DeviceInfo
	{
		public DeviceInfo ()
		{
		}
		
		public static int GetScreenWidth()
		{
			return Screen.width;
		}
		
		public static int GetScreenHeight()
		{
			return Screen.height;
		}
		
		public static string GetClientType()
		{
			// Returns the RuntimePlatform enum name as text.
			return Application.platform.ToString ();
		}

		public static RuntimePlatform GetClientPlatform()
		{
			return Application.platform;
		}
		
		public static string UniqueDeviceId()
		{
			return SystemInfo.deviceUniqueIdentifier;
		}
	}
}
