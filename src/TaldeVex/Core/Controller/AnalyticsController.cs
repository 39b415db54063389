using System;

using TaldeVex.Core.Native.Analytics;
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Model;

using Category = TaldeVex.Core.Native.Analytics.AnalyticsManager.EventCategory;
using EventAction = TaldeVex.Core.Native.Analytics.AnalyticsManager.ActionType;
using Dimension = TaldeVex.Core.Native.Analytics.AnalyticsManager.CustomDimension;
using DimensionType = TaldeVex.Core.Native.Analytics.AnalyticsManager.CustomDimensionType;

namespace TaldeVex.Core.Controller
{
	/// <summary>
	/// Turns the app's events into AnalyticsManager calls. Every send does nothing while analytics
	/// is disabled, and a failure of the analytics plugin is only logged, so it never reaches the
	/// caller's job.
	/// </summary>
	public class AnalyticsController : BaseController
	{
		private const string CONFIG_KEY_ENABLED = "AnalyticsController.Enabled";

		/// <summary>
		/// Calls come from worker threads; the lock keeps a call's custom dimensions and its event
		/// or view together.
		/// </summary>
		private static readonly object padlock = new object();

		/// <summary>
		/// False until Initialize reads the config, so an error reported while Initialize runs
		/// sends nothing.
		/// </summary>
		private bool analyticsEnabled;

		public AnalyticsController()
		{
		}

		/// <summary>
		/// Reads the enabled flag and starts the tracker with the channel tracking code, so the
		/// server calls made before InitAnalytics are tracked too.
		/// </summary>
		public override void Initialize()
		{
			CoreLogger.LogInfo(this, "Initializing");
			analyticsEnabled = ControllerRepository.GetConfigControllerInstance().GetConfigValueBoolean(CONFIG_KEY_ENABLED);

			string trackingCode = ControllerRepository.GetCoreControllerInstance().ChannelTrackingCode;
			if (analyticsEnabled && String.IsNullOrEmpty(trackingCode))
			{
				CoreLogger.LogError(this, "Channel tracking code is empty. Analytics disabled");
				analyticsEnabled = false;
			}
			Send(manager => manager.InitTracking(trackingCode));
		}

		/// <summary>
		/// Whether the send methods pass anything on. AnalyticsCOM reads it once when it is built.
		/// </summary>
		public bool AnalyticsEnabled
		{
			get { return analyticsEnabled; }
		}

		/// <summary>
		/// Starts a session for this device and sets the player's dimensions. Called at the end of
		/// each player bootstrap. A device without an id turns analytics off.
		/// </summary>
		public void InitAnalytics()
		{
			if (!analyticsEnabled)
			{
				return;
			}
			try
			{
				// The player is read outside Send's lock: the player controller takes its own lock
				// and may call the server, which sends analytics from other threads.
				PlayerController playerController = ControllerRepository.GetPlayerControllerInstance();
				string applicationId = playerController.GetApplicationId();
				int? age = playerController.Age;
				Player.GenderChoice gender = playerController.GetPlayerGender();
				string uniqueDeviceId = ControllerRepository.GetCoreControllerInstance().UniqueDeviceId;
				Send(manager =>
				{
					if (manager.StartSession(uniqueDeviceId))
					{
						manager.InitPlayer(applicationId, age, gender);
					}
					else
					{
						analyticsEnabled = false;
					}
				});
			}
			catch (Exception e)
			{
				CoreLogger.LogError(this, "Could not read the player for analytics", e);
			}
		}

		public void SendException(string description, bool fatal)
		{
			Send(manager => manager.SendException(description, fatal));
		}

		/// <summary>
		/// A server call is about to be made. The url is the query string as DataController prepared it.
		/// </summary>
		public void SendRequestEvent(string url)
		{
			Send(manager => manager.SendEvent(Category.SERVER_REQUEST, EventAction.SERVER_REQUEST, url, 0));
		}

		/// <summary>
		/// The return code (or exception type) goes out as the action, the duration as the value.
		/// </summary>
		public void SendResponseEvent(string url, string returnCode, int durationInMillis)
		{
			Send(manager => manager.SendEvent(Category.SERVER_RESPONSE, returnCode, url, durationInMillis));
		}

