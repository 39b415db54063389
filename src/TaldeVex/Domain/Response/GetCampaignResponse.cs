/*
 * Maps a response holding the status and one campaign element read into XMLCampaign; the inherited
 * ToString shows only Status.
 */
using System.Xml.Serialization;
using TaldeVex.Domain.Response.Xml;

namespace TaldeVex.Domain.Response
{
	[XmlRoot("response", Namespace="", IsNullable=false)]
	public class GetCampaignResponse: BaseResponse
	{
		private XMLCampaign campaign;
	
		public GetCampaignResponse ()
		{
		}
		
		[XmlElement("campaign")]
		public XMLCampaign Campaign
		{
			get { return campaign; }
			set { campaign = value; }
		}
	}
}
