/*
 * Serializable campaign kinds; DEFAULT is zero and so is the language default.
 */
namespace TaldeVex.Domain.Model
{
	[System.Serializable]
	public enum CampaignType
	{
		DEFAULT, 
		GAME, 
		TIMED, 
		PROMOTIONAL
	}
}
