using System;

namespace TaldeVex.Domain.Model
{
  /// <summary>
  /// Represents a question in the system
  /// </summary>
  [Serializable]
  public class Question : System.Runtime.Serialization.ISerializable
  {
    #region Fields
    /// <summary>
    /// Like Prize, Question writes no version entry, and all 45 fields are read without checks. Any
    /// new field needs a version scheme or a guarded read, or older saved questions stop loading.
    /// </summary>
    private string questionText;
    private long questionId;
    private long gameGroupId;
    private long gameConfigId;
    /// <summary>
    /// gameInstanceId, correctAnswer, prize and questionImage are saved as nested objects, so their
    /// types must be serializable too.
    /// </summary>
    private GameInstanceId gameInstanceId;
    private string answer1Text;
    private string answer2Text;
    private string answer3Text;
    private int questionSequenceNumber;
    /// <summary>
    /// Saved as its int value, so the QuestionType numbers must not change.
    /// </summary>
    private QuestionType questionType;
    /// <summary>
    /// No duration is checked for sign or range in this class. Whatever is set is saved and
    /// restored as is.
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
    /// May be null. A null is written and read back as null.
    /// </summary>
    private Answer correctAnswer;
    private bool hasPrePage;
    private string prePageMessage;
    private int prePageDuration;
    private string preQuestionDescription;
    private int preQuestionDuration;
    private bool live;
    private bool safe;
    private long nextPullDelay;
    private bool hasReveal;
    /// <summary>
    /// A null start is saved and restored as null, and a set time comes back as the same DateTime.
    /// hasReveal is a separate field, and this class does not keep the two in step.
    /// </summary>
    private DateTime? revealStart;
    private bool hasQuestion;
    /// <summary>
    /// Same nullable round trip as revealStart. hasQuestion is likewise set independently.
    /// </summary>
    private DateTime? questionStart;
    /// <summary>
    /// Saved with the question, so a restored question keeps whatever synced value it had.
    /// </summary>
    private bool synced;
    private long questionDataPeriod;
    private int prizeDuration;
    /// <summary>
    /// Set independently of prize. A true here does not mean prize is non-null, because this class
    /// does not check.
    /// </summary>
    private bool hasPrize;
    private Prize prize;
    private bool hasPyramid;
    private int pyramidNumber;
    private int answersCorrectCount;
    private Asset questionImage;
    private bool encrypted;
    #endregion

    #region Constructors

    /// <summary>
    /// Default constructor
    /// </summary>
    public Question()
    {
    }

