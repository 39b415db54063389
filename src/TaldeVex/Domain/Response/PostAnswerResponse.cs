using System.Xml.Serialization;

namespace TaldeVex.Domain.Response
{
	/// <summary>
	/// Post answer response.
	/// </summary>
	[XmlRoot("response", Namespace="", IsNullable=false)]
	public class PostAnswerResponse: BaseResponse
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PostAnswerResponse"/> class.
		/// </summary>
		public PostAnswerResponse ()
		{
		}
	}
}
