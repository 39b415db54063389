/*
 * Keeps three on/off preferences, all true for a new instance, and stores them through
 * ISerializable under the keys "soundOn", "vibrateOn" and "appWakeupOn". The serialization
 * constructor reads back exactly the keys GetObjectData writes, so renaming a key on one side
 * stops data saved by the other side from loading. Clone and Equals both work on the same three
 * flags.
 */
using System;
using System.Runtime.Serialization;

namespace TaldeVex.Domain.Model {

	/// <summary>
	/// Settings.
	/// </summary>
	[System.Serializable]
	public class Settings : 	System.Runtime.Serialization.ISerializable {

		private bool soundOn = true;
		private bool vibrateOn = true;
		private bool appWakeupOn = true;
	
		public Settings ()
		{
		}

		public Settings (SerializationInfo info, StreamingContext context)
		{
			soundOn = (bool)info.GetValue ("soundOn", typeof(bool));
			vibrateOn = (bool)info.GetValue ("vibrateOn", typeof(bool));
			appWakeupOn = (bool)info.GetValue ("appWakeupOn", typeof(bool));
		}

		public bool SoundOn {
			get {	return this.soundOn;	}
			set {	soundOn = value;	}
		}

		public bool VibrateOn {
			get {	return this.vibrateOn;	}
			set {	vibrateOn = value;	}
		}

		public bool AppWakeupOn {
			get {	return this.appWakeupOn;	}
			set {	appWakeupOn = value;	}
		}
	
		public Settings Clone () {
			// The object initializer can set the private fields because it runs inside the class;
			// the right-hand names are this instance's fields.
			return new Settings () { soundOn = soundOn, vibrateOn = vibrateOn, appWakeupOn = appWakeupOn };
		}

		public override bool Equals (object obj)
		{
			if (obj == null)
				return false;
				
			if (ReferenceEquals (this, obj))
				return true;
	
			// The exact type test makes an instance of a subclass unequal to a plain Settings,
			// even when the flags match.
			if (obj.GetType () != typeof(Settings))
				return false;
			var other = (Settings)obj;
			return soundOn == other.soundOn
			&& vibrateOn == other.vibrateOn
			&& appWakeupOn == other.appWakeupOn;
		}


		public override int GetHashCode ()
		{
			// The same value for every instance keeps the hash consistent with Equals, whatever
			// the flags are and even after they change.
			return 1;
		}

		#region ISerializable implementation
		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			info.AddValue ("soundOn", soundOn, typeof(bool));
			info.AddValue ("vibrateOn", vibrateOn, typeof(bool));
			info.AddValue ("appWakeupOn", appWakeupOn, typeof(bool));
		}
		#endregion

		public override string ToString ()
		{
			return string.Format ("[Settings: SoundOn={0}, VibrateOn={1}, AppWakeupOn={2}]", SoundOn, VibrateOn, AppWakeupOn);
		}

	}

}
