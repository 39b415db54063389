using System;
using System.Net.Sockets;
using System.IO;

using UnityEngine;

using TaldeVex.Core.Native;
using TaldeVex.Core.Tools;
using TaldeVex.Core.Network;
using TaldeVex.Core.Native.Utils;

namespace TaldeVex.Core.Controller
{
	/// <summary>
	/// Utility controller gives access to resources, movies, web views, e-mail and notifications.
	/// It relies on Native component for the native functions.
	/// It relies on Storage controller for locally stored resources.
	/// </summary>
	public class UtilityController : BaseController
	{
		
		private UtilityManager utilityManager = null;
		private StorageController storageController = null;
		
		public UtilityController()
		{
		}
		
		public override void Initialize()
		{
			CoreLogger.LogInfo(this, "Utility Controller Initialized");
            // Initialize must run before any other method here, since both fields stay null until
            // then.
            utilityManager = UtilityManager.GetInstance();
			storageController = ControllerRepository.GetStorageControllerInstance();
		}
        /// <summary> 
        /// This function returns whether resource is present locally, or on internet or neither.
        /// </summary>
        /// <returns>ResourceAvailability: whether resource is available on device or or internet or neither exists.
        /// It can be resource not found, UnsuportedResource Format, No internet access or available</returns>
        /// <param name="pathOrUrl">Resource can either be a file in the storage, starting with a /, or it can also be a url starting with http.</param>
        public ResourceAvailability GetResourceAvailability(string pathOrUrl)
        {
            // The "/" check comes first, so a local path never reaches the http branch. Null
            // throws here. An empty string matches neither prefix and is reported as unsupported.
            if (pathOrUrl.StartsWith("/"))
            {
                //Try searching for the resourse.
                if (storageController.FileExists(pathOrUrl))
                {
                    return ResourceAvailability.AVIALABLE;
                }
                return ResourceAvailability.RESOURCE_NOT_FOUND;
            }
            // The "http" prefix also matches "https".
            if (pathOrUrl.StartsWith("http"))
            {
                // This only checks that some network is up, not that this URL answers.
                if (IsInternetConnected())
                {
                    return ResourceAvailability.AVIALABLE;
                }
                return ResourceAvailability.NO_INTERNET_ACCESS;
            }
            return ResourceAvailability.UNSUPPORTED_RESOURCE_TYPE;
        }

		/// <summary>
		/// PlayMovie - This function plays a video whether its a url given, or resource is present on device.
		/// </summary>
		/// <returns>void</returns>
		/// <param name="pathOrUrl">Path or URL of the video.</param>
		/// <param name="bgColor">Background color of video background is configured in.</param>
		/// <param name="showControls">If set to <c>true</c> controls are shown.</param>
		/// <param name="scalingMode">video scalling mode while playing.</param>
		/// <param name="closeOnTouch">If set to <c>true</c> the video closes on tap.</param>
		/// <param name="supportLandscape">Boolean value to denote whether to support landscape while playing the video.</param>
		/// <param name="supportPortrait">Boolean value to denote whether to support portrait while playing the video.</param>
		public void PlayMovie(string pathOrUrl, uint bgColor, bool showControls, ScalingMode scalingMode,
		                      bool closeOnTouch, bool supportLandscape, bool supportPortrait)
		{
            if (string.IsNullOrEmpty(pathOrUrl))
            {
                return;
            }

            // Local paths play with fixed settings, so bgColor, showControls, scalingMode,
            // closeOnTouch and the orientation flags only apply to URLs.
            if (pathOrUrl.StartsWith("/"))
            {
                PlayCachedMovie(pathOrUrl);
            }
            else
            {
                utilityManager.PlayMovie(pathOrUrl, bgColor, showControls, scalingMode, closeOnTouch, supportLandscape, supportPortrait);
            }
		}
        private void PlayCachedMovie(string pathOrUrl)
        {
            iPhoneUtils.PlayMovieURL("file://" + pathOrUrl, Color.black, iPhoneMovieControlMode.Full, iPhoneMovieScalingMode.AspectFit);
            // Screen orientation is set to auto-rotation after every local movie call.
            Screen.orientation = ScreenOrientation.AutoRotation;
        }

        public void ShowWebView(string url, bool showControls)
        {
            // A null or empty URL is ignored without a log entry.
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            utilityManager.ShowWebView(url, showControls);
        }

        public void ShowEmailComposer(string toAddress, string subject, string text, bool isHTML)
        {
            utilityManager.ShowEmailComposer(toAddress, subject, text, isHTML);
        }

        public void ScheduleNotification(long secondsFromNow, string title, string desc, string actionText)
        {
            utilityManager.ScheduleNotification(secondsFromNow, title, desc, actionText);
        }

        public bool IsInternetConnected()
        {
            // Any state other than None counts as connected.
            if (NetworkUtils.NetworkState() != NetworkAvailability.None)
            {
                return true;
            }
            return false;
        }
	}
}
