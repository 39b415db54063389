/*
 * Muffin variant without support: starting and stopping listening each only log an error through
 * CoreLogger.
 */
namespace TaldeVex.Core.Native.SoundCue.Muffin {
	public class DefaultMuffinManager : MuffinManager {
		public DefaultMuffinManager(){}
		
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
