/*
 * Carries a trigger state, a text and an offset in seconds, and stores them through ISerializable
 * under "state", "text" and "offsetInSec". The state is written as an int and cast back to
 * TriggerState when read, so changing that enum's numeric values changes how saved triggers load.
 */
using System;
using System.Runtime.Serialization;

namespace TaldeVex.Domain.Model {
	
	/// <summary>
	/// Trigger.
	/// </summary>
	[System.Serializable]
	public class Trigger : 	System.Runtime.Serialization.ISerializable {

		private TriggerState state;
		private string 	text;
		private long offsetInSec;

		public Trigger ()
		{
		}

		/// <summary>
		/// The keys here must match GetObjectData exactly; a missing key makes GetValue throw a
		/// SerializationException.
		/// </summary>
		public Trigger (SerializationInfo info, StreamingContext context)
		{
			state = (TriggerState)(int)info.GetValue ("state", typeof(int));	
			text = (string)info.GetValue ("text", typeof(string));	
			offsetInSec = (long)info.GetValue ("offsetInSec", typeof(long));	
		}
		
		public TriggerState State {
			get {
				return state;
			}
			set {
				state = value;
			}
		}
		
		public string Text {
			get {
				return text;
			}
			set {
				text = value;
			}
		}
		
		public long OffsetInSec {
			get {
				return offsetInSec;
			}
			set {
				offsetInSec = value;
			}
		}
		#region ISerializable implementation
		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			info.AddValue ("state", (int)state, typeof(int));
			info.AddValue ("text", text, typeof(string));
			info.AddValue ("offsetInSec", offsetInSec, typeof(long));
		}
		#endregion

		public override string ToString ()
		{
			return string.Format ("[Trigger: State={0}, Text={1}, OffsetInSec={2}]", State, Text, OffsetInSec);
		}

	}
}
