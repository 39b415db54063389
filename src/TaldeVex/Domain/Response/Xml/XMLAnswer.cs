/*
 * Holds the answerStatus block of a check-success response: whether the given answer was right,
 * the correct answer as an integer, and one flag for each of three answers.
 */
using System.Xml.Serialization;

namespace TaldeVex.Domain.Response.Xml
{
	/// <summary>
	/// Answer.
	/// </summary>
	public class XMLAnswer
	{
		private bool answerCorrect;
		private int correctAnswer;
		private bool answer1Correct;
		private bool answer2Correct;
		private bool answer3Correct;
		
		public XMLAnswer()
		{
			
		}
		
		[XmlElement("answerCorrect")]
		public bool AnswerCorrect
		{
			get { return answerCorrect; }
			set { answerCorrect = value; }
		}
		
		/// <summary>
		/// This int and the three flags are read separately, and the code does not check that they
		/// agree.
		/// </summary>
		[XmlElement("correctAnswer")]
		public int CorrectAnswer
		{
			get { return correctAnswer; }
			set { correctAnswer = value; }
		}
		
		[XmlElement("answer1Correct")]
		public bool Answer1Correct
		{
			get { return answer1Correct; }
			set { answer1Correct = value; }
		}
		
		[XmlElement("answer2Correct")]
		public bool Answer2Correct
		{
			get { return answer2Correct; }
			set { answer2Correct = value; }
		}
		
		[XmlElement("answer3Correct")]
		public bool Answer3Correct
		{
			get { return answer3Correct; }
			set { answer3Correct = value; }
		}

		/// <summary>
		/// Fields absent from the XML print as False or 0.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[XMLAnswer: AnswerCorrect={0}, CorrectAnswer={1}, Answer1Correct={2}, Answer2Correct={3}, Answer3Correct={4}]", AnswerCorrect, CorrectAnswer, Answer1Correct, Answer2Correct, Answer3Correct);
		}
	}
}
