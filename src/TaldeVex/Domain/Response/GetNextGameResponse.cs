/*
 * Maps the next-game document into four sections, global game config, wakeups, themes and
 * questions, each read into its own XML type alongside the inherited status.
 */
using TaldeVex.Domain.Response.Xml;
using System.Xml.Serialization;

namespace TaldeVex.Domain.Response
{
	/// <summary>
	/// The root element here is ctxml, not response, so a document with any other root will not
	/// deserialize into this type.
	/// </summary>
	[XmlRoot("ctxml", Namespace="", IsNullable=false)]
	public class GetNextGameResponse: BaseResponse
	{
		private XMLGlobalGameConfig globalGameConfig;
		private XMLWakeups wakeups;
		private XMLThemes themes;
		private XMLQuestions questions;
		
		public GetNextGameResponse()
		{
			
		}
		
		[XmlElement("globalGameConfig")]
		public XMLGlobalGameConfig GlobalGameConfig
		{
			get { return globalGameConfig; }
			set { globalGameConfig = value; }
		}		
		
		[XmlElement("wakeups")]
		public XMLWakeups Wakeups
		{
			get { return wakeups; }
			set { wakeups = value; }
		}
		
		[XmlElement("themes")]
		public XMLThemes Themes
		{
			get { return themes; }
			set { themes = value; }
		}
		
		[XmlElement("questions")]
		public XMLQuestions Questions
		{
			get { return questions; }
			set { questions = value; }
		}

		/// <summary>
		/// Status is left out of this text.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[GetNextGameResponse: GlobalGameConfig={0}, Wakeups={1}, Themes={2}, Questions={3}]", GlobalGameConfig, Wakeups, Themes, Questions);
		}
	}
}
