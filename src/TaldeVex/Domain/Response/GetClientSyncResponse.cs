/*
 * Maps a response holding the status and one details element read into XMLClientSyncDetails.
 */
using System.Xml.Serialization;
using TaldeVex.Domain.Response.Xml;

namespace TaldeVex.Domain.Response
{
	[XmlRoot("response", Namespace="", IsNullable=false)]
	public class GetClientSyncResponse : BaseResponse
	{
		private XMLClientSyncDetails details;

		public GetClientSyncResponse()
		{
		}

		[XmlElement("details")]
		public XMLClientSyncDetails Details
		{
			get { return details; }
			set { details = value; }
		}

		/// <summary>
		/// Both parts go through string.Format, so a null details prints as empty text.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[GetClientSyncResponse: status={0}, details={1}]", Status, details);
		}
	}
}
