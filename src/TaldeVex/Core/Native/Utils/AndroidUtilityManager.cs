/*
 * Android implementation of UtilityManager that forwards each call to the EtceteraAndroid static
 * API and drops any parameter that API does not take.
 */
#region


#endregion

namespace TaldeVex.Core.Native.Utils
{
    public class AndroidUtilityManager : UtilityManager
    {
        #region Constructors

        #endregion

        #region Public Methods and Operators

        public override void PlayMovie(string pathOrUrl, uint bgColor, bool showControls, ScalingMode scalingMode, bool closeOnTouch, bool supportLandscape, bool supportPortrait)
        {
            // supportLandscape and supportPortrait are not passed on, so orientation is left to
            // EtceteraAndroid.
            EtceteraAndroid.playMovie(pathOrUrl, bgColor, showControls, scalingMode, closeOnTouch);
        }

        public override void ShowWebView(string url, bool showControls)
        {
            // showControls is ignored here; only the url is forwarded.
            EtceteraAndroid.showWebView(url);
        }

        public override void ShowEmailComposer(string toAddress, string subject, string text, bool isHTML)
        {
            EtceteraAndroid.showEmailComposer(toAddress, subject, text, isHTML, string.Empty);
        }

        public override int ScheduleNotification(long secondsFromNow, string title, string desc, string actionText)
        {
            // actionText is not forwarded; the id from EtceteraAndroid is returned unchanged and
            // is the value to pass to CancelNotification later.
            return EtceteraAndroid.scheduleNotification(secondsFromNow, title, desc, string.Empty, string.Empty);
        }

        public override void CancelNotification(int notificationId)
        {
            EtceteraAndroid.cancelNotification(notificationId);
        }

        #endregion
    }
}
