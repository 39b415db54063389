/*
 * Serializable sync states: NOTSYNCHED zero, SYNCHED one, SYNCHING two.
 */
namespace TaldeVex.Domain.Model
{
	[System.Serializable]
	public enum SynchStatus
	{
		NOTSYNCHED, 
		SYNCHED, 
		SYNCHING
	}
}
