/*
 * Receives Intrasonics callbacks from native code as strings on a MonoBehaviour and turns them
 * into IntrasonicsEvent objects. Awake records the GameObject's name in a static field, which
 * IOSIntrasonicsManager hands to the native start call. Decoder event text is split on ':' into
 * type, value and epoch timestamp, parsed into TimingEventInfo, and passed to the sound cue
 * controller's OnEvent. Error text is parsed the same way into ErrorInfo. Pausing the app stops
 * listening through the controller, and resuming starts it again.
 */
using UnityEngine;
using System.Collections.Generic;
using TaldeVex.Core.Tools;
using TaldeVex.Core.Controller;

namespace TaldeVex.Core.Native.SoundCue.Intrasonics{
	/// <summary>
	/// Holder for one parsed decoder event. Fields left unset by the parser keep their defaults, so
	/// a missing timestamp reads as DateTime.MinValue.
	/// </summary>
	public class TimingEventInfo{
		
		private TimingEventType timingEventType;
		private string timingEventValue;
		private System.DateTime timingEventTimestamp;
		
		public TimingEventInfo(){}
		
		public TimingEventType TimingEventType{
			get {return this.timingEventType;}
			set {this.timingEventType = value;}
		}

		public string TimingEventValue{
			get {return this.timingEventValue;}
			set {this.timingEventValue = value;}
		}

		public System.DateTime TimingEventTimestamp{
			get {return this.timingEventTimestamp;}
			set {this.timingEventTimestamp = value;}
		}
		
	}
	
	/// <summary>
	/// Same three-part shape as TimingEventInfo, used for decoder errors.
	/// </summary>
	public class ErrorInfo{
		private ErrorCode errorCode;
		private string errorDesc;
		private System.DateTime errorTimestamp;
		
		public ErrorInfo(){}
		
		public ErrorCode ErrorCode{
			get {return this.errorCode;}
			set {this.errorCode = value;}
		}
		
		public string ErrorDesc{
			get {return this.errorDesc;}
			set {this.errorDesc = value;}
		}
		
		public System.DateTime ErrorTimestamp{
			get {return this.errorTimestamp;}
			set {this.errorTimestamp = value;}
		}
	}
	
	/// <summary>
	/// Carries either timing info or error info, and EventCategory tells which of the two is
	/// filled.
	/// </summary>
	public class IntrasonicsEvent : Domain.Model.IEvent{
		private EventCategory eventCategory;
		private DecoderConfidenceLevel decoderConfidenceLevel;
		private TimingEventInfo timingEventInfo;
		private ErrorInfo errorInfo;
		
		public IntrasonicsEvent (){}
		
		public TimingEventInfo TimingEventInfo{
			get {return this.timingEventInfo;}
			set {this.timingEventInfo = value;}
		}

		public ErrorInfo ErrorInfo{
			get {return this.errorInfo;}
			set {this.errorInfo = value;}
		}
		
		public EventCategory EventCategory{
			get {return this.eventCategory;}
			set {this.eventCategory = value;}
		}
		
		public DecoderConfidenceLevel DecoderConfidenceLevel{
			get {return this.decoderConfidenceLevel;}
			set {this.decoderConfidenceLevel = value;}
		}
	}
	
	public class IntrasonicsEventListener : MonoBehaviour {

		/// <summary>
		/// Tokens expected in the callback text. The parsers compare them with exact string switch
		/// cases, so any difference in spelling or case falls to each parser's default branch.
		/// </summary>
		private const string ERROR_ID_ERROR_EVENT_ENGINE_TEXT = "ID_ERROR_EVENT_ENGINE";
		private const string ERROR_ID_ERROR_MIC_LOST_TEXT = "ID_ERROR_MIC_LOST";
		private const string DECODER_CONFIDENCE_LEVEL_HIGH_TEXT = "ID_CONFIDENCE_HIGH";
		private const string DECODER_CONFIDENCE_LEVEL_MEDIUM_TEXT = "ID_CONFIDENCE_MEDIUM";
		private const string DECODER_CONFIDENCE_LEVEL_LOW_TEXT = "ID_CONFIDENCE_LOW";
		private const string DECODER_CONFIDENCE_LEVEL_UNKNOWN_TEXT = "ID_CONFIDENCE_UNKNOWN";
		private const string TIMING_EVENT_TYPE_ID_EVENT_TEXT = "ID_EVENT";
		private const string TIMING_EVENT_TYPE_ID_EVENT_EE_INTERRUPTED_TEXT = "ID_EVENT_EE_INTERRUPTED";
		private const string TIMING_EVENT_TYPE_ID_EVENT_EE_TIMEOUT_TEXT = "ID_EVENT_EE_TIMEOUT";
		private const string TIMING_EVENT_TYPE_ID_EVENT_EE_END_TEXT = "ID_EVENT_EE_END";
		private const string TIMING_EVENT_TYPE_ID_EVENT_EE_SYNC_TEXT = "ID_EVENT_EE_SYNC";
		private const string TIMING_EVENT_TYPE_ID_EVENT_EE_EVENT_TEXT = "ID_EVENT_EE_EVENT";
		
