/*
 * Wraps the EasyAnalytics tracker in a lazily created singleton and turns typed categories,
 * actions and dimension types into the strings and integer slots the tracker takes. Callers get
 * the shared object from GetInstance, pass the tracking id to InitTracking, and then send events,
 * views, exceptions and player dimensions through it. Custom dimensions are always set on the
 * tracker before the event or view they go with is sent. The event and view helpers refuse ten
 * dimension types, while InitPlayer sets the application, age and gender slots directly.
 */
using System;
using com.clickthrough.thanksapp.level1.analytics;
namespace TaldeVex.Core.Native.Analytics {
	public class AnalyticsManager {
		/// <summary>
		/// Set once by GetInstance and never cleared afterwards.
		/// </summary>
		private static  AnalyticsManager instance;
		/// <summary>
		/// Every send goes through this tracker, which is taken from EasyAnalytics.Instance when
		/// the singleton is built.
		/// </summary>
		private readonly EasyAnalytics easyAnalytics;
		
		/// <summary>
		/// Private, so GetInstance is the only way to obtain an object.
		/// </summary>
		private AnalyticsManager (EasyAnalytics easyAnalytics){
			this.easyAnalytics = easyAnalytics;
		}
		
		/// <summary>
		/// Guards creation of instance, so two threads that both see null still build only one
		/// object.
		/// </summary>
		private static readonly object padlock = new object();
		
		/// <summary>
		/// Double-checked creation: the unlocked null test lets later calls skip the lock, and the
		/// second test under the lock returns an object that another thread built while this one
		/// waited.
		/// </summary>
		public static AnalyticsManager GetInstance(){
			if (instance == null){
				lock (padlock){
					if (instance != null){
						return instance;
					}
					instance = new AnalyticsManager(EasyAnalytics.Instance);
				}
			}
			return instance;
		}
		
		/// <summary>
		/// Passes the id to the tracker unchanged, with no check for null or empty.
		/// </summary>
		public  void InitTracking(string trackingId){
			easyAnalytics.trackerWithTrackingId(trackingId);
		}
		
		/// <summary>
		/// Immutable pair of a dimension slot and its string value, consumed by the array-taking
		/// send methods.
		/// </summary>
		public class CustomDimension{
			private readonly CustomDimensionType type;
			private readonly string aValue;
			
			public CustomDimension(CustomDimensionType type, string aValue){
				this.type = type;
				this.aValue = aValue;
			}
			
			public CustomDimensionType Type{
				get{return type;}
			}
			
			public string Value{
				get{return aValue;}
			}
		}
		
		public enum EventCategory { QUESTION, ANSWER, CHECK_SUCCESS, BUTTON_PRESS, TRIGGER, COUPON, SERVER_REQUEST, SERVER_RESPONSE, GAME_START, GAME_END, POP_UP, UNLOCK}
		
		public enum ActionType { PAGE_OPEN, POP_UP, INSTANTANEOUS, GAME_START, GAME_END, ACTIVATION, REGISTER, SIGN_IN, ENTER_COMPETITION, OPEN_URL, PLAY_VIDEO, ADJUST_BRIGHTNESS, DELETE_ITEM, SETTING, VIEW_COUPON, QUESTION_ANSWER, CHECK_SUCCESS, SERVER_REQUEST, SERVER_RESPONSE, UNLOCK}
		
		/// <summary>
		/// The explicit numbers are the slot indexes sent to setCustomDimension through an int
		/// cast, e.g. GENDER goes out as 19, so renumbering a member moves its data to another
		/// slot.
		/// </summary>
		public enum CustomDimensionType { APPLICATION_ID = 1, TRIGGER_ID = 2, CAMPAIGN_ID = 3, AGE = 4, UDID = 5, BASKET_ITEM_ID = 6, CONTENT_ID = 7, GAME_ID = 8, QUESTION_NO = 9, ANSWER_INDEX = 10, COUPON_ID = 11, ADDRESS = 12, ITEMS_COUNT = 13, EXPIRED_ITEMS_COUNT = 14, CAMPAIGN_TITLE = 15, CONTENT_TITLE = 16, ARTICLE_ID = 17, CAMPAIGN_VERSION = 18, GENDER = 19 }
		
