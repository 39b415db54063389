/*
 * Coupon redemption flows: SCANNED zero, KEYED one, NONE two.
 */
namespace TaldeVex.Domain.Model
{
	[System.Serializable]
	public enum CouponRedemptionFlow
	{
		SCANNED, 
		KEYED,
		NONE
	}
}
