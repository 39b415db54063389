/*
 * Serves per-question data and timing for a game instance, looking each question up through the
 * game controller on every call rather than holding its own copy. Most public methods read one
 * field of that Question. The rest derive timestamps by adding millisecond durations to
 * QuestionStart, decrypt question text in place, fetch and cache prize and picture assets, merge
 * server updates into the stored question, and build and submit player answers. Answers are first
 * persisted through the player controller and then, for non-symmetric games only, posted through
 * the asymmetric game flow controller. CalculateQuestionsTimings must run before the time getters
 * can return non-null values for questions whose start the server has not supplied.
 */
#define LOG_WARNING
#define LOG_DEBUG
#define LOG_INFO
#define LOG_ERROR

using System;
using TaldeVex.Domain.Exception;
using TaldeVex.Domain.Model;
using TaldeVex.Core.Tools;

namespace TaldeVex.Core.Controller
{
	public class QuestionController : BaseController
	{
		/// <summary>
		/// Config key whose text value is handed to QuestionDecrypter as its key material in
		/// TryDecryptQuestion.
		/// </summary>
		private const string CONFIG_KEY_DECRYPTION_KEYS = "QuestionController.DecryptionKeys";

		public QuestionController ()
		{
		}

		public override void Initialize()
		{
			CoreLogger.LogInfo (this, "Initializing");
		}
		
		public Question GetQuestion(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			// Every per-question getter funnels through here, so a missing game instance or
			// sequence number fails inside GameInstance.GetQuestion before any field is read.
			return GetGameInstance (gameInstanceId).GetQuestion (questionSequenceNumber);
		}

		private GameInstance GetGameInstance(GameInstanceId gameInstanceId)
		{
			return ControllerRepository.GetGameControllerInstance ().GetGameInstance (gameInstanceId);
		}

		public DateTime? GetQuestionStartTime(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).QuestionStart;
		}
		
