/*
 * Holds one question record read by System.Xml.Serialization.XmlSerializer. The serializer calls
 * the public parameterless constructor, then each public property setter whose [XmlElement] name
 * matches a child element. Only the private fields behind those properties get filled. Elements
 * absent from the input leave strings and the two nested objects null, and numbers and flags at 0
 * or false. ToString renders every mapped property in one bracketed line.
 */
using System.Xml.Serialization;

namespace TaldeVex.Domain.Response.Xml
{
    /// <summary>
    /// The class has no [XmlRoot], so when read directly its root element must be named
    /// XMLQuestion; inside XMLQuestions it appears instead as repeated question elements.
    /// </summary>
    public class XMLQuestion
    {
        private string questionText;
        private long questionId;
        /// <summary>
        /// A nested element mapped to its own type; null when the possibleAnswers element is
        /// missing.
        /// </summary>
        private XMLPossibleAnswers possibleAnswers;
        private int questionSequenceNumber;
        private string questionType;
        /// <summary>
        /// The duration fields are plain integers copied from the XML, with no unit conversion or
        /// range check here; a value outside the int range makes deserialization fail.
        /// </summary>
        private int questionDuration;
        private int answerDuration;
        private int checkingAnswerDuration;
        private int calcAnswerDuration;
        private int checkingSuccessDuration;
        private int resultDuration;
        private int resultConfirmDuration;
        private int questionGetReadyDuration;
        private int pyramidsSummaryPageDuration;
        private string questionAssetLowUrl;
        private string questionAssetMidUrl;
        private string questionAssetHighUrl;
        /// <summary>
        /// Kept as a string here, while XMLStatus maps its correctAnswer element to an int.
        /// </summary>
        private string correctAnswer;
        /// <summary>
        /// Boolean elements follow XML Schema rules, so only true, false, 1 or 0 are accepted; any
        /// other text fails deserialization.
        /// </summary>
        private bool answer1Correct;
        private bool answer2Correct;
        private bool answer3Correct;
        private bool hasPrePage;
        private string prePageMessage;
        private int prePageDuration;
        private string preQuestionDescription;
        private int preQuestionDuration;
        private bool live;
        private bool safe;
        /// <summary>
        /// NextPullDelay and QuestionDataPeriod are long while the other durations are int, so they
        /// accept larger values.
        /// </summary>
        private long nextPullDelay;
        private bool hasReveal;
        /// <summary>
        /// Start times stay as the raw element text; nothing in this class parses or validates
        /// them.
        /// </summary>
        private string revealStart;
        private bool hasQuestion;
        private string questionStart;
        private bool synced;
        private long questionDataPeriod;
        private int prizeDuration;
        private bool hasPrize;
        private string prizeTitle;
        private string prizeDescription;
        private string prizeImageUrlLow;
        private string prizeImageUrlMed;
        private string prizeImageUrlHigh;
        private string prizeId;
        private bool hasPyramid;
        /// <summary>
        /// A string rather than a number, so any text in pyramidNumber is kept as it is.
        /// </summary>
        private string pyramidNumber;
        private XMLPrize prize;

        /// <summary>
        /// XmlSerializer requires this public parameterless constructor; without it the type cannot
        /// be deserialized.
        /// </summary>
        public XMLQuestion ()
        {
        }

        [XmlElement("questionText")]
        public string QuestionText { get { return questionText; } set { questionText = value;} }

        /// <summary>
        /// A long, so a non-numeric questionId fails deserialization instead of defaulting to 0.
        /// </summary>
        [XmlElement("questionId")]
        public long QuestionId { get { return questionId; } set { questionId = value;} }

        [XmlElement("possibleAnswers")]
        public XMLPossibleAnswers PossibleAnswers { get { return possibleAnswers; } set { possibleAnswers = value;} }

        [XmlElement("questionSequenceNumber")]
        public int QuestionSequenceNumber { get { return questionSequenceNumber; } set { questionSequenceNumber = value;} }