		public enum PageCategory { DEFAULT, GAME, MAIN_MENU, BASKET, BASKET_ITEM }
		
		/// <summary>
		/// Category and action go out as their enum names via ToString, e.g. EventCategory.POP_UP
		/// is sent as "POP_UP".
		/// </summary>
		public  void SendEvent(EventCategory category, ActionType action, string buttonName, long aValue){
			easyAnalytics.sendEventWith(category.ToString(), action.ToString(), buttonName, aValue);
		}
		
		/// <summary>
		/// Overload for actions outside ActionType; the action string is passed exactly as given.
		/// </summary>
		public  void SendEvent(EventCategory category, string action, string buttonName, long aValue){
			easyAnalytics.sendEventWith(category.ToString(), action, buttonName, aValue);
		}
		
		/// <summary>
		/// If the type is one of the ten listed in the condition, neither the dimension nor the
		/// event is sent and only the first log line appears. For example, AGE sets slot 4 and
		/// sends the event, while GAME_ID sends nothing.
		/// </summary>
		public void SendEventWithCustomDimension(EventCategory category, ActionType action, string buttonName, long aValue, CustomDimensionType customDimensionType, string dimensionValue){
			UnityEngine.Debug.Log ("SendEventWithCustomDimension - CustomDimensionType" + customDimensionType);
			if(customDimensionType != CustomDimensionType.TRIGGER_ID && customDimensionType != CustomDimensionType.CAMPAIGN_ID && customDimensionType != CustomDimensionType.UDID
			   && customDimensionType != CustomDimensionType.BASKET_ITEM_ID && customDimensionType != CustomDimensionType.CONTENT_ID && customDimensionType != CustomDimensionType.GAME_ID &&
			   customDimensionType != CustomDimensionType.QUESTION_NO && customDimensionType != CustomDimensionType.ANSWER_INDEX &&
			   customDimensionType != CustomDimensionType.ITEMS_COUNT && customDimensionType != CustomDimensionType.EXPIRED_ITEMS_COUNT){
				easyAnalytics.setCustomDimension ((int)customDimensionType, dimensionValue);
				SendEvent(category, action, buttonName, aValue);
				UnityEngine.Debug.Log ("SendEventWithCustomDimension - sent custom dimension" + customDimensionType);
			}
		}
		
		/// <summary>
		/// Dimensions are set first and the event is sent afterwards. Filtered or null entries are
		/// skipped, but the event is still sent, unlike the single-dimension method.
		/// </summary>
		public  void SendEventWithCustomDimensions(EventCategory category, ActionType action, string buttonName, long aValue, CustomDimension[] customDimensions){
			SendCustomDimensions(customDimensions);
			SendEvent(category, action, buttonName, aValue);
		}
		
		/// <summary>
		/// Same order as the ActionType overload: dimensions first, then the event with the raw
		/// action string.
		/// </summary>
		public  void SendEventWithCustomDimensions(EventCategory category, string action, string buttonName, long aValue, CustomDimension[] customDimensions){
			SendCustomDimensions(customDimensions);
			SendEvent(category, action, buttonName, aValue);
		}
		
