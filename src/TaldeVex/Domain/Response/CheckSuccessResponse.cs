using System;
using TaldeVex.Domain.Response.Xml;
using System.Xml.Serialization;

namespace TaldeVex.Domain.Response
{
	/// <summary>
	/// Check success response.
	/// </summary>
	[XmlRoot("response", Namespace="", IsNullable=false)]
	public class CheckSuccessResponse: BaseResponse
	{
		/// <summary>
		/// Either field stays null when its element is missing from the reply.
		/// </summary>
		private XMLQuestion question;
		/// <summary>
		/// The answer is read from &lt;answerStatus&gt;, not &lt;answer&gt;, so renaming the
		/// property leaves the binding unchanged.
		/// </summary>
		private XMLAnswer answer;

		/// <summary>
		/// Initializes a new instance of the <see cref="CheckSuccessResponse"/> class.
		/// </summary>
		public CheckSuccessResponse ()
		{
		}
		
		/// <summary>
		/// Gets or sets the question.
		/// </summary>
		/// <value>The question.</value>
		[XmlElement("question")]
		public XMLQuestion Question
		{
			get { return question; }
			set { question = value; }
		}
		
		/// <summary>
		/// Gets or sets the answer.
		/// </summary>
		/// <value>The answer.</value>
		[XmlElement("answerStatus")]
		public XMLAnswer Answer
		{
			get { return answer; }
			set { answer = value; }
		}

		/// <summary>
		/// To String.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[CheckSuccessResponse: Status={0}, Question={1}, AnswerStatus={2}]", Status, Question, Answer);
		}
	}
}