        [XmlElement("questionType")]
        public string QuestionType { get { return questionType; } set { questionType = value;} }

        [XmlElement("questionDuration")]
        public int QuestionDuration { get { return questionDuration; } set { questionDuration = value;} }

        [XmlElement("answerDuration")]
        public int AnswerDuration { get { return answerDuration; } set { answerDuration = value;} }

        [XmlElement("checkingAnswerDuration")]
        public int CheckingAnswerDuration { get { return checkingAnswerDuration; } set { checkingAnswerDuration = value;} }

        [XmlElement("calcAnswerDuration")]
        public int CalcAnswerDuration { get { return calcAnswerDuration; } set { calcAnswerDuration = value;} }

        [XmlElement("checkingSuccessDuration")]
        public int CheckingSuccessDuration { get { return checkingSuccessDuration; } set { checkingSuccessDuration = value;} }

        [XmlElement("resultDuration")]
        public int ResultDuration { get { return resultDuration; } set { resultDuration = value;} }

        [XmlElement("resultConfirmDuration")]
        public int ResultConfirmDuration { get { return resultConfirmDuration; } set { resultConfirmDuration = value;} }

        [XmlElement("questionGetReadyDuration")]
        public int QuestionGetReadyDuration { get { return questionGetReadyDuration; } set { questionGetReadyDuration = value;} }

        [XmlElement("pyramidsSummaryPageDuration")]
        public int PyramidsSummaryPageDuration { get { return pyramidsSummaryPageDuration; } set { pyramidsSummaryPageDuration = value;} }

        [XmlElement("questionAssetLowUrl")]
        public string QuestionAssetLowUrl { get { return questionAssetLowUrl; } set { questionAssetLowUrl = value;} }

        [XmlElement("questionAssetMidUrl")]
        public string QuestionAssetMidUrl { get { return questionAssetMidUrl; } set { questionAssetMidUrl = value;} }

        [XmlElement("questionAssetHighUrl")]
        public string QuestionAssetHighUrl { get { return questionAssetHighUrl; } set { questionAssetHighUrl = value;} }

        [XmlElement("correctAnswer")]
        public string CorrectAnswer { get { return correctAnswer; } set { correctAnswer = value;} }

        [XmlElement("answer1Correct")]
        public bool Answer1Correct { get { return answer1Correct; } set { answer1Correct = value;} }

        [XmlElement("answer2Correct")]
        public bool Answer2Correct { get { return answer2Correct; } set { answer2Correct = value;} }

        [XmlElement("answer3Correct")]
        public bool Answer3Correct { get { return answer3Correct; } set { answer3Correct = value;} }

        /// <summary>
        /// The element is prePage while the property is HasPrePage; renaming either side breaks the
        /// match, and the flag then stays false.
        /// </summary>
        [XmlElement("prePage")]
        public bool HasPrePage { get { return hasPrePage; } set { hasPrePage = value;} }

        [XmlElement("prePageMessage")]
        public string PrePageMessage { get { return prePageMessage; } set { prePageMessage = value;} }

        [XmlElement("prePageDuration")]
        public int PrePageDuration { get { return prePageDuration; } set { prePageDuration = value;} }

        /// <summary>
        /// These element names carry an extra Page that the property names drop.
        /// </summary>
        [XmlElement("preQuestionPageDescription")]
        public string PreQuestionDescription { get { return preQuestionDescription; } set { preQuestionDescription = value;} }

        [XmlElement("preQuestionPageDuration")]
        public int PreQuestionDuration { get { return preQuestionDuration; } set { preQuestionDuration = value;} }

        [XmlElement("live")]
        public bool Live { get { return live; } set { live = value;} }

        [XmlElement("safe")]
        public bool Safe { get { return safe; } set { safe = value;} }

        [XmlElement("nextPullDelay")]
        public long NextPullDelay { get { return nextPullDelay; } set { nextPullDelay = value;} }

        [XmlElement("hasReveal")]
        public bool HasReveal { get { return hasReveal; } set { hasReveal = value;} }