		/// <summary>
		/// The label is "TYPE:cue", the form the decoders report; the campaign is null for a cue
		/// that matches no registered trigger.
		/// </summary>
		public void SendTriggerEvent(string triggerCueId, TriggerType triggerType, long? campaignId)
		{
			Send(manager => manager.SendEventWithCustomDimensions(Category.TRIGGER, EventAction.INSTANTANEOUS, triggerType + ":" + triggerCueId, 0,
				new Dimension[] { Dim(DimensionType.TRIGGER_ID, triggerCueId), Dim(DimensionType.CAMPAIGN_ID, campaignId) }));
		}

		/// <summary>
		/// Value 1 when the content went into the basket, 0 when it did not.
		/// </summary>
		public void SendUnlockEvent(long campaignId, long triggerId, long contentId, bool unlocked)
		{
			Send(manager => manager.SendEventWithCustomDimensions(Category.UNLOCK, EventAction.UNLOCK, contentId.ToString(), unlocked ? 1 : 0,
				new Dimension[] { Dim(DimensionType.CAMPAIGN_ID, campaignId), Dim(DimensionType.TRIGGER_ID, triggerId), Dim(DimensionType.CONTENT_ID, contentId) }));
		}

		public void SendDefaultPageOpenEvent(string buttonLabel)
		{
			Send(manager => manager.SendEvent(Category.BUTTON_PRESS, EventAction.PAGE_OPEN, buttonLabel, 0));
		}

		public void SendDefaultOpenPage(string breadCrumb)
		{
			Send(manager => manager.SendView(breadCrumb));
		}

		/// <summary>
		/// Label "title: message"; value 1 for an error pop-up.
		/// </summary>
		public void SendPopUpEvent(string title, string message, bool error)
		{
			Send(manager => manager.SendEvent(Category.POP_UP, EventAction.POP_UP, title + ": " + message, error ? 1 : 0));
		}

		public void SendActivationEvent(string buttonLabel, int age)
		{
			Send(manager => manager.SendEventWithCustomDimension(Category.BUTTON_PRESS, EventAction.ACTIVATION, buttonLabel, age, DimensionType.AGE, age.ToString()));
		}

		public void SendSettingsEvent(string buttonLabel, bool on)
		{
			Send(manager => manager.SendEvent(Category.BUTTON_PRESS, EventAction.SETTING, buttonLabel, on ? 1 : 0));
		}

		public void SendRegistrationEvent(string buttonLabel, string emailAddress)
		{
			Send(manager => manager.SendEventWithCustomDimension(Category.BUTTON_PRESS, EventAction.REGISTER, buttonLabel, 0, DimensionType.ADDRESS, emailAddress));
		}

		public void SendSignInEvent(string buttonLabel, string emailAddress)
		{
			Send(manager => manager.SendEventWithCustomDimension(Category.BUTTON_PRESS, EventAction.SIGN_IN, buttonLabel, 0, DimensionType.ADDRESS, emailAddress));
		}

		public void SendCompetitionEntryEvent(string buttonLabel, string basketItemId, long contentId, string emailAddress, string contentTitle,
		                                      long campaignId, string campaignTitle, long articleId, string campaignVersion)
		{
			Send(manager => manager.SendEventWithCustomDimensions(Category.BUTTON_PRESS, EventAction.ENTER_COMPETITION, buttonLabel, 0,
				ContentDimensions(basketItemId, contentId, contentTitle, campaignId, campaignTitle, articleId, campaignVersion, Dim(DimensionType.ADDRESS, emailAddress))));
		}

		/// <summary>
		/// Value 1 when the coupon was delivered successfully.
		/// </summary>
		public void SendCouponEvent(string buttonLabel, string basketItemId, long contentId, string couponCode, bool success, string contentTitle,
		                            long campaignId, string campaignTitle, long articleId, string campaignVersion)
		{
			Send(manager => manager.SendEventWithCustomDimensions(Category.COUPON, EventAction.VIEW_COUPON, buttonLabel, success ? 1 : 0,
				ContentDimensions(basketItemId, contentId, contentTitle, campaignId, campaignTitle, articleId, campaignVersion, Dim(DimensionType.COUPON_ID, couponCode))));
		}

		public void SendOpenCouponPage(string breadCrumb, string basketItemId, long contentId, string couponCode, string contentTitle,
		                               long campaignId, string campaignTitle, long articleId, string campaignVersion)
		{
			Send(manager => manager.SendViewWithCustomDimensions(breadCrumb,
				ContentDimensions(basketItemId, contentId, contentTitle, campaignId, campaignTitle, articleId, campaignVersion, Dim(DimensionType.COUPON_ID, couponCode))));
		}