    /// <summary>
    /// Creates a question from binary deserialization
    /// </summary>
    public Question(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
      // Reads go by key, so their order need not match GetObjectData. Every key must exist, or
      // GetValue throws and the whole question fails to restore.
      questionText = (string)info.GetValue("questionText", typeof(string));
      questionId = (long)info.GetValue("questionId", typeof(long));
      gameGroupId = (long)info.GetValue("gameGroupId", typeof(long));
      gameConfigId = (long)info.GetValue("gameConfigId", typeof(long));
      gameInstanceId = (GameInstanceId)info.GetValue("gameInstanceId", typeof(GameInstanceId));
      answer1Text = (string)info.GetValue("answer1Text", typeof(string));
      answer2Text = (string)info.GetValue("answer2Text", typeof(string));
      answer3Text = (string)info.GetValue("answer3Text", typeof(string));
      questionSequenceNumber = (int)info.GetValue("questionSequenceNumber", typeof(int));
      // Stored as an int. The cast does not check that the number is a defined QuestionType.
      questionType = (QuestionType)((int)info.GetValue("questionType", typeof(int)));
      questionDuration = (int)info.GetValue("questionDuration", typeof(int));
      answerDuration = (int)info.GetValue("answerDuration", typeof(int));
      checkingAnswerDuration = (int)info.GetValue("checkingAnswerDuration", typeof(int));
      calcAnswerDuration = (int)info.GetValue("calcAnswerDuration", typeof(int));
      checkingSuccessDuration = (int)info.GetValue("checkingSuccessDuration", typeof(int));
      resultDuration = (int)info.GetValue("resultDuration", typeof(int));
      resultConfirmDuration = (int)info.GetValue("resultConfirmDuration", typeof(int));
      questionGetReadyDuration = (int)info.GetValue("questionGetReadyDuration", typeof(int));
      pyramidsSummaryPageDuration = (int)info.GetValue("pyramidsSummaryPageDuration", typeof(int));
      questionAssetLowUrl = (string)info.GetValue("questionAssetLowUrl", typeof(string));
      questionAssetMidUrl = (string)info.GetValue("questionAssetMidUrl", typeof(string));
      questionAssetHighUrl = (string)info.GetValue("questionAssetHighUrl", typeof(string));
      correctAnswer = (Answer)info.GetValue("correctAnswer", typeof(Answer));
      hasPrePage = (bool)info.GetValue("hasPrePage", typeof(bool));
      prePageMessage = (string)info.GetValue("prePageMessage", typeof(string));
      prePageDuration = (int)info.GetValue("prePageDuration", typeof(int));
      preQuestionDescription = (string)info.GetValue("preQuestionDescription", typeof(string));
      preQuestionDuration = (int)info.GetValue("preQuestionDuration", typeof(int));
      live = (bool)info.GetValue("live", typeof(bool));
      safe = (bool)info.GetValue("safe", typeof(bool));
      nextPullDelay = (long)info.GetValue("nextPullDelay", typeof(long));
      hasReveal = (bool)info.GetValue("hasReveal", typeof(bool));
      // GetValue returns either a boxed DateTime or null, and the cast to DateTime? accepts both.
      revealStart = (DateTime?)info.GetValue("revealStart", typeof(DateTime?));
      hasQuestion = (bool)info.GetValue("hasQuestion", typeof(bool));
      questionStart = (DateTime?)info.GetValue("questionStart", typeof(DateTime?));
      synced = (bool)info.GetValue("synced", typeof(bool));
      questionDataPeriod = (long)info.GetValue("questionDataPeriod", typeof(long));
      prizeDuration = (int)info.GetValue("prizeDuration", typeof(int));
      hasPrize = (bool)info.GetValue("hasPrize", typeof(bool));
      prize = (Prize)info.GetValue("prize", typeof(Prize));
      hasPyramid = (bool)info.GetValue("hasPyramid", typeof(bool));
      pyramidNumber = (int)info.GetValue("pyramidNumber", typeof(int));
      answersCorrectCount = (int)info.GetValue("answersCorrectCount", typeof(int));
      questionImage = (Asset)info.GetValue("questionImage", typeof(Asset));
      // Only the flag is stored. Nothing in this class encrypts or decrypts any field.
      encrypted = (bool)info.GetValue("encrypted", typeof(bool));
    }
    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the current count in the question that indicates the number 
    /// of correct answers. Each call to receiveEvent toggles a bit where
    /// each 1 in the bit means the user gave a correct answer.
    /// To find the total number of correct answers, count the number of 1 bits in
    /// the bit series.
    /// </summary>
    public int AnswersCorrectCount
    {
      get { return answersCorrectCount; }
      set { answersCorrectCount = value; }
    }

    /// <summary>
    /// The question image
    /// </summary>
    public Asset QuestionImage
    {
      get { return questionImage; }
      set { questionImage = value; }
    }

    /// <summary>
    /// Gets or sets the question text. This should not be null for subtype NORMAL questions.
    /// </summary>
    public string QuestionText
    {
      get { return questionText; }
      set { questionText = value; }
    }

    /// <summary>
    /// Gets or sets the question Id. Should not be null for subtype NORMAL questions.
    /// </summary>
    public long QuestionId
    {
      get { return questionId; }
      set { questionId = value; }
    }

