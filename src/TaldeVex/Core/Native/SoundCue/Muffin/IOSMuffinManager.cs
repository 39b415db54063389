/*
 * Behaves like DefaultMuffinManager: both listening calls only log an error and start or stop
 * nothing.
 */
namespace TaldeVex.Core.Native.SoundCue.Muffin {
	public class IOSMuffinManager : MuffinManager {
		
		public IOSMuffinManager(){}
		
		public override void StartListening ()
		{
			TaldeVex.Core.Tools.CoreLogger.LogError(this, "This device doesn't support Muffin Startup");
		}

		public override void StopListening ()
		{
			TaldeVex.Core.Tools.CoreLogger.LogError(this, "This device doesn't support Muffin Stopping");
		}
	}
}