		public void SendPlayVideoEvent(string buttonLabel, string basketItemId, long contentId, string url, string contentTitle,
		                               long campaignId, string campaignTitle, long articleId, string campaignVersion)
		{
			Send(manager => manager.SendEventWithCustomDimensions(Category.BUTTON_PRESS, EventAction.PLAY_VIDEO, buttonLabel, 0,
				ContentDimensions(basketItemId, contentId, contentTitle, campaignId, campaignTitle, articleId, campaignVersion, Dim(DimensionType.ADDRESS, url))));
		}

		public void SendOpenLinkEvent(string buttonLabel, string basketItemId, long contentId, string url, string contentTitle,
		                              long campaignId, string campaignTitle, long articleId, string campaignVersion)
		{
			Send(manager => manager.SendEventWithCustomDimensions(Category.BUTTON_PRESS, EventAction.OPEN_URL, buttonLabel, 0,
				ContentDimensions(basketItemId, contentId, contentTitle, campaignId, campaignTitle, articleId, campaignVersion, Dim(DimensionType.ADDRESS, url))));
		}

		/// <summary>
		/// A link that belongs to no content, such as the aux tray button.
		/// </summary>
		public void SendOpenLinkEvent(string buttonLabel, string url)
		{
			Send(manager => manager.SendEventWithCustomDimension(Category.BUTTON_PRESS, EventAction.OPEN_URL, buttonLabel, 0, DimensionType.ADDRESS, url));
		}

		/// <summary>
		/// Value 1 when the item has expired.
		/// </summary>
		public void SendBasketItemPageOpenEvent(string buttonLabel, string basketItemId, long contentId, bool expired, string contentTitle,
		                                        long campaignId, string campaignTitle, long articleId, string campaignVersion)
		{
			Send(manager => manager.SendEventWithCustomDimensions(Category.BUTTON_PRESS, EventAction.PAGE_OPEN, buttonLabel, expired ? 1 : 0,
				ContentDimensions(basketItemId, contentId, contentTitle, campaignId, campaignTitle, articleId, campaignVersion)));
		}

		public void SendOpenBasketItemPage(string breadCrumb, string basketItemId, long contentId, string contentTitle,
		                                   long campaignId, string campaignTitle, long articleId, string campaignVersion)
		{
			Send(manager => manager.SendViewWithCustomDimensions(breadCrumb,
				ContentDimensions(basketItemId, contentId, contentTitle, campaignId, campaignTitle, articleId, campaignVersion)));
		}

		public void SendDefaultSubBaskeItemPageOpenEvent(string buttonLabel, string basketItemId, long contentId, string contentTitle,
		                                                 long campaignId, string campaignTitle, long articleId, string campaignVersion)
		{
			Send(manager => manager.SendEventWithCustomDimensions(Category.BUTTON_PRESS, EventAction.PAGE_OPEN, buttonLabel, 0,
				ContentDimensions(basketItemId, contentId, contentTitle, campaignId, campaignTitle, articleId, campaignVersion)));
		}

		public void SendDefaultOpenSubBaskeItemPage(string breadCrumb, string basketItemId, long contentId, string contentTitle,
		                                            long campaignId, string campaignTitle, long articleId, string campaignVersion)
		{
			Send(manager => manager.SendViewWithCustomDimensions(breadCrumb,
				ContentDimensions(basketItemId, contentId, contentTitle, campaignId, campaignTitle, articleId, campaignVersion)));
		}

		/// <summary>
		/// The basket page view; the caller passes the page's breadcrumb.
		/// </summary>
		public void SendOpenBasketPage(string breadCrumb, int itemsCount, int expiredItemsCount)
		{
			Send(manager => manager.SendViewWithCustomDimensions(breadCrumb,
				new Dimension[] { Dim(DimensionType.ITEMS_COUNT, itemsCount), Dim(DimensionType.EXPIRED_ITEMS_COUNT, expiredItemsCount) }));
		}

		public void SendBasketItemDeleteEvent(string buttonLabel, string basketItemId, long contentId, string contentTitle,
		                                      long campaignId, string campaignTitle, long articleId, string campaignVersion)
		{
			Send(manager => manager.SendEventWithCustomDimensions(Category.BUTTON_PRESS, EventAction.DELETE_ITEM, buttonLabel, 0,
				ContentDimensions(basketItemId, contentId, contentTitle, campaignId, campaignTitle, articleId, campaignVersion)));
		}

