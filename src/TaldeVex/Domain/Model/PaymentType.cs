/*
 * Serializable payment methods, from Coupon at zero through FreeGame at five.
 */
namespace TaldeVex.Domain.Model
{
	[System.Serializable]
	public enum PaymentType
	{
		Coupon, 
		UleCard, 
		Sms, 
		EWallet, 
		InApp,
		FreeGame
	}
}
