/*
 * Maps the children of a status element onto typed properties for XmlSerializer, which fills them
 * through the public constructor and the setters matched by the [XmlElement] names. Missing
 * elements leave strings null, flags false and CorrectAnswer at 0. The class does not override
 * ToString, so logging it prints only the type name.
 */
using System.Xml.Serialization;

namespace TaldeVex.Domain.Response.Xml
{
    public class XMLStatus
    {
        private string returnCode;
        private string description;
        /// <summary>
        /// Kept as raw text; no conversion to a number or a time happens here.
        /// </summary>
        private string retryPeriod;
        private bool answerCorrect;
        /// <summary>
        /// An int here, unlike the string correctAnswer in XMLQuestion, so non-numeric text fails
        /// deserialization.
        /// </summary>
        private int correctAnswer;
        private bool answer1Correct;
        private bool answer2Correct;
        private bool answer3Correct;

        public XMLStatus () {}

        [XmlElement("returnCode")]
        public string ReturnCode { get { return returnCode; } set { returnCode = value; } }

        [XmlElement("description")]
        public string Description { get { return description; } set { description = value; } }

        [XmlElement("retryPeriod")]
        public string RetryPeriod { get { return retryPeriod; } set { retryPeriod = value; } }

        [XmlElement("answerCorrect")]
        public bool AnswerCorrect { get { return answerCorrect; } set { answerCorrect = value; } }

        [XmlElement("correctAnswer")]
        public int CorrectAnswer { get { return correctAnswer; } set { correctAnswer = value; } }

        [XmlElement("answer1Correct")]
        public bool Answer1Correct { get { return answer1Correct; } set { answer1Correct = value; } }

        [XmlElement("answer2Correct")]
        public bool Answer2Correct { get { return answer2Correct; } set { answer2Correct = value; } }

        [XmlElement("answer3Correct")]
        public bool Answer3Correct { get { return answer3Correct; } set { answer3Correct = value; } }
    }
}
