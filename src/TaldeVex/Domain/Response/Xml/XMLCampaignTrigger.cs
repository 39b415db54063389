/*
 * Holds one trigger: a long id from "triggerId" and a nested XMLCampaignTriggerDetails from
 * "details". A missing id leaves 0, a missing details element leaves Details null, and ToString
 * embeds the details' own text.
 */
using System.Xml.Serialization;

namespace TaldeVex.Domain.Response.Xml 
{ 
	public class XMLCampaignTrigger 
	{
		long triggerId;
		
		XMLCampaignTriggerDetails details;
		
		public XMLCampaignTrigger() {}

		[XmlElement("triggerId")]
		public long TriggerId{
			get {
				return triggerId;
			}
			set {
				triggerId = value;
			}
		}
		
		[XmlElement("details")]
		public XMLCampaignTriggerDetails Details{
			get {
				return details;
			}
			set {
				details = value;
			}
		}
		
		public override string ToString ()
		{
			return string.Format ("[XMLCampaignTrigger: triggerId={0}, details={1}]", triggerId, details);
		}
		
		
	}
} 
