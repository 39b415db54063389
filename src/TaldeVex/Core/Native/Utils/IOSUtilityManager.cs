/*
 * Maps the UtilityManager operations onto EtceteraBinding calls for iOS, passing on only the
 * arguments the binding accepts.
 */
using TaldeVex.Core.Native.Utils;
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Model;

namespace TaldeVex.Core.Native.Utils
{
	/// <summary>
	/// Platform specific implementation of UtilityManager using native utility services on iOS
	/// </summary>
	public class IOSUtilityManager : UtilityManager
	{
		#region implemented abstract members of UtilityManager

		/// <summary>
		/// Only the path, the controls flag and the orientation flags reach the binding, so
		/// bgColor, scalingMode and closeOnTouch have no effect.
		/// </summary>
		public override void PlayMovie (string pathOrUrl, uint bgColor, bool showControls, ScalingMode scalingMode, bool closeOnTouch, bool supportLandscape, bool supportPortrait)
		{
			EtceteraBinding.playMovie (pathOrUrl, showControls, supportLandscape, supportPortrait);
		}

		public override void ShowWebView (string url, bool showControls)
		{
			EtceteraBinding.showWebPage (url, showControls);
		}

		public override void ShowEmailComposer (string toAddress, string subject, string text, bool isHTML)
		{
			// When email is not available the call does nothing and reports no error.
			if (EtceteraBinding.isEmailAvailable ()) {
				EtceteraBinding.showMailComposer (toAddress, subject, text, isHTML);
			}
		}

		public override int ScheduleNotification (long secondsFromNow, string title, string desc, string actionText)
		{
			// The title is not passed on. Returning -1 makes every id handed out here the value
			// that CancelNotification treats as cancel-all.
			EtceteraBinding.scheduleLocalNotification ((int)secondsFromNow, desc, actionText);
			return -1;
		}

		public override void CancelNotification (int notificationId)
		{
			if (notificationId == -1)
				EtceteraBinding.cancelAllLocalNotifications ();
		}

		#endregion
	}
}
