/*
 * Holds a coupon redemption request: a basket item id and redemption key fixed at construction,
 * plus a Status that callers may overwrite as the request moves through its states.
 */
using TaldeVex.Domain.Model;

namespace TaldeVex.Domain.Request
{
	public class RedeemCouponRequestReturnCodes : RequestReturnCodes
	{
		/// <summary>
		/// The new modifier hides any same-named constant in RequestReturnCodes, so lookups through
		/// this class get these values.
		/// </summary>
		public new const string CampaignNotFound = "CAMPAIGN_NOT_FOUND";
		public new const string ContentNotFound = "CONTENT_NOT_FOUND";
		public new const string BasketItemNotFound = "BASKET_ITEM_NOT_FOUND";
		public new const string AlreadRedeemed = "COUPON_REDEEMED";
	}

	public class RedeemCouponRequest
	{
		public enum EStatus
		{
			WAITING_FOR_SERVER,
			ALREADY_REDEEMED,
			BAD_CODE,
			CONNECTION_FAILURE,
			LOGIC_FAILURE,
			SUCCESS
			
		}
		
		public EStatus Status { get; set; }
		public BasketItemCacheId BasketItemId { get; private set; }
		public string RedemptionKey { get; private set; }

	    public RedeemCouponRequest(BasketItemCacheId basketItemId, string redemptionKey, EStatus status)
	    {
	        this.BasketItemId = basketItemId;
	        this.RedemptionKey = redemptionKey;
	        this.Status = status;
	    }
	}
}
