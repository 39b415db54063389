using System.Runtime.InteropServices;

namespace TaldeVex.Core.Native.Utils
{
	/// <summary>
	/// This MicHelperUtility just exposes a set of methods from iOS native layer.
	/// Refer :
	/// https://developer.apple.com/library/ios/#documentation/AVFoundation/Reference/AVAudioSession_ClassReference/Reference/Reference.html
	/// The methods exposed for setting the audio category are:
	/// -setMicToPlayAndRecord
	/// -setMicToSoloAmbient
	/// -setMicToCategory
	/// </summary>
	public class MicHelperUtility
	{
		/// <summary>
		/// "__Internal" binds to native functions linked into the iOS player, so each extern name
		/// must match a native symbol exactly.
		/// </summary>
		[DllImport ("__Internal")]
		public static extern void setMicToPlayAndRecord ();

		[DllImport ("__Internal")]
		public static extern void setMicToSoloAmbient ();

		[DllImport ("__Internal")]
		public static extern void setMicToCategory (string category);

		// Use this method to set mic mode to PlayAndRecord
		public static void SetMicToPlayAndRecord ()
		{
			setMicToPlayAndRecord ();
		}
	
		// Use this method to set mic mode to SoloAmbient
		public static void SetMicToSoloAmbient ()
		{
				setMicToSoloAmbient ();		
		}

		// Use this method to set mic mode to other modes like
		// "Playback","AudioRecord","Ambient" etc
		public static void SetMicToCategory (string category)
		{
				// The category string goes to native code unchanged.
				setMicToCategory (category);
		}		
	
	}
}
