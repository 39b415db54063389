/*
 * Serializable basket item states, from ACTIVE at zero to DELETED at two.
 */
namespace TaldeVex.Domain.Model
{
	[System.Serializable]
	public enum BasketItemStatus 
	{
		ACTIVE, 
		EXPIRED, 
		DELETED
	}
}
