/*
 * Reads a response carrying the application id in two forms, applicationId and shortApplicationId,
 * both kept as text, alongside the inherited status.
 */
using System.Xml.Serialization;

namespace TaldeVex.Domain.Response
{
	/// <summary>
	/// Application id response.
	/// </summary>
	[XmlRoot("response", Namespace="", IsNullable=false)]
	public class GetApplicationIdResponse: BaseResponse
	{
		private string applicationId;	
		private string shortApplicationId;	
		
		public GetApplicationIdResponse()
		{
			
		}
		
		[XmlElement("applicationId")]
		public string ApplicationId
		{
			get { return applicationId; }
			set { applicationId = value; }
		}
		
		[XmlElement("shortApplicationId")]
		public string ShortApplicationId
		{
			get { return shortApplicationId; }
			set { shortApplicationId = value; }
		}

		/// <summary>
		/// String concatenation prints a null field as empty text, and Status is left out of the
		/// result.
		/// </summary>
		public override string ToString ()
		{
			return "GetApplicationIdResponse [applicationId=" + applicationId + ", shortApplicationId=" + shortApplicationId + "]";
		}
	}
}
