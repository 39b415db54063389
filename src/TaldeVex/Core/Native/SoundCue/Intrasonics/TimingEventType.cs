namespace TaldeVex.Core.Native.SoundCue.Intrasonics
{	
	public enum TimingEventType {        /**< @brief type of association timing event */
		/// <summary>
		/// ID_EVENT is 0 and ID_EVENT_EE_EVENT is 5; append to keep the others.
		/// </summary>
		ID_EVENT, 
		ID_EVENT_EE_INTERRUPTED, 
		ID_EVENT_EE_TIMEOUT, 
		ID_EVENT_EE_END, 
		ID_EVENT_EE_SYNC, 
		ID_EVENT_EE_EVENT
	}
}
