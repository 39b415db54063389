/*
 * Serializable redemption states, from DELIVERED at zero through REDEEMED at four.
 */
namespace TaldeVex.Domain.Model
{	
	[System.Serializable]
	public enum RedeemStatus
	{
		DELIVERED, 
		ABSENT, 
		RETRY, 
		ERROR,
		REDEEMED
	}
}
