/*
 * Describes one prize: an id, a description and asset URLs in low, mid and high variants, each
 * read unparsed from its like-named element.
 */
using System.Xml.Serialization;

namespace TaldeVex.Domain.Response.Xml 
{ 
	public class XMLPrize 
	{
		/// <summary>
		/// The id is a string here, while most ids in this namespace are longs, so non-numeric ids
		/// pass through unchanged.
		/// </summary>
		string prizeId;
		
		string prizeDescription;
		
		string prizeAssetLowUrl;
		
		string prizeAssetMidUrl;
		
		string prizeAssetHighUrl;
		
		public XMLPrize() {}

		[XmlElement("prizeId")]
		public string PrizeId{
			get {
				return prizeId;
			}
			set {
				prizeId = value;
			}
		}
		
		[XmlElement("prizeDescription")]
		public string PrizeDescription{
			get {
				return prizeDescription;
			}
			set {
				prizeDescription = value;
			}
		}
		
		/// <summary>
		/// The three URL properties are independent. Any of them is null if its element is missing,
		/// and none falls back to another variant.
		/// </summary>
		[XmlElement("prizeAssetLowUrl")]
		public string PrizeAssetLowUrl{
			get {
				return prizeAssetLowUrl;
			}
			set {
				prizeAssetLowUrl = value;
			}
		}
		
		[XmlElement("prizeAssetMidUrl")]
		public string PrizeAssetMidUrl{
			get {
				return prizeAssetMidUrl;
			}
			set {
				prizeAssetMidUrl = value;
			}
		}
		
		[XmlElement("prizeAssetHighUrl")]
		public string PrizeAssetHighUrl{
			get {
				return prizeAssetHighUrl;
			}
			set {
				prizeAssetHighUrl = value;
			}
		}

		public override string ToString ()
		{
			return string.Format ("[XMLPrize: PrizeId={0}, PrizeDescription={1}, PrizeAssetLowUrl={2}, PrizeAssetMidUrl={3}, PrizeAssetHighUrl={4}]", PrizeId, PrizeDescription, PrizeAssetLowUrl, PrizeAssetMidUrl, PrizeAssetHighUrl);
		}
	}
} 