    /// <summary>
    /// Gets or sets the game group Id
    /// </summary>
    public long GameGroupId
    {
      get { return gameGroupId; }
      set { gameGroupId = value; }
    }

    /// <summary>
    /// Gets or sets the game config id - the config id should be 0 on the first day of the game.
    /// This should not be null for subtype NORMAL questions
    /// </summary>
    public long GameConfigId
    {
      get { return gameConfigId; }
      set { gameConfigId = value; }
    }

    /// <summary>
    /// Gets or sets the game instance Id
    /// </summary>
    public GameInstanceId GameInstanceId
    {
      get { return gameInstanceId; }
      set { gameInstanceId = value; }
    }

    /// <summary>
    /// Gets or sets the text of answer 1. This could be null if the answer is an image.
    /// </summary>
    public string Answer1Text
    {
      get { return answer1Text; }
      set { answer1Text = value; }
    }

    /// <summary>
    /// Gets or sets the text of answer 2. This could be null if the answer is an image.
    /// </summary>
    public string Answer2Text
    {
      get { return answer2Text; }
      set { answer2Text = value; }
    }

    /// <summary>
    /// Gets or sets the text of answer 3. This could be null if the answer is an image.
    /// </summary>
    public string Answer3Text
    {
      get { return answer3Text; }
      set { answer3Text = value; }
    }

    /// <summary>
    /// Gets or sets the sequence order in the question array. for subtype NORMAL questions
    /// this should be 0 to 1 less than number of questions (q1 - q14)
    /// </summary>
    public int QuestionSequenceNumber
    {
      get { return questionSequenceNumber; }
      set { questionSequenceNumber = value; }
    }

    /// <summary>
    /// Gets or sets the question type - This should not be null for subtype NORMAL questions
    /// </summary>
    public QuestionType QuestionType
    {
      get { return questionType; }
      set { questionType = value; }
    }

    /// <summary>
    /// Gets or sets the time duration in milliseconds that a user has to answer the question.
    /// </summary>
    public int QuestionDuration
    {
      get { return questionDuration; }
      set { questionDuration = value; }
    }

    /// <summary>
    /// Gets or sets the time duration in milliseconds that the user has to answer the question
    /// </summary>
    public int AnswerDuration
    {
      get { return answerDuration; }
      set { answerDuration = value; }
    }

    /// <summary>
    /// Gets or sets the duration to show the checking answer page (not currently used)
    /// </summary>
    public int CheckingAnswerDuration
    {
      get { return checkingAnswerDuration; }
      set { checkingAnswerDuration = value; }
    }

    /// <summary>
    /// Gets or sets the duration to show the calculated answer page
    /// </summary>
    public int CalcAnswerDuration
    {
      get { return calcAnswerDuration; }
      set { calcAnswerDuration = value; }
    }

    /// <summary>
    /// Gets or sets the duration to show the successful checking answer page - not currently used
    /// </summary>
    public int CheckingSuccessDuration
    {
      get { return checkingSuccessDuration; }
      set { checkingSuccessDuration = value; }
    }

    /// <summary>
    /// Gets or sets the duration to show the results of the question
    /// </summary>
    public int ResultDuration
    {
      get { return resultDuration; }
      set { resultDuration = value; }
    }

    /// <summary>
    /// Gets or sets the duration to show the confirmation of your prize for getting an answer correctly
    /// </summary>
    public int ResultConfirmDuration
    {
      get { return resultConfirmDuration; }
      set { resultConfirmDuration = value; }
    }

    /// <summary>
    /// Gets or sets the duration to show the 'get ready' page
    /// </summary>
    public int QuestionGetReadyDuration
    {
      get { return questionGetReadyDuration; }
      set { questionGetReadyDuration = value; }
    }

