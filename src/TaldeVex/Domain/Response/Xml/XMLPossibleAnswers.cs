/*
 * Holds exactly three answer texts read from "answer1", "answer2" and "answer3". There is no list,
 * so an "answer4" element is skipped as unknown, and a missing element leaves its property null.
 */
using System.Xml.Serialization;


namespace TaldeVex.Domain.Response.Xml 
{ 
	public class XMLPossibleAnswers 
	{ 
		string answer1;

		string answer2;

		string answer3;

		public XMLPossibleAnswers() {}

		[XmlElement("answer1")]
		public string Answer1{
			get {
				return answer1;
			}
			set {
				answer1 = value;
			}
		}

		[XmlElement("answer2")]
		public string Answer2{
			get {
				return answer2;
			}
			set {
				answer2 = value;
			}
		}

		[XmlElement("answer3")]
		public string Answer3{
			get {
				return answer3;
			}
			set {
				answer3 = value;
			}
		}
		
		public override string ToString ()
		{
			return string.Format ("[XMLPossibleAnswers: Answer1={0}, Answer2={1}, Answer3={2}]", Answer1, Answer2, Answer3);
		}
	}
} 
