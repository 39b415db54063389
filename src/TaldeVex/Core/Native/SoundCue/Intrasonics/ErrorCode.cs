namespace TaldeVex.Core.Native.SoundCue.Intrasonics
{	
	public enum ErrorCode {       /**< error data consists only of an error code*/
		/// <summary>
		/// ID_ERROR_EVENT_ENGINE is 0 here but 1 in StatusCode, which adds SUCCESS first.
		/// </summary>
		ID_ERROR_EVENT_ENGINE,
		ID_ERROR_MIC_LOST,
	}
}
