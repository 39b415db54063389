/*
 * Holds a basket item's status, trigger, expiry and deletion data, flags, coupon data and serial
 * number. Dates and statuses stay raw strings; only triggerId is numeric, and the flags are
 * xs:boolean.
 */
using System.Xml.Serialization;

namespace TaldeVex.Domain.Response.Xml
{
	public class XMLBasketItemDetails
	{
		private string status;
		private string triggerTime;
		private long triggerId;
		private string expiryDate;
		private string deletionDate;
		private bool vStatus;
		private bool delStatus;
		private bool coupon;
		private string couponCode;
		private bool locked;
		private bool consumed;
		private string serialNo;
		private string _couponStatus;
		
		/// <summary>
		/// Known couponStatus texts to compare against CouponStatus; the property itself accepts
		/// any string, so other values or null pass through unchecked.
		/// </summary>
		public class CouponStatusValues {
			public const string ABSENT			= "ABSENT";
			public const string REDEEMED		= "REDEEMED";
			public const string DELIVERED		= "DELIVERED";
		}
		
		public XMLBasketItemDetails()
		{
			
		}
		
		[XmlElement("status")]
		public string Status
		{
			get { return status; }
			set { status = value; }
		}
		
		[XmlElement("triggerTime")]
		public string TriggerTime
		{
			get { return triggerTime; }
			set { triggerTime = value; }
		}
		
		[XmlElement("triggerId")]
		public long TriggerId
		{
			get { return triggerId; }
			set { triggerId = value; }
		}
		
		/// <summary>
		/// Expiry and deletion dates are kept as text; callers parse them, and no format is checked
		/// here.
		/// </summary>
		[XmlElement("expiryDate")]
		public string ExpiryDate
		{
			get { return expiryDate; }
			set { expiryDate = value; }
		}
		
		[XmlElement("deletionDate")]
		public string DeletionDate
		{
			get { return deletionDate; }
			set { deletionDate = value; }
		}
		
		[XmlElement("vStatus")]
		public bool VStatus
		{
			get { return vStatus; }
			set { vStatus = value; }
		}
		
		[XmlElement("delStatus")]
		public bool DelStatus
		{
			get { return delStatus; }
			set { delStatus = value; }
		}
		
		[XmlElement("coupon")]
		public bool Coupon
		{
			get { return coupon; }
			set { coupon = value; }
		}
		
		[XmlElement("couponCode")]
		public string CouponCode
		{
			get { return couponCode; }
			set { couponCode = value; }
		}
		
		/// <summary>
		/// The XML element is lock while the property is Locked, so renaming either side breaks the
		/// mapping.
		/// </summary>
		[XmlElement("lock")]
		public bool Locked
		{
			get { return locked; }
			set { locked = value; }
		}
		
		[XmlElement("consumed")]
		public bool Consumed
		{
			get { return consumed; }
			set { consumed = value; }
		}
		
		[XmlElement("serialNo")]
		public string SerialNo
		{
			get { return serialNo; }
			set { serialNo = value; }
		}
		
		/// <summary>
		/// Compare with CouponStatusValues, for example CouponStatus ==
		/// CouponStatusValues.REDEEMED; the match is case-sensitive, so redeemed would not equal
		/// it.
		/// </summary>
		[XmlElement("couponStatus")]
		public string CouponStatus
		{
			get { return _couponStatus; }
			set { _couponStatus = value; }
		}

		/// <summary>
		/// Uses the element name lock for Locked, matching the XML rather than the property.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[XMLBasketItemDetails: status={0}, triggerTime={1}, triggerId={2}, expiryDate={3}, deletionDate={4}, vStatus={5}, delStatus={6}, coupon={7}, couponCode={8}, lock={9}, consumed={10}, serialNo={11}, couponStatus={12}]", status, triggerTime, triggerId, expiryDate, deletionDate, vStatus, delStatus, coupon, couponCode, locked, consumed, serialNo, _couponStatus);
		}
	}
}
