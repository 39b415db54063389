/*
 * Describes one campaign: its numeric id, triggers, contents and details, each read from a
 * same-named child element into its own type.
 */
using System.Xml.Serialization;

namespace TaldeVex.Domain.Response.Xml
{
	public class XMLCampaign
	{
		private XMLCampaignTriggers triggers;
		private XMLContents contents;
		private long campaignId;
		private XMLCampaignDetails details;
		
		public XMLCampaign ()
		{
		}
		
		[XmlElement("triggers")]
		public XMLCampaignTriggers Triggers
		{
			get { return triggers; }
			set { triggers = value; }
		}
		
		[XmlElement("contents")]
		public XMLContents Contents
		{
			get { return contents; }
			set { contents = value; }
		}
		
		/// <summary>
		/// campaignId is a long, and an absent element leaves 0, which this class does not
		/// distinguish from a real id of 0.
		/// </summary>
		[XmlElement("campaignId")]
		public long CampaignId
		{
			get { return campaignId; }
			set { campaignId = value; }
		}
		
		[XmlElement("details")]
		public XMLCampaignDetails Details
		{
			get { return details; }
			set { details = value; }
		}

		/// <summary>
		/// Nested parts print through their own ToString.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[XMLCampaign: triggers={0}, contents={1}, campaignId={2}, details={3}]", triggers, contents,
			                      campaignId, details);
		}
	}
}