		public DateTime? GetRevealStartTime(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).RevealStart;
		}
	
		public DateTime? GetQuestionEndTime(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{			
			// With no start time there is no base to add durations to, so null is returned instead
			// of a guessed time.
			DateTime? questionStart = GetQuestion(gameInstanceId, questionSequenceNumber).QuestionStart;
			if (!questionStart.HasValue)
			{
				return null;			
			}
			GameInstance gameInstance = GetGameInstance(gameInstanceId);
			Question question = gameInstance.GetQuestion (questionSequenceNumber);
			// End time is start plus the full length from GetQuestionLength, so it equals the
			// start that CalculateQuestionsTimings gives the next question.
			long questionLength = GetQuestionLength(question);
			DateTime? questionEndTime = questionStart.Value.AddMilliseconds(questionLength);
			return questionEndTime;
		}

		public DateTime? GetPostAnswerTime(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			Question question = GetQuestion(gameInstanceId, questionSequenceNumber);
			CoreLogger.LogDebug (this, "Trying to compute postAnswerTime for Question " + question + "]");

			DateTime? questionStart = question.QuestionStart;

			if (!questionStart.HasValue)
			{
				return null;			
			}
			// Sums the phases up to and including the answer phase. For example, no pre-page and
			// no prize, with PreQuestion 2000, GetReady 3000, Question 10000 and Answer 5000,
			// gives 20000 ms, so a 12:00:00 start yields 12:00:20.
			long start2PostAnswerTime = 0L;
			if (question.HasPrePage) {
				start2PostAnswerTime +=question.PrePageDuration;
			}
			start2PostAnswerTime +=question.PreQuestionDuration;
			if (question.HasPrize) {
				start2PostAnswerTime +=question.PrizeDuration;
			}
			start2PostAnswerTime +=question.QuestionGetReadyDuration;
			start2PostAnswerTime +=question.QuestionDuration;
			start2PostAnswerTime +=question.AnswerDuration;

			DateTime? postAnswerTime = questionStart.Value.AddMilliseconds(start2PostAnswerTime);
			return postAnswerTime;
		}

		public DateTime? GetCheckSuccessTime(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			Question question = GetQuestion(gameInstanceId, questionSequenceNumber);
			// Built on GetPostAnswerTime, so it is null exactly when QuestionStart is unset.
			DateTime? postAnswerTime = GetPostAnswerTime(gameInstanceId, questionSequenceNumber);
			
			if (!postAnswerTime.HasValue)
			{
				return null;			
			}
			long start2CheckSuccessTime = 0L;
			// Adds the checking and calculation phases. With the example above plus 1000 and 1000,
			// the result is 12:00:22.
			start2CheckSuccessTime += question.CheckingAnswerDuration;
			start2CheckSuccessTime += question.CalcAnswerDuration;

			DateTime? checkSuccessTime = postAnswerTime.Value.AddMilliseconds(start2CheckSuccessTime);
			return checkSuccessTime;
		}

		public QuestionType GetQuestionType(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).QuestionType;
		}
		
		public string GetQuestionText(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).QuestionText;
		}
		
		public string GetAnswer1Text(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).Answer1Text;
		}
		
		public string GetAnswer2Text(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).Answer2Text;
		}
	
		public string GetAnswer3Text(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).Answer3Text;
		}

		public Answer GetCorrectAnswer(GameInstanceId gameInstanceId, int questionSequenceNumber) 
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).CorrectAnswer;
		}

		public bool? GetCheckSuccess(GameInstanceId gameInstanceId, int questionSequenceNumber, DateTime gameStartTime)
		{
			// The stored player answer is looked up by game, question and game start time, so an
			// answer from another start of the same game instance is not found here.
			Answer playerAnswer = ControllerRepository.GetPlayerControllerInstance ().GetPlayerAnswer (gameInstanceId, questionSequenceNumber, gameStartTime);

			if (playerAnswer == null) {
				return null;

			}
			// Null means the answer exists but Success has not been set on it yet. Callers get
			// null for both this case and a missing answer.
			if (!playerAnswer.Success.HasValue) {
				return null;
			}
			CoreLogger.LogDebug (this, "CheckSuccess [gameInstanceId=" + gameInstanceId + 
						                                 ",questionSequenceNumber=" + questionSequenceNumber + 
						                                 "] Result=" + playerAnswer.Success);
			return playerAnswer.Success;
		}

		public Asset GetQuestionImage(GameInstanceId gameInstanceId, int questionSequenceNumber) 
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).QuestionImage;
		}
		
		public int GetAnswersCorrectCount(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{				
			return GetQuestion(gameInstanceId, questionSequenceNumber).AnswersCorrectCount;	
		}
	
		/// <summary>
		/// Returns true if the question is already plain or was decrypted now. Returns false only
		/// for a null question or a missing game start time. Decryption errors surface as a
		/// QuestionDecryptionException.
		/// </summary>
		public bool TryDecryptQuestionIfRequired(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			Question question = GetQuestion (gameInstanceId, questionSequenceNumber);
			
			if (question == null) 
			{
				CoreLogger.LogError (this, "Question is null. Cannot pregress.");
				return false;
			}
			
			if (!question.Encrypted) 
			{
				CoreLogger.LogInfo (this, "Question already decrypted.");		
				return true;
			}
	
			// The game start time from the game controller is part of the decryption input, so the
			// same text decrypted with a different start time gives a different result.
			return TryDecryptQuestion(gameInstanceId, questionSequenceNumber, ControllerRepository.GetGameControllerInstance().GetGameStartTimeForDecryption(gameInstanceId));			
		}
		
		private bool TryDecryptQuestion(GameInstanceId gameInstanceId, int questionSequenceNumber, DateTime? gameStartTime)
		{
			string textError;
			
			Question question = GetQuestion (gameInstanceId, questionSequenceNumber);
			CoreLogger.LogDebug (this, "Trying to decrypt " + question + " using [gameStartTime" + gameStartTime + "]");

			if ((question == null)||(!gameStartTime.HasValue)) 
			{
				textError = "Question or GameStartTime is null. Cannot pregress.";
				CoreLogger.LogError (this, textError);
				return false;
			}

			try 
			{
				// Call Decrypter with known key.
				string keysString = ControllerRepository.GetConfigControllerInstance().GetConfigValueText(CONFIG_KEY_DECRYPTION_KEYS);
				QuestionDecrypter decrypter = new QuestionDecrypter(keysString);
				// The start time is converted to epoch time before use, so the decrypter receives
				// a numeric time and not a DateTime.
				string decryptedText = decrypter.Decrypt(question.QuestionText, DateTimeUtils.GetEpochTime(gameStartTime.Value));
				CoreLogger.LogDebug (this, "Question Text Decrypted Successfully. Decrypted Text is [" + decryptedText + "]");

				
				// decryptedText consists of the following tokens.
				//( QuestionText, AnswerChoice1, AnswerChoice2, AnswerChoice3, EliminatorAnswer, AnswerCorrect1, AnswerCorrect2, AnswerCorrect3)
				string[] tokens = decryptedText.Split('|');
				// This branch only logs. Execution carries on into the length checks below, which
				// leave all fields unchanged when there are fewer than four tokens.
				if (tokens == null || tokens.Length == 0)
				{
					textError = "Error during decrypting. Decrypted text returned zero tokens";
					CoreLogger.LogError (this, textError);
				}

				int tokensLen = tokens.Length;
				// Four or more tokens update the question text and the three answer texts. Any
				// tokens beyond that are read only by the next block.
				if (tokensLen > 3)
				{
					question.QuestionText = tokens[0];
					question.Answer1Text = tokens[1];
					question.Answer2Text = tokens[2];
					question.Answer3Text = tokens[3];
				}
				
				// Eight or more tokens also replace CorrectAnswer with a new Answer built from
				// tokens 4 to 7. Int32.Parse and Boolean.Parse throw FormatException on bad input,
				// which is not an ApplicationException, so it is not caught below.
				if (tokensLen > 7) 
				{
					question.CorrectAnswer = new Answer();
					question.CorrectAnswer.EliminatorAnswer = Int32.Parse(tokens[4]);
					question.CorrectAnswer.Answer1Correct = Boolean.Parse(tokens[5]);
					question.CorrectAnswer.Answer2Correct = Boolean.Parse(tokens[6]);
					question.CorrectAnswer.Answer3Correct = Boolean.Parse(tokens[7]);
				}

				// Mark as decrypted.
				question.Encrypted = false;
				
			}
			catch (ApplicationException e)
			{
				textError = "Error during decrypting question text. Exception [" + e.Message + "]";
				CoreLogger.LogError(this, textError, e);
				// The original exception is kept as the inner exception so the cause stays visible
				// to the caller.
				throw new QuestionDecryptionException(textError,e);
			}

			return true;
		}
		
		/// <summary>
		/// Fills the fields that identify the answer (config, group, instance, sequence number and
		/// game start time) from the current game instance. Callers set the choice fields
		/// afterwards.
		/// </summary>
		public Answer CreateAnswer(GameInstanceId gameInstanceId, int questionSequenceNumber, long timeTaken)
		{
			Answer answer = new Answer ();

			answer.TimeTaken = timeTaken;

			GameInstance gameInstance = GetGameInstance(gameInstanceId);
			answer.GameConfigId = gameInstance.GameConfigId;
			answer.GameGroupId = gameInstance.GameGroupId;
			answer.GameInstanceId = gameInstance.GameInstanceId;
			answer.QuestionSequenceNumber = questionSequenceNumber;
			answer.GameStartTime = gameInstance.GameStartTime;

			return answer;
		}
		
		public void PostMultichoiceAnswer(GameInstanceId gameInstanceId, int questionSequenceNumber, bool answer1Correct, bool answer2Correct, bool answer3Correct)
		{
			// Multichoice answers are always recorded with timeTaken 0. Only eliminator answers
			// carry a caller-supplied time.
			Answer answer = CreateAnswer(gameInstanceId, questionSequenceNumber, 0L);
			answer.Answer1Correct = answer1Correct;
			answer.Answer2Correct = answer2Correct;
			answer.Answer3Correct = answer3Correct;
			PostAnswer (gameInstanceId, questionSequenceNumber, answer);
		}
		

		public void PostEliminatorAnswer(GameInstanceId gameInstanceId, int questionSequenceNumber, int eliminatorAnswer, long timeTaken)
		{
			
			Answer answer = CreateAnswer(gameInstanceId, questionSequenceNumber, timeTaken);
			answer.EliminatorAnswer = eliminatorAnswer;
			
			PostAnswer(gameInstanceId, questionSequenceNumber, answer);
		}

		private void PostAnswer(GameInstanceId gameInstanceId, int questionSequenceNumber, Answer answer)
		{
			CoreLogger.LogInfo (this, "PostAnswer [gameInstanceId=" + gameInstanceId + ", QuestionSequenceNumber=" + questionSequenceNumber + ", answer=" + answer + "]");

			// persist answer first
			PlayerController playerController = ControllerRepository.GetPlayerControllerInstance ();
			// The answer is persisted before any server post, so it is stored locally even when
			// the game lookup below fails or the post is skipped.
			playerController.PersistPlayerAnswer (answer);

			// post to server
			GameInstance gameInstance = ControllerRepository.GetGameControllerInstance ().GetGameInstance(gameInstanceId);
			if (gameInstance == null) {
				string textError = "Game with gameInstanceId=[" + gameInstanceId + "] Cannot be null";
				ControllerRepository.GetCoreControllerInstance().SendError(textError, true);
			} else {
			
				// Symmetric games get no post from here. Only non-symmetric games are sent through
				// the asymmetric flow controller.
				if (!gameInstance.Symmetric) {			
					ControllerRepository.GetAsymmetricGameFlowControllerInstance ().PostAnswer (gameInstanceId, questionSequenceNumber, answer);
				}
			}
		}
		
		public Asset GetQuestionPrizeAsset(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			CoreLogger.LogDebug (this, "Getting Prize Asset for [gameInstanceId=" + gameInstanceId + ", questionSequenceNumber=" + questionSequenceNumber + "]");	

			Question question = GetQuestion(gameInstanceId, questionSequenceNumber);
			// A question without a Prize has no prize asset, so null is returned without logging
			// an error.
			if (question == null || question.Prize == null) {
				CoreLogger.LogInfo (this, "Cannot download prize asset. Question or Question Prize is null");
				return null;
			}

			// Check in cache.
			if (question.Prize.PrizeAsset != null) {
				CoreLogger.LogInfo (this, "Prize Asset found in cache");
				return question.Prize.PrizeAsset;
			}

			byte[] assetBytes = null;
			Asset asset = null;
			try {
				DeviceSize deviceSize = ControllerRepository.GetConfigControllerInstance().GetDeviceSize();
				string assetUrlString;
				switch (deviceSize)
				{
				case DeviceSize.High: assetUrlString = question.Prize.PrizeAssetHighUrl; break;
				case DeviceSize.Medium: assetUrlString = question.Prize.PrizeAssetMidUrl; break;
				// Low and any unrecognised device size both fall back to the low-resolution URL.
				case DeviceSize.Low:
				default:
					assetUrlString = question.Prize.PrizeAssetLowUrl;
					break;
				}

				if (string.IsNullOrEmpty(assetUrlString))
				{
					CoreLogger.LogError (this, "Cannot download prize asset. Prize Asset url is null");
					return null;
				}

				GameController gameController = ControllerRepository.GetGameControllerInstance();
				// Practice games load the asset from bundled resources by URL string. Other games
				// download raw bytes from the server and wrap them as an image.
				if (gameController.IsPracticeGame(gameInstanceId)) {
					asset = ControllerRepository.GetDataControllerInstance().GetAssetFromResources(assetUrlString);
				} else {
					assetBytes = ControllerRepository.GetDataControllerInstance().GetAssetFromServer(assetUrlString);
					if (assetBytes != null) {
						asset = new Asset(assetUrlString, AssetType.IMAGE, assetBytes);
					}
				}
			} 
			catch (ApplicationException ex)
			{ 
				// Only ApplicationException is handled. The method then returns null and caches
				// nothing, so a later call tries the download again.
				CoreLogger.LogWarning(this,"Error downloading prize asset. Exception is ["+ex.Message+"]");
			}

			if (asset != null) {
				question.Prize.PrizeAsset = asset;
			}
			return asset;
		}

		public Asset GetQuestionPictureAsset(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			CoreLogger.LogDebug (this, "Getting Picture Asset for [gameInstanceId=" + gameInstanceId + ", questionSequenceNumber=" + questionSequenceNumber + "]");	

			Question question = GetQuestion(gameInstanceId, questionSequenceNumber);
			// Unlike the prize path, a missing question here is logged as an error.
			if (question == null) {
				CoreLogger.LogError (this, "Cannot download Picture asset. Question is null");
				return null;
			}

			// Check in cache.
			if (question.QuestionImage != null) {
				CoreLogger.LogInfo (this, "Image Asset found in cache");
				return question.QuestionImage;
			}

			byte[] assetBytes = null;
			Asset asset = null;
			try {
				DeviceSize deviceSize = ControllerRepository.GetConfigControllerInstance().GetDeviceSize();
				string assetUrlString;
				switch (deviceSize)
				{
				case DeviceSize.High: assetUrlString = question.QuestionAssetHighUrl; break;
				case DeviceSize.Medium: assetUrlString = question.QuestionAssetMidUrl; break;
				case DeviceSize.Low: assetUrlString = question.QuestionAssetLowUrl; break;
				// Any device size outside the three known values uses the low-resolution URL, the
				// same as Low.
				default: assetUrlString = question.QuestionAssetLowUrl; break;
				}

				if (string.IsNullOrEmpty(assetUrlString))
				{
					CoreLogger.LogError (this, "Cannot download picture asset. Picture Asset url is null");
					return null;
				}

				GameController gameController = ControllerRepository.GetGameControllerInstance();
				// Uses the same practice and server split as GetQuestionPrizeAsset, but the result
				// is stored in QuestionImage.
				if (gameController.IsPracticeGame(gameInstanceId)) {
					asset = ControllerRepository.GetDataControllerInstance().GetAssetFromResources(assetUrlString);
				} else {
					assetBytes = ControllerRepository.GetDataControllerInstance().GetAssetFromServer(assetUrlString);
					if (assetBytes != null) {
						asset = new Asset(assetUrlString, AssetType.IMAGE, assetBytes);
					}
				}
			} 
			catch (ApplicationException ex)
			{ 
				CoreLogger.LogWarning(this,"Error downloading picture asset. Exception is ["+ex.Message+"]");
			}
			
			// A null result leaves QuestionImage unset, so the next call retries the load.
			if (asset != null) {
				question.QuestionImage = asset;
			}
			return asset;
		}
		
		/// <summary>
		/// Merges server-sent fields into the stored question, matched by
		/// questionData.QuestionSequenceNumber. Durations other than PyramidsSummaryPageDuration,
		/// along with Encrypted, CorrectAnswer and the prize data, are not copied and keep their
		/// current values.
		/// </summary>
		public void UpdateQuestionData(GameInstanceId gameInstanceId, Question questionData)
		{
			Question question = GetQuestion(gameInstanceId, questionData.QuestionSequenceNumber);
			
			if (question == null) {
				String textError = "Internal error. Game (gameInstanceId=" + gameInstanceId + ") has no question " + questionData.QuestionSequenceNumber;
				// A server update for an unknown question is reported through the core controller
				// and the rest of the merge is skipped.
				ControllerRepository.GetCoreControllerInstance().SendError(textError, true);
				return;
			}
			question.Answer1Text = questionData.Answer1Text;
			question.Answer2Text = questionData.Answer2Text; 
			question.Answer3Text = questionData.Answer3Text;
			question.AnswersCorrectCount = questionData.AnswersCorrectCount;
			question.HasQuestion = questionData.HasQuestion;
			question.HasReveal = questionData.HasReveal;
			question.NextPullDelay = questionData.NextPullDelay;
			question.QuestionId = questionData.QuestionId;
			question.PyramidNumber = questionData.PyramidNumber;
			
			// The server is the ultimate bottom line for the start time.
			if (questionData.QuestionStart.HasValue) {
				question.QuestionStart = questionData.QuestionStart;
			}
			
			// QuestionText is overwritten while the Encrypted flag is left as it is. The flag must
			// match what the server sends, or TryDecryptQuestionIfRequired will misjudge whether
			// to decrypt.
			question.QuestionText = questionData.QuestionText;
			question.QuestionAssetHighUrl = questionData.QuestionAssetHighUrl;
			question.QuestionAssetMidUrl = questionData.QuestionAssetMidUrl;
			question.QuestionAssetLowUrl = questionData.QuestionAssetLowUrl;
			
			// As with QuestionStart, a missing server value keeps the locally calculated
			// RevealStart.
			if (questionData.RevealStart.HasValue) {
				question.RevealStart = questionData.RevealStart;
			}
			
			question.PyramidsSummaryPageDuration = questionData.PyramidsSummaryPageDuration;
			
			question.HasPyramid = questionData.HasPyramid;
			question.PyramidNumber = questionData.PyramidNumber;
		}
		
		/// <summary>
		/// Chains start times through the questions in index order. Question 0 starts at
		/// firstQuestionStart, and each later question starts at the previous start plus
		/// GetQuestionLength of the previous question. The loop stops at the first synced question.
		/// </summary>
		public static void CalculateQuestionsTimings(GameInstance gameInstance, DateTime firstQuestionStart)
		{
			int questionsCount = gameInstance.GetQuestionsCount();
			for (int i = 0; i < questionsCount; i++)
			{
				Question question = gameInstance.GetQuestion(i);
				if (question.Synced)
				{
					// We can't accept starts/ends of questions that are synced!
					break;	// Will not recalculate for all questions that were already synced...
				}
				else
				{
					DateTime startTime;
					if (i==0) 
					{
						startTime = firstQuestionStart;
					}
					else 
					{
						// Safe to read Value here: the loop only reaches index i after setting
						// QuestionStart on every earlier question without breaking. For example,
						// if question 0 starts at 20:00:00 and lasts 28000 ms, question 1 starts
						// at 20:00:28.
						Question prevQuestion = gameInstance.GetQuestion(i-1);
						startTime = prevQuestion.QuestionStart.Value.AddMilliseconds(GetQuestionLength(prevQuestion));
					}
					
					question.QuestionStart = startTime;
					CoreLogger.LogInfo("QuestionController", "Calculated the QuestionStartTime Successfully for " + question);
					
					// RevealStart is the offset through the checking-success phase, so it excludes
					// ResultDuration and the final confirm or pyramid page that GetQuestionLength
					// adds.
					long preAnswerDuration = 0L;

					if (question.HasPrePage) {
						preAnswerDuration +=question.PrePageDuration;
					}
					if (question.HasPrize) {
						preAnswerDuration +=question.PrizeDuration;
					}
					preAnswerDuration +=question.PreQuestionDuration;					
					preAnswerDuration +=question.QuestionGetReadyDuration;
					preAnswerDuration +=question.QuestionDuration;
					preAnswerDuration +=question.AnswerDuration;

					preAnswerDuration +=question.CheckingAnswerDuration;
					preAnswerDuration +=question.CalcAnswerDuration;
					preAnswerDuration +=question.CheckingSuccessDuration;

					question.RevealStart = startTime.AddMilliseconds(preAnswerDuration);

					CoreLogger.LogDebug("QuestionController", "Calculated timings for question [gameIntanceId=" + gameInstance.GameInstanceId + 
					                    ",questionSequenceNumber=" + question.QuestionSequenceNumber + 
					                    "] QuestionStart=" + question.QuestionStart + 
					                    " RevealStart=" + question.RevealStart);				
				}
			}
		}
	
		
		/// <summary>
		/// Total length in milliseconds of one question, from pre-page to the end of the result
		/// screens. For example, no pre-page, no prize, PreQuestion 2000, GetReady 3000, Question
		/// 10000, Answer 5000, CheckingAnswer 1000, Calc 1000, CheckingSuccess 1000, Result 3000
		/// and ResultConfirm 2000 give 28000.
		/// </summary>
		public static long GetQuestionLength(Question question)
		{
			long length = 0L;
			
			if (question.HasPrePage) {
				length +=question.PrePageDuration;
			}            
			
			if (question.HasPrize) {
				length +=question.PrizeDuration;
			}
			
			length +=question.PreQuestionDuration;	
			
			length +=question.QuestionGetReadyDuration;
			length +=question.QuestionDuration;
			length +=question.AnswerDuration;
			
			length +=question.CheckingAnswerDuration;
			length +=question.CalcAnswerDuration;					
			
			length +=question.CheckingSuccessDuration;
			length +=question.ResultDuration;
			// The last screen is either the pyramid summary page or the result confirmation page,
			// never both, so only one of the two durations is added.
			if (question.HasPyramid) {
				length +=question.PyramidsSummaryPageDuration;
			}
			else {
				length +=question.ResultConfirmDuration;
			}
			
			return length;
		}

		public int GetQuestionDuration(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).QuestionDuration;
		}

		public int GetAnswerDuration(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).AnswerDuration;
		}

		public int GetCheckingAnswerDuration(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).CheckingAnswerDuration;
		}

		public int GetCalcAnswerDuration(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).CalcAnswerDuration;
		}
				
		public int GetCheckingSuccessDuration(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).CheckingSuccessDuration;
		}

		public int GetResultDuration(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).ResultDuration;
		}

		public int GetResultConfirmDuration(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).ResultConfirmDuration;
		}

		public int GetQuestionGetReadyDuration(GameInstanceId gameInstanceId, int questionSequenceNumber) 
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).QuestionGetReadyDuration;
		}

		public int GetPyramidsSummaryPageDuration(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).PyramidsSummaryPageDuration;
		}

		public bool GetHasPrePage(GameInstanceId gameInstanceId, int questionSequenceNumber) 
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).HasPrePage;
		}

		public bool GetHasQuestion(GameInstanceId gameInstanceId, int questionSequenceNumber) 
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).HasQuestion;
		}

		public string GetPrePageMessage(GameInstanceId gameInstanceId, int questionSequenceNumber) 
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).PrePageMessage;
		}

		public int GetPrePageDuration(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).PrePageDuration;
		}

		public bool GetLive(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).Live;
		}

		public string GetPreQuestionDescription(GameInstanceId gameInstanceId, int questionSequenceNumber) 
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).PreQuestionDescription;
		}

		public int GetPreQuestionDuration(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).PreQuestionDuration;
		}

		public int GetPrizeDuration(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).PrizeDuration;
		}

		public bool GetHasPrize(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).HasPrize;
		}		

		public bool GetSafe(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).Safe;

		}		

		public Prize GetPrize(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).Prize;
		}

	}
}