    /// <summary>
    /// Gets or sets the pyramids summary page duration
    /// </summary>
    public int PyramidsSummaryPageDuration
    {
      get { return pyramidsSummaryPageDuration; }
      set { pyramidsSummaryPageDuration = value; }
    }

    /// <summary>
    /// Gets or sets the URL to the LOW asset
    /// </summary>
    public string QuestionAssetLowUrl
    {
      get { return questionAssetLowUrl; }
      set { questionAssetLowUrl = value; }
    }

    /// <summary>
    /// Gets or sets the URL to the MID asset
    /// </summary>
    public string QuestionAssetMidUrl
    {
      get { return questionAssetMidUrl; }
      set { questionAssetMidUrl = value; }
    }

    /// <summary>
    /// Gets or sets the URL to the HIGH asset
    /// </summary>
    public string QuestionAssetHighUrl
    {
      get { return questionAssetHighUrl; }
      set { questionAssetHighUrl = value; }
    }

    /// <summary>
    /// Gets or sets the correct answer. This can be null per API spec
    /// </summary>
    public Answer CorrectAnswer
    {
      get { return correctAnswer; }
      set { correctAnswer = value; }
    }

    /// <summary>
    /// Gets or sets whether there is a pre page
    /// </summary>
    public bool HasPrePage
    {
      get { return hasPrePage; }
      set { hasPrePage = value; }
    }

    /// <summary>
    /// Gets or sets the message to show to the user on the pre page. This can be null per API spec
    /// </summary>
    public string PrePageMessage
    {
      get { return prePageMessage; }
      set { prePageMessage = value; }
    }

    /// <summary>
    /// Gets or sets the duration the user has to answer the question (default 60 seconds),
    /// much like resultConfirmDuration it is broken out so that it can be modified independent
    /// of binary release if events are missed.
    /// </summary>
    public int PrePageDuration
    {
      get { return prePageDuration; }
      set { prePageDuration = value; }
    }

    /// <summary>
    /// Gets or sets the pre question description
    /// </summary>
    public string PreQuestionDescription
    {
      get { return preQuestionDescription; }
      set { preQuestionDescription = value; }
    }

    /// <summary>
    /// Gets or sets the pre question duration
    /// </summary>
    public int PreQuestionDuration
    {
      get { return preQuestionDuration; }
      set { preQuestionDuration = value; }
    }

    /// <summary>
    /// Gets or sets whether the question is in "Live" mode
    /// </summary>
    public bool Live
    {
      get { return live; }
      set { live = value; }
    }

    /// <summary>
    /// Gets or sets whether the question is "Safe" to answer (no cheaters cheating)
    /// </summary>
    public bool Safe
    {
      get { return safe; }
      set { safe = value; }
    }

    /// <summary>
    /// Gets or sets the next time a question pull should occur (as per server setting)
    /// </summary>
    public long NextPullDelay
    {
      get { return nextPullDelay; }
      set { nextPullDelay = value; }
    }

    /// <summary>
    /// Gets or sets whether the question needs to show the reveal page
    /// </summary>
    public bool HasReveal
    {
      get { return hasReveal; }
      set { hasReveal = value; }
    }

    /// <summary>
    /// Gets or sets the start time to show the reveal page
    /// </summary>
    public DateTime? RevealStart
    {
      get { return revealStart; }
      set { revealStart = value; }
    }

    /// <summary>
    /// Gets or sets whether the question needs to show the question page
    /// </summary>
    public bool HasQuestion
    {
      get { return hasQuestion; }
      set { hasQuestion = value; }
    }

    /// <summary>
    /// Gets or sets the time at which to start the question
    /// </summary>
    public DateTime? QuestionStart
    {
      get { return questionStart; }
      set { questionStart = value; }
    }

    /// <summary>
    /// Gets or sets whether the player has been synchronized with the server 
    /// before showing the question. (This isn't the same as the 'synced' flag
    /// of PlayerState though.
    /// </summary>
    public bool Synced
    {
      get { return synced; }
      set { synced = value; }
    }

