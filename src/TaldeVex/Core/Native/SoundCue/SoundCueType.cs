/*
 * Choice of sound cue engine; Intrasonics is zero and so is the default.
 */
namespace TaldeVex.Core.Native.SoundCue
{
	public enum SoundCueType
	{
		Intrasonics,
		Muffin
	}
}
