/*
 * Pairs a campaign id with a state string, each from its own child element.
 */
using System.Xml.Serialization;

namespace TaldeVex.Domain.Response.Xml
{
	public class XMLCampaignConfig
	{
		private long campaignId;
		private string state;
		
		public XMLCampaignConfig ()
		{
		}
		
		[XmlElement("campaignId")]
		public long CampaignId
		{
			get { return campaignId; }
			set { campaignId = value; }
		}
		
		/// <summary>
		/// State is free text, and no set of allowed values is checked here.
		/// </summary>
		[XmlElement("state")]
		public string State
		{
			get { return state; }
			set { state = value; }
		}

		public override string ToString ()
		{
			return string.Format ("[XMLCampaignConfig: CampaignId={0}, State={1}]", CampaignId, State);
		}
	}
}
