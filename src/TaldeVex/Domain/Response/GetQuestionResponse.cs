/*
 * Maps a response holding the status and one question element read into XMLQuestion.
 */
using System.Xml.Serialization;
using TaldeVex.Domain.Response.Xml;

namespace TaldeVex.Domain.Response
{
	[XmlRoot("response", Namespace="", IsNullable=false)]
	public class GetQuestionResponse: BaseResponse
	{
		private XMLQuestion question;
		
		public GetQuestionResponse()
		{
			
		}
		
		[XmlElement("question")]
		public XMLQuestion Question
		{
			get { return question; }
			set { question = value; }
		}

		/// <summary>
		/// Status and Question run together with no separator.
		/// </summary>
		public override string ToString ()
		{
			return "GetQuestionResponse [" + Status + Question + "]";
		}
		
	}
}
