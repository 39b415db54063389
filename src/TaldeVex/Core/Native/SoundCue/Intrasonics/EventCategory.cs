/*
 * Engine event categories for confidence, timing and error, valued zero to two.
 */
namespace TaldeVex.Core.Native.SoundCue.Intrasonics
{	
	public enum EventCategory {
		CONFIDENCE,
		TIMING, 
		ERROR
	}
}
