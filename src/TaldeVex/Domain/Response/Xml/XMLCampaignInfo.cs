/*
 * Pairs a campaign config with a campaign read from the "config" and "campaign" child elements.
 * Either stays null when its element is absent, and ToString then prints it as empty.
 */
using System.Xml.Serialization;

namespace TaldeVex.Domain.Response.Xml 
{ 
	public class XMLCampaignInfo 
	{ 

		public XMLCampaignInfo() {}

		XMLCampaignConfig config;

		[XmlElement("config")]
		public XMLCampaignConfig Config{
			get {
				return config;
			}
			set {
				config = value;
			}
		}

		XMLCampaign campaign;

		[XmlElement("campaign")]
		public XMLCampaign Campaign{
			get {
				return campaign;
			}
			set {
				campaign = value;
			}
		}
		
			
		public override string ToString ()
		{
			return string.Format ("[XMLCampaignInfo: Config={0}, Campaign={1}]", Config, Campaign);
		}
	}
} 
