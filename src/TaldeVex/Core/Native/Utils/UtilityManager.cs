
using UnityEngine;

namespace TaldeVex.Core.Native.Utils
{
    #region

    #endregion

    /// <summary>
    /// 原生单件功能，如播放视频，发送邮件，发送消息，打开浏览器等。
    /// </summary>
    public abstract class UtilityManager
    {
        private static UtilityManager instance;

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

        #region Public Methods and Operators
        //////////////////////////////////////////////////////////////////////////
        // ios/android 跨平台：播放视频

        /// <summary>
        /// 播放视频
        /// </summary>
        /// <param name="pathOrUrl">视频的绝对路径或URL。如果是绝对路径，则以 file:///开头</param>
        /// <param name="bgColor">视频播放时背景的颜色</param>
        /// <param name="showControls">是否显示控制条</param>
        /// <param name="scalingMode">视频缩放模式</param>
        /// <param name="closeOnTouch">用户触摸屏幕后，是否自动退出播放</param>
        /// <param name="supportLandscape">是否支持横屏播放</param>
        /// <param name="supportPortrait">是否支持竖屏播放</param>
        public abstract void PlayMovie(
            string pathOrUrl,
            uint bgColor,
            bool showControls,
            ScalingMode scalingMode,
            bool closeOnTouch,
            bool supportLandscape,
            bool supportPortrait);

        /// <summary>
        /// 播放视频
        /// </summary>
        /// <param name="pathOrUrl">视频的绝对路径或URL。如果是绝对路径，则以 file:///开头</param>
        /// <param name="showControls">是否显示控制条</param>
        /// <param name="scalingMode">视频缩放模式</param>
        /// <param name="closeOnTouch">用户触摸屏幕后，是否自动退出播放</param>
        /// <param name="supportLandscape">是否支持横屏播放</param>
        /// <param name="supportPortrait">是否支持竖屏播放</param>
        public void PlayMovie(
            string pathOrUrl,
            bool showControls,
            ScalingMode scalingMode,
            bool closeOnTouch,
            bool supportLandscape,
            bool supportPortrait)
        {
            // This overload always passes 0x000000 for bgColor and forwards every other argument
            // unchanged.
            PlayMovie(pathOrUrl, 0x000000, showControls, scalingMode, closeOnTouch, supportLandscape, supportPortrait);
        }

        /// <summary>
        /// 播放视频
        /// </summary>
        /// <param name="pathOrUrl">视频的绝对路径或URL。如果是绝对路径，则以 file:///开头</param>
        public void PlayMovie(string pathOrUrl)
        {
            // These are the defaults for the shortest overload: controls shown, AspectFit scaling,
            // closing on touch, and both orientations allowed. Changing them changes every caller
            // that passes only a path or URL.
            PlayMovie(pathOrUrl, 0x000000, true, ScalingMode.AspectFit, true, true, true);
        }

        //////////////////////////////////////////////////////////////////////////
        // ios/android 跨平台：显示网页

        /// <summary>
        /// 显示网页
        /// </summary>
        /// <param name="url"> 网页地址 </param>
        /// <param name="showControls"> 是否显示控制条 </param>
        public abstract void ShowWebView(string url, bool showControls);

        /// <summary>
        /// 显示网页
        /// </summary>
        /// <param name="url">网页地址</param>
        public void ShowWebView(string url)
        {
            // When no value is given, controls are shown.
            ShowWebView(url, true);
        }

        //////////////////////////////////////////////////////////////////////////
        // ios/android 跨平台：发邮件

        /// <summary>
        /// 显示发送邮件面板
        /// </summary>
        /// <param name="toAddress">邮件接收地址列表，每个地址以";"隔开。</param>
        /// <param name="subject">邮件主题</param>
        /// <param name="text">邮件内容</param>
        /// <param name="isHTML">邮件内容是否是Html格式的</param>
        public abstract void ShowEmailComposer(string toAddress, string subject, string text, bool isHTML);

        /// <summary>
        /// 显示发送邮件面板
        /// </summary>
        /// <param name="toAddress">邮件接收地址列表，每个地址以";"隔开。</param>
        /// <param name="text">邮件内容</param>
        /// <param name="isHTML">邮件内容是否是Html格式的</param>
        public void ShowEmailComposer(string toAddress, string text, bool isHTML)
        {
            // The subject is always empty here. Callers that need a subject must use the
            // four-argument overload.
            ShowEmailComposer(toAddress, string.Empty, text, isHTML);
        }

        //////////////////////////////////////////////////////////////////////////
        // ios/android 跨平台：通知推送

        /// <summary>
        /// 预约发送消息通知
        /// </summary>
        /// <param name="secondsFromNow">距离现在多少秒数出现通知</param>
        /// <param name="title">通知标题</param>
        /// <param name="desc">通知信息细节</param>
        /// <param name="actionText">当点击通知后，显示的动作按钮的标题</param>
        /// <returns>通知标识id。iOS平台没有通知标识id的概念，始终返回-1。</returns>
        public abstract int ScheduleNotification(long secondsFromNow, string title, string desc, string actionText);

        /// <summary>
        /// 删除消息通知
        /// </summary>
        /// <param name="notificationId">要删除的通知标识id</param>
        public abstract void CancelNotification(int notificationId);

        #endregion
    }
}
