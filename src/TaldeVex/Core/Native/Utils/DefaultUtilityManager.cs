/*
 * Fallback UtilityManager for platforms with no native support. Every override only logs a warning
 * through CoreLogger under the Untagged tag and performs no native action, so callers keep running
 * instead of failing.
 */
#region

using CoreLogger = global::TaldeVex.Core.Tools.CoreLogger;

#endregion

namespace TaldeVex.Core.Native.Utils
{
    /// <summary>
    /// 原生单件功能，如播放视频，发送邮件，发送消息，打开浏览器等。
    /// </summary>
    public class DefaultUtilityManager : UtilityManager
    {
        #region Constructors
        #endregion

        #region Public Methods and Operators

        public override void PlayMovie(
            string pathOrUrl,
            uint bgColor,
            bool showControls,
            ScalingMode scalingMode,
            bool closeOnTouch,
            bool supportLandscape,
            bool supportPortrait)
        {
            CoreLogger.LogWarning("This device doesn't support PlayMovie", CoreLogger.LogTag.Untagged);
        }

        public override void ShowWebView(string url, bool showControls)
        {
            // The url is appended so the log shows which page would have opened; a null url
            // concatenates as empty text.
            CoreLogger.LogWarning("This device doesn't support ShowWebView. Url = " + url, CoreLogger.LogTag.Untagged);
        }

        public override void ShowEmailComposer(string toAddress, string subject, string text, bool isHTML)
        {
            CoreLogger.LogWarning("This device doesn't support showEmailComposer", CoreLogger.LogTag.Untagged);
        }

        public override int ScheduleNotification(long secondsFromNow, string title, string desc, string actionText)
        {
            CoreLogger.LogWarning("This device doesn't support PushNotification", CoreLogger.LogTag.Untagged);
            // -1 is returned as the no-id value, the same value the base class documents for iOS.
            return -1;
        }

        public override void CancelNotification(int notificationId)
        {
            // Logs the same warning text as ScheduleNotification.
            CoreLogger.LogWarning("This device doesn't support PushNotification", CoreLogger.LogTag.Untagged);
        }

        #endregion
    }
}
