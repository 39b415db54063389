/*
 * Groups one basket item's id, content and details, each read from its own child element; used
 * both in the basket sync list and the coupon redemption response.
 */
using System.Xml.Serialization;

namespace TaldeVex.Domain.Response.Xml
{
	public class XMLBasketItem
	{
		private XMLBasketItemId basketId;
		private XMLContent content;
		private XMLBasketItemDetails details;
		
		public XMLBasketItem()
		{
		}
		
		[XmlElement("basketId")]
		public XMLBasketItemId BasketId
		{
			get { return basketId; }
			set { basketId = value; }
		}
		
		[XmlElement("content")]
		public XMLContent Content
		{
			get { return content; }
			set { content = value; }
		}
		
		[XmlElement("details")]
		public XMLBasketItemDetails Details
		{
			get { return details; }
			set { details = value; }
		}

		/// <summary>
		/// Each part prints through its own ToString, and a null part prints empty.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[XMLBasketItem: basketId={0}, content={1}, details={2}]", basketId, content, details);
		}
	}
}
