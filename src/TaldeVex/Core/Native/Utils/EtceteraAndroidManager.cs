/*
 * Declares static events for the results of native Android alerts, prompts, pickers, video
 * recording, text-to-speech, review requests, inline web views and notifications, and holds no
 * other members. Because the events are static, handlers subscribe without an instance, and each
 * handler stays referenced until it is removed with -=.
 */
using System;

using Prime31;

using UnityEngine;

namespace TaldeVex.Core.Native.Utils
{
    public class EtceteraAndroidManager : AbstractManager
    {
        #region Constructors and Destructors

        #endregion

        #region Public Events

        /// <summary>
        /// Adding the same handler twice makes it run twice each time the event is raised, so
        /// subscribe once.
        /// </summary>
        public static event Action<string> alertButtonClickedEvent;

        public static event Action alertCancelledEvent;

        public static event Action<string> promptFinishedWithTextEvent;

        public static event Action promptCancelledEvent;

        public static event Action<string, string> twoFieldPromptFinishedWithTextEvent;

        public static event Action twoFieldPromptCancelledEvent;

        public static event Action webViewCancelledEvent;

        public static event Action albumChooserCancelledEvent;

        /// <summary>
        /// Both chooser success events pass a string together with a Texture2D, so one handler
        /// signature can serve albums and photos.
        /// </summary>
        public static event Action<string, Texture2D> albumChooserSucceededEvent;

        public static event Action photoChooserCancelledEvent;

        public static event Action<string, Texture2D> photoChooserSucceededEvent;

        public static event Action<string> videoRecordingSucceededEvent;

        public static event Action videoRecordingCancelledEvent;

        public static event Action ttsInitializedEvent;

        public static event Action ttsFailedToInitializeEvent;

        public static event Action askForReviewWillOpenMarketEvent;

        public static event Action askForReviewRemindMeLaterEvent;

        public static event Action askForReviewDontAskAgainEvent;

        public static event Action<string> inlineWebViewJSCallbackEvent;

        public static event Action<string> notificationReceivedEvent;
        #endregion
    }
}