    /// <summary>
    /// Gets or sets the period to cache the question information (not really used at the moment)
    /// </summary>
    public long QuestionDataPeriod
    {
      get { return questionDataPeriod; }
      set { questionDataPeriod = value; }
    }

    /// <summary>
    /// Gets or sets the duration of the prize
    /// </summary>
    public int PrizeDuration
    {
      get { return prizeDuration; }
      set { prizeDuration = value; }
    }

    /// <summary>
    /// Gets or sets whether this question has a prize to show 
    /// </summary>
    public bool HasPrize
    {
      get { return hasPrize; }
      set { hasPrize = value; }
    }

    /// <summary>
    /// Gets or sets the prize to show
    /// </summary>
    public Prize Prize
    {
      get { return prize; }
      set { prize = value; }
    }

    /// <summary>
    /// Gets or sets whether this question has a pyramid summary attached to it
    /// </summary>
    public bool HasPyramid
    {
      get { return hasPyramid; }
      set { hasPyramid = value; }
    }

    /// <summary>
    /// Gets or sets the pyramid number to show
    /// </summary>
    public int PyramidNumber
    {
      get { return pyramidNumber; }
      set { pyramidNumber = value; }
    }

    /// <summary>
    /// Gets or sets whether the question is encrypted (supposedly it is.)
    /// </summary>
    public bool Encrypted
    {
      get { return encrypted; }
      set { encrypted = value; }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Populates a SerializationInfo with the data needed to serialize the target object.
    /// </summary>
    /// <param name="info">The System.Runtime.Serialization.SerializationInfo to populate with data.</param>
    /// <param name="context">The destination (see System.Runtime.Serialization.StreamingContext) for this serialization.</param>
    public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
      // Every key here must match the constructor's name exactly. A renamed key fails on load as a
      // missing name.
      info.AddValue("questionText", questionText, typeof(String));
      info.AddValue("questionId", questionId, typeof(long));
      info.AddValue("gameGroupId", gameGroupId, typeof(long));
      info.AddValue("gameConfigId", gameConfigId, typeof(long));
      info.AddValue("gameInstanceId", gameInstanceId, typeof(GameInstanceId));
      info.AddValue("answer1Text", answer1Text, typeof(String));
      info.AddValue("answer2Text", answer2Text, typeof(String));
      info.AddValue("answer3Text", answer3Text, typeof(String));
      info.AddValue("questionSequenceNumber", questionSequenceNumber, typeof(Int32));
      // Written as an int to match the int read in the constructor.
      info.AddValue("questionType", (int)questionType, typeof(Int32));
      info.AddValue("questionDuration", questionDuration, typeof(Int32));
      info.AddValue("answerDuration", answerDuration, typeof(Int32));
      info.AddValue("checkingAnswerDuration", checkingAnswerDuration, typeof(Int32));
      info.AddValue("calcAnswerDuration", calcAnswerDuration, typeof(Int32));
      info.AddValue("checkingSuccessDuration", checkingSuccessDuration, typeof(Int32));
      info.AddValue("resultDuration", resultDuration, typeof(Int32));
      info.AddValue("resultConfirmDuration", resultConfirmDuration, typeof(Int32));
      info.AddValue("questionGetReadyDuration", questionGetReadyDuration, typeof(Int32));
      info.AddValue("pyramidsSummaryPageDuration", pyramidsSummaryPageDuration, typeof(Int32));
      info.AddValue("questionAssetLowUrl", questionAssetLowUrl, typeof(String));
      info.AddValue("questionAssetMidUrl", questionAssetMidUrl, typeof(String));
      info.AddValue("questionAssetHighUrl", questionAssetHighUrl, typeof(String));
      info.AddValue("correctAnswer", correctAnswer, typeof(Answer));
      info.AddValue("hasPrePage", hasPrePage, typeof(bool));
      info.AddValue("prePageMessage", prePageMessage, typeof(String));
      info.AddValue("prePageDuration", prePageDuration, typeof(Int32));
      info.AddValue("preQuestionDescription", preQuestionDescription, typeof(String));
      info.AddValue("preQuestionDuration", preQuestionDuration, typeof(Int32));
      info.AddValue("live", live, typeof(bool));
      info.AddValue("safe", safe, typeof(bool));
      info.AddValue("nextPullDelay", nextPullDelay, typeof(long));
      info.AddValue("hasReveal", hasReveal, typeof(bool));
      // A null start time is written as null.
      info.AddValue("revealStart", revealStart, typeof(DateTime?));
      info.AddValue("hasQuestion", hasQuestion, typeof(bool));
      info.AddValue("questionStart", questionStart, typeof(DateTime?));
      info.AddValue("synced", synced, typeof(bool));
      info.AddValue("questionDataPeriod", questionDataPeriod, typeof(long));
      info.AddValue("prizeDuration", prizeDuration, typeof(Int32));
      info.AddValue("hasPrize", hasPrize, typeof(bool));
      info.AddValue("prize", prize, typeof(Prize));
      info.AddValue("hasPyramid", hasPyramid, typeof(bool));
      info.AddValue("pyramidNumber", pyramidNumber, typeof(Int32));
      info.AddValue("answersCorrectCount", answersCorrectCount, typeof(Int32));
      info.AddValue("questionImage", questionImage, typeof(Asset));
      info.AddValue("encrypted", encrypted, typeof(bool));
    }

