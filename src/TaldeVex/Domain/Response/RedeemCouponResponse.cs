/*
 * Maps a coupon redemption response: the status plus one basketItem element, whose details carry
 * the coupon code and coupon status fields.
 */
using System.Xml.Serialization;
using TaldeVex.Domain.Response.Xml;

namespace TaldeVex.Domain.Response
{
	[XmlRoot("response", Namespace="", IsNullable=false)]
	public class RedeemCouponResponse : BaseResponse
	{
		private XMLBasketItem basketItem;
		
		public RedeemCouponResponse()
		{
		}
		
		[XmlElement("basketItem")]
		public XMLBasketItem BasketItem
		{
			get { return basketItem; }
			set { basketItem = value; }
		}

		/// <summary>
		/// Status is left out.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[RedeemCouponResponse: basketItem={0}]", basketItem);
		}
	}
}