		/// <summary>
		/// Field separator in callback text, e.g. "ID_EVENT:42:1000" splits into "ID_EVENT", "42"
		/// and "1000".
		/// </summary>
		private const char DEFAULT_SEP = ':';
		
		/// <summary>
		/// Static, so with several listeners the one that wakes last decides the name passed to
		/// native code.
		/// </summary>
		public static string listenerCallbackRefName;
		
		static Dictionary<string, int> decoderConfidenceTextMap;
		static Dictionary<string, int> timingEventTypeTextMap;
		static Dictionary<string, int> errorCodeTextMap;
		
		/// <summary>
		/// Must run before IOSIntrasonicsManager.StartListening, because that call reads the name
		/// stored here.
		/// </summary>
		void Awake(){
			listenerCallbackRefName = this.gameObject.name;
			CoreLogger.LogDebug(this, "listenerCallbackRefName: "+listenerCallbackRefName);
			
		}
		
		/// <summary>
		/// Only logs the confidence text and does nothing more.
		/// </summary>
		public void onIntrasonicsDecoderConfidenceChange (string decoderConfidenceStr) {
			CoreLogger.LogDebug(this, "IntrasonicsEventListener:onIntrasonicsDecoderConfidenceChange: "+decoderConfidenceStr);
		}
		
		/// <summary>
		/// Null or empty text, or text with fewer than three fields, produces no event. Otherwise a
		/// TIMING event is built and handed to the sound cue controller.
		/// </summary>
		public void onIntrasonicsDecoderEvent (string decoderEventText) {
			Debug.Log("IntrasonicsEventListener:onIntrasonicsDecoderEvent: "+decoderEventText);
			TimingEventInfo timingEventInfo = null;
			if(!string.IsNullOrEmpty(decoderEventText)){
				timingEventInfo = ParseTimingEventInfo(decoderEventText);
			}
			if(timingEventInfo != null){
				IntrasonicsEvent anEvent = new IntrasonicsEvent();
				anEvent.EventCategory = EventCategory.TIMING;
				anEvent.TimingEventInfo = timingEventInfo;
				ControllerRepository.GetSoundCueControllerInstance().OnEvent(anEvent);
			}
		}
		
