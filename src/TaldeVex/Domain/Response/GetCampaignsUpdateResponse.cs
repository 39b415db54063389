/*
 * Maps a response holding the status and a single campaignsUpdate element read into
 * XMLCampaignsUpdate.
 */
using System.Xml.Serialization;
using TaldeVex.Domain.Response.Xml;

namespace TaldeVex.Domain.Response
{
	[XmlRoot("response", Namespace="", IsNullable=false)]
	public class GetCampaignsUpdateResponse: BaseResponse
	{
		private XMLCampaignsUpdate campaignsUpdate;

		public GetCampaignsUpdateResponse ()
		{
		}

		[XmlElement("campaignsUpdate")]
		public XMLCampaignsUpdate CampaignsUpdate
		{
			get { return campaignsUpdate; }
			set { campaignsUpdate = value; }
		}

		/// <summary>
		/// Status and CampaignsUpdate are joined with no separator, and a null part adds nothing.
		/// </summary>
		public override string ToString ()
		{
			return "GetCampaignsUpdateResponse [" + Status + CampaignsUpdate + "]";
		}
	}
}
