/*
 * Maps the payment options response: five flags for which payment methods are enabled, an in-app
 * product id, a coupons balance and three prices. Flags are xs:boolean and default to false when
 * absent, and all other values stay raw strings.
 */
using System.Xml.Serialization;

namespace TaldeVex.Domain.Response
{
	[XmlRoot("response", Namespace="", IsNullable=false)]
	public class GetPaymentOptionsResponse : BaseResponse
	{
		private bool uleCardEnabled;
		private bool smsEnabled;
		private bool eWalletEnabled;
		private bool couponEnabled;
		private bool inAppPurchaseEnabled;
		private string inAppPurchaseProductID;
		/// <summary>
		/// couponsBalance and the three prices are strings, so no number or currency parsing
		/// happens here; a value such as 1,50 reaches callers unchanged and they must parse it.
		/// </summary>
		private string couponsBalance;
		private string uleCardPrice;
		private string smsPrice;
		private string eWalletPrice;

		public GetPaymentOptionsResponse ()
		{
		}

		[XmlElement("uleCardEnabled")]
		public bool UleCardEnabled
		{
			get { return uleCardEnabled; }
			set { uleCardEnabled = value; }
		}

		[XmlElement("smsEnabled")]
		public bool SmsEnabled
		{
			get { return smsEnabled; }
			set { smsEnabled = value; }
		}

		/// <summary>
		/// Element names are matched case-sensitively, so the element must be spelled
		/// eWalletEnabled exactly; EWalletEnabled would be ignored and leave false.
		/// </summary>
		[XmlElement("eWalletEnabled")]
		public bool EWalletEnabled
		{
			get { return eWalletEnabled; }
			set { eWalletEnabled = value; }
		}

		[XmlElement("couponEnabled")]
		public bool CouponEnabled
		{
			get { return couponEnabled; }
			set { couponEnabled = value; }
		}

		[XmlElement("inAppPurchaseEnabled")]
		public bool InAppPurchaseEnabled
		{
			get { return inAppPurchaseEnabled; }
			set { inAppPurchaseEnabled = value; }
		}

		/// <summary>
		/// Read as text, and a missing element leaves null, so check before use.
		/// </summary>
		[XmlElement("inAppPurchaseProductID")]
		public string InAppPurchaseProductID
		{
			get { return inAppPurchaseProductID; }
			set { inAppPurchaseProductID = value; }
		}

		[XmlElement("couponsBalance")]
		public string CouponsBalance
		{
			get { return couponsBalance; }
			set { couponsBalance = value; }
		}

		[XmlElement("uleCardPrice")]
		public string UleCardPrice
		{
			get { return uleCardPrice; }
			set { uleCardPrice = value; }
		}

		[XmlElement("smsPrice")]
		public string SmsPrice
		{
			get { return smsPrice; }
			set { smsPrice = value; }
		}

		[XmlElement("eWalletPrice")]
		public string EWalletPrice
		{
			get { return eWalletPrice; }
			set { eWalletPrice = value; }
		}

		/// <summary>
		/// The label reads PaymentOptions, and Status is not included.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[PaymentOptions: UleCardEnabled={0}, SmsEnabled={1}, EWalletEnabled={2}, CouponEnabled={3}, InAppPurchaseEnabled={4}, InAppPurchaseProductID={5}, CouponsBalance={6}, UleCardPrice={7}, SmsPrice={8}, EWalletPrice={9}]", UleCardEnabled, SmsEnabled, EWalletEnabled, CouponEnabled, InAppPurchaseEnabled, InAppPurchaseProductID, CouponsBalance, UleCardPrice, SmsPrice, EWalletPrice);
		}
	}
}