        [XmlElement("revealStart")]
        public string RevealStart { get { return revealStart; } set { revealStart = value;} }

        [XmlElement("hasQuestion")]
        public bool HasQuestion { get { return hasQuestion; } set { hasQuestion = value;} }

        [XmlElement("questionStart")]
        public string QuestionStart { get { return questionStart; } set { questionStart = value;} }

        /// <summary>
        /// Read from the synchronized element, not synced.
        /// </summary>
        [XmlElement("synchronized")]
        public bool Synced { get { return synced; } set { synced = value;} }

        [XmlElement("questionDataPeriod")]
        public long QuestionDataPeriod { get { return questionDataPeriod; } set { questionDataPeriod = value;} }

        [XmlElement("prizeDuration")]
        public int PrizeDuration { get { return prizeDuration; } set { prizeDuration = value;} }

        /// <summary>
        /// Read from the prizeQuestion element.
        /// </summary>
        [XmlElement("prizeQuestion")]
        public bool HasPrize { get { return hasPrize; } set { hasPrize = value;} }

        [XmlElement("hasPyramid")]
        public bool HasPyramid { get { return hasPyramid; } set { hasPyramid = value;} }

        [XmlElement("pyramidNumber")]
        public string PyramidNumber { get { return pyramidNumber; } set { pyramidNumber = value;} }

        /// <summary>
        /// A nested prize object; null when the prize element is absent, and then shown as empty
        /// text in ToString.
        /// </summary>
        [XmlElement("prize")]
        public XMLPrize Prize { get { return prize; } set { prize = value;} }

        public override string ToString ()
        {
            // There are forty placeholders, {0} to {39}, each paired with the argument in the same
            // position. A placeholder whose index has no argument makes string.Format throw
            // FormatException. Null strings and null nested objects print as empty text, and
            // PossibleAnswers and Prize print through their own ToString.
            return string.Format ("[XMLQuestion: QuestionText={0}, QuestionId={1}, PossibleAnswers={2}, QuestionSequenceNumber={3}, QuestionType={4}, QuestionDuration={5}, AnswerDuration={6}, CheckingAnswerDuration={7}, CalcAnswerDuration={8}, CheckingSuccessDuration={9}, ResultDuration={10}, ResultConfirmDuration={11}, QuestionGetReadyDuration={12}, PyramidsSummaryPageDuration={13}, QuestionAssetLowUrl={14}, QuestionAssetMidUrl={15}, QuestionAssetHighUrl={16}, CorrectAnswer={17}, Answer1Correct={18}, Answer2Correct={19}, Answer3Correct={20}, HasPrePage={21}, PrePageMessage={22}, PrePageDuration={23}, PreQuestionDescription={24}, PreQuestionDuration={25}, Live={26}, Safe={27}, NextPullDelay={28}, HasReveal={29}, RevealStart={30}, HasQuestion={31}, QuestionStart={32}, Synced={33}, QuestionDataPeriod={34}, PrizeDuration={35}, HasPrize={36}, HasPyramid={37}, PyramidNumber={38}, Prize={39}]", QuestionText, QuestionId, PossibleAnswers, QuestionSequenceNumber, QuestionType, QuestionDuration, AnswerDuration, CheckingAnswerDuration, CalcAnswerDuration, CheckingSuccessDuration, ResultDuration, ResultConfirmDuration, QuestionGetReadyDuration, PyramidsSummaryPageDuration, QuestionAssetLowUrl, QuestionAssetMidUrl, QuestionAssetHighUrl, CorrectAnswer, Answer1Correct, Answer2Correct, Answer3Correct, HasPrePage, PrePageMessage, PrePageDuration, PreQuestionDescription, PreQuestionDuration, Live, Safe, NextPullDelay, HasReveal, RevealStart, HasQuestion, QuestionStart, Synced, QuestionDataPeriod, PrizeDuration, HasPrize, HasPyramid, PyramidNumber, Prize);
        }
    }
}