		public void SendGameStartEvent(long gameId)
		{
			Send(manager => manager.SendEventWithCustomDimensions(Category.GAME_START, EventAction.GAME_START, gameId.ToString(), 0,
				new Dimension[] { Dim(DimensionType.GAME_ID, gameId) }));
		}

		public void SendQuestionStartView(string breadCrumb, long gameId, int questionSequenceNo)
		{
			Send(manager => manager.SendViewWithCustomDimensions(breadCrumb,
				new Dimension[] { Dim(DimensionType.GAME_ID, gameId), Dim(DimensionType.QUESTION_NO, questionSequenceNo) }));
		}

		/// <summary>
		/// The selected answer's index goes out as the value.
		/// </summary>
		public void SendAnswerEvent(string buttonLabel, long gameId, int questionSequenceNo, int selectionIndex)
		{
			Send(manager => manager.SendEventWithCustomDimensions(Category.ANSWER, EventAction.QUESTION_ANSWER, buttonLabel, selectionIndex,
				new Dimension[] { Dim(DimensionType.GAME_ID, gameId), Dim(DimensionType.QUESTION_NO, questionSequenceNo), Dim(DimensionType.ANSWER_INDEX, selectionIndex) }));
		}

		/// <summary>
		/// Label "gameId/questionNo"; value 1 when the answer was correct.
		/// </summary>
		public void SendCheckSuccessEvent(long gameId, int questionSequenceNo, int selectionIndex, bool correct)
		{
			Send(manager => manager.SendEventWithCustomDimensions(Category.CHECK_SUCCESS, EventAction.CHECK_SUCCESS, gameId + "/" + questionSequenceNo, correct ? 1 : 0,
				new Dimension[] { Dim(DimensionType.GAME_ID, gameId), Dim(DimensionType.QUESTION_NO, questionSequenceNo), Dim(DimensionType.ANSWER_INDEX, selectionIndex) }));
		}

		/// <summary>
		/// The unlocked items count goes out as the value (-1 when the game ended on an error).
		/// </summary>
		public void SendGameEndEvent(long gameId, int unlockedItems)
		{
			Send(manager => manager.SendEventWithCustomDimensions(Category.GAME_END, EventAction.GAME_END, gameId.ToString(), unlockedItems,
				new Dimension[] { Dim(DimensionType.GAME_ID, gameId), Dim(DimensionType.ITEMS_COUNT, unlockedItems) }));
		}

		/// <summary>
		/// Runs one analytics call when enabled. Anything the plugin throws is logged here only.
		/// </summary>
		private void Send(Action<AnalyticsManager> call)
		{
			if (!analyticsEnabled)
			{
				return;
			}
			try
			{
				lock (padlock)
				{
					call(AnalyticsManager.GetInstance());
				}
			}
			catch (Exception e)
			{
				CoreLogger.LogError(this, "Analytics call failed", e);
			}
		}

		/// <summary>
		/// Null for a null value; the manager skips null entries.
		/// </summary>
		private static Dimension Dim(DimensionType type, object aValue)
		{
			return aValue == null ? null : new Dimension(type, aValue.ToString());
		}

		/// <summary>
		/// The dimensions of a basket item's content and its campaign, then any extra ones.
		/// </summary>
		private static Dimension[] ContentDimensions(string basketItemId, long contentId, string contentTitle,
		                                             long campaignId, string campaignTitle, long articleId, string campaignVersion,
		                                             params Dimension[] extra)
		{
			Dimension[] dimensions = new Dimension[] {
				Dim(DimensionType.BASKET_ITEM_ID, basketItemId), Dim(DimensionType.CONTENT_ID, contentId), Dim(DimensionType.CONTENT_TITLE, contentTitle),
				Dim(DimensionType.CAMPAIGN_ID, campaignId), Dim(DimensionType.CAMPAIGN_TITLE, campaignTitle),
				Dim(DimensionType.ARTICLE_ID, articleId), Dim(DimensionType.CAMPAIGN_VERSION, campaignVersion)
			};
			Array.Resize(ref dimensions, dimensions.Length + extra.Length);
			extra.CopyTo(dimensions, dimensions.Length - extra.Length);
			return dimensions;
		}
	}
}
