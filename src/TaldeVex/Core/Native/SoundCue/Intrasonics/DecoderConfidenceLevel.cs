namespace TaldeVex.Core.Native.SoundCue.Intrasonics
{	
	public enum DecoderConfidenceLevel {           /**< measures the confidence of the engine*/
		/// <summary>
		/// Numbers rise as confidence falls (HIGH 0, LOW 2), but UNKNOWN is 3.
		/// </summary>
		HIGH, 
		MEDIUM, 
		LOW, 
		UNKNOWN,
	}
}
