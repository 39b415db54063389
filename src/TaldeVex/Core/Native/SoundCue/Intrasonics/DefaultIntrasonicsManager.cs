/*
 * Intrasonics variant without platform support: StartListening and StopListening each log a
 * warning through CoreLogger and neither starts nor stops anything.
 */
namespace TaldeVex.Core.Native.SoundCue.Intrasonics {
	public class DefaultIntrasonicsManager : IntrasonicsManager {
		
		public DefaultIntrasonicsManager(){}
		
		public override void StartListening ()
		{
			TaldeVex.Core.Tools.CoreLogger.LogWarning(this, "This device doesn't support Intrasonics Startup");
		}

		public override void StopListening ()
		{
			TaldeVex.Core.Tools.CoreLogger.LogWarning(this, "This device doesn't support Intrasonics Stopping");
		}
		
	}
}