		/// <summary>
		/// A null or empty array sets nothing. Null entries are skipped, and each remaining entry
		/// whose type is not one of the ten excluded types is set in array order. With two entries
		/// of the same type, the later one is the last call made for that slot.
		/// </summary>
		private void SendCustomDimensions(CustomDimension[] dimensions){
			if(dimensions != null && dimensions.Length > 0){
				foreach(CustomDimension aDimension in dimensions){
					if(aDimension != null){
						UnityEngine.Debug.Log ("SendCustomDimensions - CustomDimensionType" + aDimension.Type);
						if(aDimension.Type != CustomDimensionType.TRIGGER_ID && aDimension.Type != CustomDimensionType.CAMPAIGN_ID && aDimension.Type != CustomDimensionType.UDID
						   && aDimension.Type != CustomDimensionType.BASKET_ITEM_ID && aDimension.Type != CustomDimensionType.CONTENT_ID && aDimension.Type != CustomDimensionType.GAME_ID &&
						   aDimension.Type != CustomDimensionType.QUESTION_NO && aDimension.Type != CustomDimensionType.ANSWER_INDEX &&
						   aDimension.Type != CustomDimensionType.ITEMS_COUNT && aDimension.Type != CustomDimensionType.EXPIRED_ITEMS_COUNT){
							easyAnalytics.setCustomDimension((int)aDimension.Type, aDimension.Value);
							UnityEngine.Debug.Log ("SendCustomDimensions - sent custom dimensions" + aDimension.Type);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Sends the page name as a view without touching any dimension.
		/// </summary>
		public  void SendView(string page){
			easyAnalytics.sendView(page);
		}
		
		/// <summary>
		/// Like SendEventWithCustomDimension, an excluded type causes neither the dimension to be
		/// set nor the view to be sent.
		/// </summary>
		public  void SendViewWithCustomDimension(string page, CustomDimensionType customDimensionType, string dimensionValue){
			UnityEngine.Debug.Log ("SendViewWithCustomDimension - customDimensionType" + customDimensionType);
			if(customDimensionType != CustomDimensionType.TRIGGER_ID && customDimensionType != CustomDimensionType.CAMPAIGN_ID && customDimensionType != CustomDimensionType.UDID
			   && customDimensionType != CustomDimensionType.BASKET_ITEM_ID && customDimensionType != CustomDimensionType.CONTENT_ID && customDimensionType != CustomDimensionType.GAME_ID &&
			   customDimensionType != CustomDimensionType.QUESTION_NO && customDimensionType != CustomDimensionType.ANSWER_INDEX &&
			   customDimensionType != CustomDimensionType.ITEMS_COUNT && customDimensionType != CustomDimensionType.EXPIRED_ITEMS_COUNT){
				easyAnalytics.setCustomDimension ((int)customDimensionType, dimensionValue);
				UnityEngine.Debug.Log ("SendViewWithCustomDimension - sent custom dimensions" + customDimensionType);
				easyAnalytics.sendView(page);
			}
		}
		
		/// <summary>
		/// Unlike SendViewWithCustomDimension, the view is sent even when every dimension is
		/// filtered out.
		/// </summary>
		public  void SendViewWithCustomDimensions(string page, CustomDimension[] customDimensions){
			SendCustomDimensions(customDimensions);
			easyAnalytics.sendView(page);
		}
		
		/// <summary>
		/// Returns false and sets nothing for a null or empty id. Otherwise it flags a session
		/// start. The id is only checked here and is not passed to the tracker.
		/// </summary>
		public  bool StartSession(string uniqueDeviceID){
			if(String.IsNullOrEmpty (uniqueDeviceID)) {
				TaldeVex.Core.Tools.CoreLogger.LogError(this, "Device Unique Id cannot be empty. Quiting Analytics");
				return false;
			}
			easyAnalytics.setStartSession(true);
			
			TaldeVex.Core.Tools.CoreLogger.LogDebug(this, "Sent StartSession Complete :");
			return true;
		}
		
		/// <summary>
		/// Application id and age are set only when present, so a null age makes no AGE call; age
		/// 25 is sent as the string "25". Gender is always set, as the enum name of genderChoice.
		/// </summary>
		public  void InitPlayer (string applicationId, int? age, Domain.Model.Player.GenderChoice genderChoice)
		{
			Core.Tools.CoreLogger.LogInfo(this,"Initiating player with applicationId ["+(String.IsNullOrEmpty(applicationId)?"null":applicationId)+"], age ["+(age == null? "null":age.ToString())+"]");
			
			if (!String.IsNullOrEmpty (applicationId)) {
				easyAnalytics.setCustomDimension ((int)CustomDimensionType.APPLICATION_ID, applicationId);
			}
			if (age != null) {
				easyAnalytics.setCustomDimension ((int)CustomDimensionType.AGE, age.ToString());
			}
			easyAnalytics.setCustomDimension((int)CustomDimensionType.GENDER, genderChoice.ToString());
			
			UnityEngine.Debug.Log ("InitPlayer - sent custom dimensions for geender" + genderChoice.ToString());
		}
		
		/// <summary>
		/// Passes the description and fatal flag to the tracker unchanged.
		/// </summary>
		public  void SendException (string description, bool fatal)
		{
			easyAnalytics.sendException (description, fatal);
		}
	}
}
