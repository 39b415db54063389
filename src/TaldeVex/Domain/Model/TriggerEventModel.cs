/*
 * Models the result of a trigger event: a cue id, a type, a timestamp, the event itself through
 * IEvent, and a StatusInfo that pairs a status code with a description. HasError reads that status
 * code, so an event counts as failed for every code other than SUCCESS.
 */
using System;

namespace TaldeVex.Domain.Model {

	/// <summary>
	/// Defines the status information of a TriggerEvent.
	/// </summary>
	[System.Serializable]
	public class StatusInfo {
		private StatusCode statusCode;
		private string statusDesc;
		
		public StatusInfo ()
		{
		}
		
		public StatusCode StatusCode {
			get {	return statusCode;	}
			set {	statusCode = value;	}
		}
		
		public string StatusDesc {
			get {	return statusDesc;	}
			set {	statusDesc = value;	}
		}
	}

	/// <summary>
	/// A Trigger Event.
	/// </summary>
	[System.Serializable]
	public class TriggerEvent {
		private string triggerCueId;
		private TriggerType triggerType;
		private DateTime triggerTimeStamp;
		private StatusInfo statusInfo;
		private IEvent actualEvent;

		public TriggerEvent ()
		{
		}
		
		public string TriggerCueId {
			get {
				return triggerCueId;
			}
			set {
				triggerCueId = value;
			}
		}
		
		public TriggerType TriggerType {
			get {
				return triggerType;
			}
			set {
				triggerType = value;
			}
		}
		
		public DateTime TriggerTimeStamp {
			get {
				return triggerTimeStamp;
			}
			set {
				triggerTimeStamp = value;
			}
		}
		
		public StatusInfo StatusInfo {
			get {
				return statusInfo;
			}
			set {
				statusInfo = value;
			}
		}
		
		public IEvent ActualEvent {
			get {
				return actualEvent;
			}
			set {
				actualEvent = value;
			}
		}

		/// <summary>
		/// statusInfo is null until it is set, so it must be assigned before HasError is read, or
		/// the getter throws NullReferenceException.
		/// </summary>
		public bool HasError {
			get {	return (statusInfo.StatusCode != StatusCode.SUCCESS);	}
		}
	}

}
