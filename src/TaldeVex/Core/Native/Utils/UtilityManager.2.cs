using TaldeVex.Core.Native.Utils;

namespace TaldeVex.Core.Native.Utils
{
	///<summary>
	///UtilityManager provides a platform-independent API to various utilities
	///</summary>
	public abstract class UtilityManager
	{
		private static UtilityManager instance;
		
		public abstract void PlayMovie (string pathOrUrl, uint bgColor, bool showControls, ScalingMode scalingMode, bool closeOnTouch, bool supportLandscape, bool supportPortrait);
		
		public abstract void ShowWebView (string url, bool showControls);
		
		public abstract void ShowEmailComposer (string toAddress, string subject, string text, bool isHTML);
		
		public abstract int ScheduleNotification (long secondsFromNow, string title, string desc, string actionText);
		
		public abstract void CancelNotification (int notificationId);


		protected UtilityManager ()
		{
		}
		
		private static readonly object padlock = new object ();
		
		
		/// <summary>
		/// Lazily creates the single instance using double-checked locking. After the first call,
		/// the same object is returned without taking the lock.
		/// </summary>
		public static UtilityManager GetInstance ()  
		{
			if (instance == null) {
				lock (padlock) {
					if (instance == null) {
						instance = _getInstance ();
					}
				}
			}
			return instance;
		}
	
		/// <summary>
		/// Always builds the iOS implementation, whatever the platform.
		/// </summary>
		static UtilityManager _getInstance ()
		{
			UtilityManager retVal = null;
			retVal = new IOSUtilityManager ();

			return retVal;
		}
	}
}
