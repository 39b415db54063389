/*
 * Collects the repeated "campaignInfo" elements of an update into one list; XmlElement on the list
 * property means they are read as flat siblings.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Text;

namespace TaldeVex.Domain.Response.Xml 
{ 
	public class XMLCampaignsUpdate 
	{
		List <XMLCampaignInfo> campaignInfos;
		
		public XMLCampaignsUpdate() {}

		[XmlElement("campaignInfo")]
		public List <XMLCampaignInfo> CampaignInfos{
			get {
				return campaignInfos;
			}
			set {
				campaignInfos = value;
			}
		}
		
		/// <summary>
		/// Joins the items with no separator and requires CampaignInfos to be non-null.
		/// </summary>
		public override string ToString ()
		{
			var xmlGenerated = new StringBuilder ();
			
			foreach (XMLCampaignInfo campaign in CampaignInfos){
				xmlGenerated.Append (campaign);       
			}
			return xmlGenerated.ToString ();
		}
	}
} 
