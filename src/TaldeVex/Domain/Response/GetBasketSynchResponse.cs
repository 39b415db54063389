/*
 * Maps a basket sync response: the status plus the basket items, read into a list.
 */
using System.Xml.Serialization;
using TaldeVex.Domain.Response.Xml;
using System.Collections.Generic;
using System.Text;

namespace TaldeVex.Domain.Response
{
	/// <summary>
	/// Response resource for synching the basket.
	/// </summary>
	[XmlRoot("response", Namespace="", IsNullable=false)]
	public class GetBasketSynchResponse: BaseResponse
	{
		private List<XMLBasketItem> basketItems;
			
		public GetBasketSynchResponse()
		{
			
		}
		
		/// <summary>
		/// XmlElement on a list reads each repeated basketItems element under the root as one item,
		/// with no wrapper element around them.
		/// </summary>
		[XmlElement("basketItems")]
		public List<XMLBasketItem> BasketItems
		{
			get { return basketItems; }
			set { basketItems = value; }
		}

		/// <summary>
		/// Items run together with no separator, and a null list makes the foreach throw.
		/// </summary>
		public override string ToString ()
		{
			StringBuilder b = new StringBuilder();
			foreach (XMLBasketItem item in basketItems) {
				b.Append(item);
			}
			return b.ToString();
		}
	}
}
