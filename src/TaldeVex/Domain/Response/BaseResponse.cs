/*
 * Root type for the XML responses: XmlSerializer maps a response root element, and its status
 * child fills Status.
 */
using System.Xml.Serialization;
using TaldeVex.Domain.Response.Xml;

namespace TaldeVex.Domain.Response
{
	[XmlRoot("response", Namespace="", IsNullable = false)]
	public class BaseResponse
	{
		private XMLStatus status;
		
		/// <summary>
		/// XmlSerializer needs this public parameterless constructor.
		/// </summary>
		public BaseResponse()
		{
			
		}
		
		[XmlElement("status")]
		public XMLStatus Status
		{
			get { return status; }
			set { status = value; }
		}

		public override string ToString ()
		{
			return string.Format ("[BaseResponse: Status={0}]", Status);
		}
	}
}
