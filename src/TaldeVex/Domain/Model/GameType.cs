/*
 * Serializable game types: SCHEDULED zero, ORCHESTRATED one, ONDEMAND two.
 */
namespace TaldeVex.Domain.Model
{
	[System.Serializable]
	public enum GameType
	{
		SCHEDULED,
		ORCHESTRATED,
		ONDEMAND
	}
}
