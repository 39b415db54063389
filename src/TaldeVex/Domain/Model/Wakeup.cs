/*
 * Holds one wakeup message: its type, title, short and long descriptions, a click link and its
 * label, three image links by resolution, a trigger list, a trigger offset, a start time and a
 * load spreading offset in seconds. None of these values is checked or derived here; callers set
 * them through the properties. Storage goes through ISerializable, with one named entry per field,
 * thirteen in all. GetObjectData writes them and the serialization constructor reads them back.
 */
using System;
using System.Runtime.Serialization;

namespace TaldeVex.Domain.Model {

	/// <summary>
	/// Wakeup.
	/// </summary>
	[System.Serializable]
	public class Wakeup : System.Runtime.Serialization.ISerializable {

		private WakeupType wakeupType;
		private string messageTitle;
		private string messageShortDescription;
		private string messageLongDescription;
		private string clickUrl;
		private string clickUrlLabel;
		private string imageUrlHighRes;
		private string imageUrlMidRes;
		private string imageUrlLowRes;
		/// <summary>
		/// May be null. The serializer stores the array as a whole, and each Trigger in it
		/// serializes itself through its own ISerializable code.
		/// </summary>
		private Trigger[] triggers;
		private long triggerOffset;
		private DateTime startTime;
		/// <summary>
		/// Stored and returned as it is; nothing in this class adds it to StartTime or
		/// TriggerOffset.
		/// </summary>
		private long loadSpreadingOffsetInSec;
		
		public Wakeup ()
		{
		}
		/// <summary>
		/// Reads all thirteen keys that GetObjectData writes, so a new field must be added on both
		/// sides under the same name. Data saved before such a change lacks the key, and GetValue
		/// then throws a SerializationException. The enum is read back from an int, so WakeupType's
		/// numeric values must stay stable.
		/// </summary>
		public Wakeup (SerializationInfo info, StreamingContext context)
		{
			wakeupType = (WakeupType)(int)info.GetValue ("wakeupType", typeof(int));	
			messageTitle = (string)info.GetValue ("messageTitle", typeof(string));	
			messageShortDescription = (string)info.GetValue ("messageShortDescription", typeof(string));	
			messageLongDescription = (string)info.GetValue ("messageLongDescription", typeof(string));	
			clickUrl = (string)info.GetValue ("clickUrl", typeof(string));	
			clickUrlLabel = (string)info.GetValue ("clickUrlLabel", typeof(string));	
			imageUrlHighRes = (string)info.GetValue ("imageUrlHighRes", typeof(string));	
			imageUrlMidRes = (string)info.GetValue ("imageUrlMidRes", typeof(string));	
			imageUrlLowRes = (string)info.GetValue ("imageUrlLowRes", typeof(string));	
			triggers = (Trigger[])info.GetValue ("triggers", typeof(Trigger[]));
			triggerOffset = (long)info.GetValue ("triggerOffset", typeof(long));	
			startTime = (DateTime)info.GetValue ("startTime", typeof(DateTime));
			loadSpreadingOffsetInSec = (long)info.GetValue ("loadSpreadingOffsetInSec", typeof(long));	
		}

		public WakeupType WakeupType {
			get {
				return wakeupType;
			}
			set {
				wakeupType = value;
			}
		}
		
		public string MessageTitle {
			get {
				return messageTitle;
			}
			set {
				messageTitle = value;
			}
		}
		
		public string MessageShortDescription {
			get {
				return messageShortDescription;
			}
			set {
				messageShortDescription = value;
			}
		}
		
		public string MessageLongDescription {
			get {
				return messageLongDescription;
			}
			set {
				messageLongDescription = value;
			}
		}
		
		public string ClickUrl {
			get {
				return clickUrl;
			}
			set {
				clickUrl = value;
			}
		}
		
		public string ClickUrlLabel {
			get {
				return clickUrlLabel;
			}
			set {
				clickUrlLabel = value;
			}
		}
		
		public string ImageUrlHighRes {
			get {
				return imageUrlHighRes;
			}
			set {
				imageUrlHighRes = value;
			}
		}
		
		public string ImageUrlMidRes {
			get {
				return imageUrlMidRes;
			}
			set {
				imageUrlMidRes = value;
			}
		}
		
		public string ImageUrlLowRes {
			get {
				return imageUrlLowRes;
			}
			set {
				imageUrlLowRes = value;
			}
		}
		
		public Trigger[] Triggers {
			get {
				return triggers;
			}
			set {
				triggers = value;
			}
		}
		
		public long TriggerOffset {
			get {
				return triggerOffset;
			}
			set {
				triggerOffset = value;
			}
		}
		
		public DateTime StartTime {
			get {
				return startTime;
			}
			set {
				startTime = value;
			}
		}
		
		public long LoadSpreadingOffsetInSec {
			get{
				return loadSpreadingOffsetInSec;
			}
			set{
				loadSpreadingOffsetInSec = value;
			}
		}

		#region ISerializable implementation
		/// <summary>
		/// Enum values are written as ints and the trigger array is written typed as Trigger[],
		/// matching the types the constructor asks for when it reads them back.
		/// </summary>
		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			info.AddValue ("wakeupType", (int)wakeupType, typeof(int));
			info.AddValue ("messageTitle", messageTitle, typeof(string));
			info.AddValue ("messageShortDescription", messageShortDescription, typeof(string));
			info.AddValue ("messageLongDescription", messageLongDescription, typeof(string));
			info.AddValue ("clickUrl", clickUrl, typeof(string));
			info.AddValue ("clickUrlLabel", clickUrlLabel, typeof(string));
			info.AddValue ("imageUrlHighRes", imageUrlHighRes, typeof(string));
			info.AddValue ("imageUrlMidRes", imageUrlMidRes, typeof(string));
			info.AddValue ("imageUrlLowRes", imageUrlLowRes, typeof(string));
			info.AddValue ("triggers", triggers, typeof(Trigger[]));
			info.AddValue ("triggerOffset", triggerOffset, typeof(long));
			info.AddValue ("startTime", startTime, typeof(DateTime));
			info.AddValue ("loadSpreadingOffsetInSec", loadSpreadingOffsetInSec, typeof(long));
		}
		#endregion

		public override string ToString ()
		{
			// Triggers is formatted through the array's own ToString, which yields its type name
			// rather than the triggers in it; the other twelve values print directly.
			return string.Format ("[Wakeup: WakeupType={0}, MessageTitle={1}, MessageShortDescription={2}, MessageLongDescription={3}, ClickUrl={4}, ClickUrlLabel={5}, ImageUrlHighRes={6}, ImageUrlMidRes={7}, ImageUrlLowRes={8}, Triggers={9}, TriggerOffset={10}, StartTime={11}, LoadSpreadingOffsetInSec={12}]", WakeupType, MessageTitle, MessageShortDescription, MessageLongDescription, ClickUrl, ClickUrlLabel, ImageUrlHighRes, ImageUrlMidRes, ImageUrlLowRes, Triggers, TriggerOffset, StartTime, LoadSpreadingOffsetInSec);
		}

	}
}
