/*
 * Identifies a basket item by three parts: a numeric serialId, a text basketId and a numeric
 * contentId, each from its own child element.
 */
using System.Xml.Serialization;

namespace TaldeVex.Domain.Response.Xml
{
	public class XMLBasketItemId
	{
		private long serialId;
		private string basketId;
		private long contentId;
		
		public XMLBasketItemId()
		{
		}
		
		[XmlElement("serialId")]
		public long SerialId
		{
			get { return serialId; }
			set { serialId = value; }
		}
		
		[XmlElement("basketId")]
		public string BasketId
		{
			get { return basketId; }
			set { basketId = value; }
		}
		
		[XmlElement("contentId")]
		public long ContentId
		{
			get { return contentId; }
			set { contentId = value; }
		}

		/// <summary>
		/// Missing numbers print as 0, and a missing basketId prints as empty.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[XMLBasketItemId: serialId={0}, basketId={1}, contentId={2}]", serialId, basketId, contentId);
		}
	}
}
