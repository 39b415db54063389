/*
 * Forwards movie playback, web views, email composing, local notification scheduling, and
 * connectivity and resource checks to the UtilityController fetched in Initialize, which must be
 * called before any of these. Arguments and results pass through unchanged; only Initialize and
 * PlayMovie add a debug log line.
 */
using UnityEngine;
using System;
using TaldeVex.Core.Native.Utils;
using TaldeVex.Core.Controller;
using TaldeVex.Core.Tools;

namespace TaldeVex.Backend.Com
{
    public class UtilityCOM : BaseCOM
	{
        private UtilityController utilityController;

        public UtilityCOM ()
		{
		}

        public override void Initialize()
        {
            CoreLogger.LogDebug(this, "Initializing Utility COM");
            utilityController = ControllerRepository.GetUtilityControllerInstance();
        }

        public void PlayMovie(String pathOrUrl, uint bgColor, bool showControls, ScalingMode scalingMode, bool closeOnTouch, bool supportLandscape, bool supportPortrait)
        {
            // Logs the path or URL before the controller call.
            CoreLogger.LogDebug(this, "Playing Movie: " + pathOrUrl);
            utilityController.PlayMovie(pathOrUrl, bgColor, showControls, scalingMode, closeOnTouch, supportLandscape, supportPortrait);
        }

        public void ShowWebView(String url, bool showControls)
        {
            utilityController.ShowWebView(url, showControls);
        }

        public void ShowEmailComposer(String toAddress, String subject, String text, bool isHTML)
        {
            utilityController.ShowEmailComposer(toAddress, subject, text, isHTML);
        }

        /// <summary>
        /// The delay is given in seconds from the time of the call and is passed to the controller
        /// as is.
        /// </summary>
        public void ScheduleNotification(long secondsFromNow, String title, String desc, String actionText)
        {
            utilityController.ScheduleNotification(secondsFromNow, title, desc, actionText);
        }

        public Boolean IsInternetConnected()
        {
            return utilityController.IsInternetConnected();
        }

        /// <summary>
        /// Returns the controller's ResourceAvailability for the given path or URL without further
        /// checks.
        /// </summary>
        public ResourceAvailability GetResourceAvailability(String pathOrUrl)
        {
            return utilityController.GetResourceAvailability(pathOrUrl);
        }
    }
}
