/*
 * Maps an SMS info response with short code, keyword and message body, using the same element
 * names as the SMS fields of GetClientStatusResponse.
 */
using System.Xml.Serialization;

namespace TaldeVex.Domain.Response
{
	/// <summary>
	/// SMS info response.
	/// </summary>
	[XmlRoot("response", Namespace="", IsNullable=false)]
	public class GetPsmsInfoResponse: BaseResponse
	{
		private string smsShortCode;
		private string smsKeyword;	
		private string smsMessageBody;
		
		/// <summary>
		/// There is no ToString override, so BaseResponse's version shows only Status.
		/// </summary>
		public GetPsmsInfoResponse()
		{
		}
		
		[XmlElement("smsShortCode")]
		public string SmsShortCode
		{
			get { return smsShortCode; }
			set { smsShortCode = value; }
		}
		
		[XmlElement("smsKeyword")]
		public string SmsKeyword
		{
			get { return smsKeyword; }
			set { smsKeyword = value; }
		}
		
		[XmlElement("smsMessageBody")]
		public string SmsMessageBody
		{
			get { return smsMessageBody; }
			set { smsMessageBody = value; }
		}
	}
}