		/// <summary>
		/// Uses the same three-field rule as decoder events, via ParseErrorInfo.
		/// </summary>
		public void onIntrasonicsDecoderError (string decoderErrorText) {
			Debug.Log("IntrasonicsEventListener:onIntrasonicsDecoderError: "+decoderErrorText);
			ErrorInfo errorInfo = ParseErrorInfo(decoderErrorText);
			if(errorInfo != null){
				IntrasonicsEvent anEvent = new IntrasonicsEvent();
				anEvent.EventCategory = EventCategory.ERROR;
				anEvent.ErrorInfo = errorInfo;
			}
		}
		
	
		/// <summary>
		/// Needs at least three ':'-separated fields, and any extra fields are ignored. A value
		/// containing ':' shifts the timestamp, e.g. "ID_EVENT:a:b:1000" leaves the timestamp unset
		/// because "b" is not a number. Empty fields leave the matching property at its default.
		/// </summary>
		private TimingEventInfo ParseTimingEventInfo(string timingEventInfoText){
			if(!(string.IsNullOrEmpty(timingEventInfoText))){
				string[] timingEventInfoArray = timingEventInfoText.Split(DEFAULT_SEP);
				if(timingEventInfoArray.Length > 2){
					TimingEventInfo timingEventInfo = new TimingEventInfo();
					if(!string.IsNullOrEmpty(timingEventInfoArray[0])){
						timingEventInfo.TimingEventType = ParseTimingEventType(timingEventInfoArray[0]);
					}
					if(!string.IsNullOrEmpty(timingEventInfoArray[1])){
						timingEventInfo.TimingEventValue = timingEventInfoArray[1];
					}
					long epoch;
					// TryParse stops a malformed number from throwing; a valid epoch is converted
					// by DateTimeUtils.
					if(!string.IsNullOrEmpty(timingEventInfoArray[2]) && long.TryParse(timingEventInfoArray[2], out epoch) ){
						timingEventInfo.TimingEventTimestamp = DateTimeUtils.GetDateTimeFromEpoch(epoch);
					}
					return timingEventInfo;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Same rules as ParseTimingEventInfo, mapping the three fields to code, description and
		/// timestamp.
		/// </summary>
		private ErrorInfo ParseErrorInfo(string errorInfoText){
			if(!(string.IsNullOrEmpty(errorInfoText))){
				string[] errorInfoArray = errorInfoText.Split(DEFAULT_SEP);
				if(errorInfoArray.Length > 2){
					ErrorInfo errorInfo = new ErrorInfo();
					if(!string.IsNullOrEmpty(errorInfoArray[0])){
						errorInfo.ErrorCode = ParseErrorCode(errorInfoArray[0]);
					}
					if(!string.IsNullOrEmpty(errorInfoArray[1])){
						errorInfo.ErrorDesc = errorInfoArray[1];
					}
					long epoch;
					if(!string.IsNullOrEmpty(errorInfoArray[2]) && long.TryParse(errorInfoArray[2], out epoch) ){
						errorInfo.ErrorTimestamp = DateTimeUtils.GetDateTimeFromEpoch(epoch);
					}
					return errorInfo;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Unknown text falls to the default branch and becomes ID_EVENT_EE_INTERRUPTED, which is
		/// also how the interrupted token itself is handled, so a misspelled token reads as an
		/// interruption.
		/// </summary>
		private TimingEventType ParseTimingEventType(string timingEventTypeText){
			switch(timingEventTypeText){
				case TIMING_EVENT_TYPE_ID_EVENT_TEXT:
					return TimingEventType.ID_EVENT;
				case TIMING_EVENT_TYPE_ID_EVENT_EE_TIMEOUT_TEXT:
					return TimingEventType.ID_EVENT_EE_TIMEOUT;
				case TIMING_EVENT_TYPE_ID_EVENT_EE_END_TEXT:
					return TimingEventType.ID_EVENT_EE_END;
				case TIMING_EVENT_TYPE_ID_EVENT_EE_SYNC_TEXT:
					return TimingEventType.ID_EVENT_EE_SYNC;
				case TIMING_EVENT_TYPE_ID_EVENT_EE_EVENT_TEXT:
					return TimingEventType.ID_EVENT_EE_EVENT;
				default:
					return TimingEventType.ID_EVENT_EE_INTERRUPTED;
			}
		}
		
		/// <summary>
		/// Any text other than the mic-lost token, including unknown text, becomes
		/// ID_ERROR_EVENT_ENGINE.
		/// </summary>
		private ErrorCode ParseErrorCode(string errorCodeText){
			switch(errorCodeText){
				case ERROR_ID_ERROR_MIC_LOST_TEXT:
					return ErrorCode.ID_ERROR_MIC_LOST;
				default:
					return ErrorCode.ID_ERROR_EVENT_ENGINE;
			}
		}
		
		/// <summary>
		/// Text matching none of the three level tokens maps to UNKNOWN.
		/// </summary>
		private DecoderConfidenceLevel ParseDecoderConfidenceLevel(string decoderConfidenceLevelText){
			switch(decoderConfidenceLevelText){
				case DECODER_CONFIDENCE_LEVEL_HIGH_TEXT:
					return DecoderConfidenceLevel.HIGH;
				case DECODER_CONFIDENCE_LEVEL_MEDIUM_TEXT:
					return DecoderConfidenceLevel.MEDIUM;
				case DECODER_CONFIDENCE_LEVEL_LOW_TEXT:
					return DecoderConfidenceLevel.LOW;
				default:
					return DecoderConfidenceLevel.UNKNOWN;
			}
		}
		
		
		/// <summary>
		/// Unity calls this on pause and on resume. Both directions go through the sound cue
		/// controller rather than a manager, so the controller decides what stopping and starting
		/// do.
		/// </summary>
		public void OnApplicationPause (bool paused)
		{
			if (paused){
				ControllerRepository.GetSoundCueControllerInstance().StopIntrasonics();
			}else{
				ControllerRepository.GetSoundCueControllerInstance().StartIntrasonics();
			}
		}
	}
}