    /// <summary>
    /// Converts this object to a string representation.
    /// </summary>
    public override string ToString()
    {
      // The format has 45 placeholders, {0} to {44}, in the same order as the 45 arguments. A new
      // field needs both a placeholder and an argument, and a placeholder past the last argument
      // throws FormatException. Null arguments print as empty.
      return string.Format("[Question: questionText={0}, questionId={1}, gameGroupId={2}, gameConfigId={3}, gameInstanceId={4}, answer1Text={5}, answer2Text={6}, answer3Text={7}, questionSequenceNumber={8}, questionType={9}, questionDuration={10}, answerDuration={11}, checkingAnswerDuration={12}, calcAnswerDuration={13}, checkingSuccessDuration={14}, resultDuration={15}, resultConfirmDuration={16}, questionGetReadyDuration={17}, pyramidsSummaryPageDuration={18}, questionAssetLowUrl={19}, questionAssetMidUrl={20}, questionAssetHighUrl={21}, correctAnswer={22}, hasPrePage={23}, prePageMessage={24}, prePageDuration={25}, preQuestionDescription={26}, preQuestionDuration={27}, live={28}, safe={29}, nextPullDelay={30}, hasReveal={31}, revealStart={32}, hasQuestion={33}, questionStart={34}, synced={35}, questionDataPeriod={36}, prizeDuration={37}, hasPrize={38}, prize={39}, hasPyramid={40}, pyramidNumber={41}, answersCorrectCount={42}, questionImage={43}, encrypted={44}]", questionText, questionId, gameGroupId, gameConfigId, gameInstanceId, answer1Text, answer2Text, answer3Text, questionSequenceNumber, questionType, questionDuration, answerDuration, checkingAnswerDuration, calcAnswerDuration, checkingSuccessDuration, resultDuration, resultConfirmDuration, questionGetReadyDuration, pyramidsSummaryPageDuration, questionAssetLowUrl, questionAssetMidUrl, questionAssetHighUrl, correctAnswer, hasPrePage, prePageMessage, prePageDuration, preQuestionDescription, preQuestionDuration, live, safe, nextPullDelay, hasReveal, revealStart, hasQuestion, questionStart, synced, questionDataPeriod, prizeDuration, hasPrize, prize, hasPyramid, pyramidNumber, answersCorrectCount, questionImage, encrypted);
    }
    #endregion
  }
}
