using TaldeVex.Domain.Model;
using TaldeVex.Domain.Request;

namespace TaldeVex.Backend.Domain.Entities
{
	/// <summary>
	/// The basket calls the coupon screens make; BasketCOM implements it.
	/// </summary>
	public interface IBasketCOM
	{
		DeliverAndRedeemCouponRequest RequestDeliverAndRedeemCoupon(BasketItemCacheId basketItemId, string redemptionKey);
	}
}
