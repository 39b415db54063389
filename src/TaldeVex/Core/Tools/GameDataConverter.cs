/*
 * Converts deserialized XML game configuration objects into the domain model, and formats a
 * player's answer for sending back. TransferAllData is the entry point. It copies the global
 * config onto a new GameInstance and derives its GameInstanceId. It then builds the endgame,
 * question, theme and wakeup arrays through the public Parse methods, which map text codes to
 * enums through the private type parsers and the string constants above. The object parsers return
 * null for null input, and ParseWakeup also returns null when StartTime is missing. The
 * text-to-enum mappers fall back to an Unknown, None or SCHEDULED member for unmatched text.
 */
using System;
using System.Collections.Generic;
using TaldeVex.Core.HTTP;
using TaldeVex.Domain.Exception;
using TaldeVex.Domain.Model;
using TaldeVex.Domain.Response.Xml;
using System.Text;

namespace TaldeVex.Core.Tools
{
	public class GameDataConverter
	{
		/// <summary>
		/// Question type codes as they appear in the XML. ParseQuestionType matches them exactly
		/// and case-sensitively, and text2, text2_abc and picture2 lead to types for which
		/// GetAnswersCorrectCount returns 2.
		/// </summary>
		private const string QUESTION_TYPE_TEXT_MULTICHOICE			= "text";
		private const string QUESTION_TYPE_TEXT_MULTICHOICE2			= "text2";
		private const string QUESTION_TYPE_TEXT_MULTICHOICE_ABC		= "text_abc";
		private const string QUESTION_TYPE_TEXT_MULTICHOICE2_ABC		= "text2_abc";
		private const string QUESTION_TYPE_TEXT_PICTURE				= "picture";
		private const string QUESTION_TYPE_TEXT_PICTURE2				= "picture2";
		private const string QUESTION_TYPE_TEXT_ELIMINATOR			= "eliminator";
		
		/// <summary>
		/// The theme and wakeup constants both hold "nextGame". Each is matched only in its own
		/// switch, so the same text maps to ThemeType.NextGame or WakeupType.NextGame depending on
		/// which parser sees it.
		/// </summary>
		private const string THEME_TYPE_TEXT_CURRENTGAME			= "currentGame";
		private const string THEME_TYPE_TEXT_NEXTGAME				= "nextGame";
		
		private const string WAKEUP_TYPE_TEXT_NEXTGAME				= "nextGame";		
		private const string WAKEUP_TYPE_TEXT_PREGAME					= "preGame";
			
		private const string TRIGGER_STATE_TEXT_HASPAID				= "hasPaid";		
		private const string TRIGGER_STATE_TEXT_HASNOTPAID			= "hasNotPaid";
		
		private const string GAME_TYPE_TEXT_SCHEDULED					= "SCHEDULED";
		private const string GAME_TYPE_TEXT_ORCHESTRATED				= "ORCHESTRATED";
		private const string GAME_TYPE_TEXT_ONDEMAND					= "ONDEMAND";
		
		private const string GAME_MODE_TEXT_NONE						= "NONE";		
		private const string GAME_MODE_TEXT_LIVE						= "LIVE";
		private const string GAME_MODE_TEXT_PRERECORDED				= "PRERECORDED";
		private const string GAME_MODE_TEXT_STATIC					= "STATIC";
		private const string GAME_MODE_TEXT_DYNAMIC					= "DYNAMIC";

		private const string GAME_CATEGORY_TEXT_NONE					= "NONE";
		private const string GAME_CATEGORY_TEXT_CSCHALLENGE			= "CSChallenge";
		private const string GAME_CATEGORY_TEXT_CSCOMPETITION			= "CSCompetition";
		/// <summary>
		/// Category codes keep their XML spelling, and ParseGameCategory maps these two to the
		/// CinimeCompetition and CinimeOndemand members.
		/// </summary>
		private const string GAME_CATEGORY_TEXT_CINIMECOMPETITION		= "ElvatorCompetition";
		private const string GAME_CATEGORY_TEXT_CINIMEONDEMAND		= "ElvatorOndemand";

		/// <summary>
		/// Tag passed to every CoreLogger call in this class.
		/// </summary>
		private static readonly String LOG_CLASSNAME = "GameDataConverter";
		
		/// <summary>
		/// Parses and creates a new GameInstance object with all the xml info in it
		/// </summary>
		public static GameInstance TransferAllData(XMLGlobalGameConfig globalGameConfig, XMLEndgame xmlEndgame, XMLWakeups xmlWakeups, XMLThemes xmlThemes, XMLQuestions xmlQuestions)
		{
			// Stays null when no global config is given, and null is returned. In that case the
			// endgame, questions, themes and wakeups are ignored even if they are present.
			GameInstance gameInstance = null;
			if (globalGameConfig != null)
			{
				gameInstance = new GameInstance();
				gameInstance.Encrypted						= globalGameConfig.Encrypted;
                gameInstance.FreeGame						= globalGameConfig.FreeGame;
                gameInstance.GameConfigId					= globalGameConfig.GameConfigId;				
                // Each string timestamp from the config is converted with
                // DateTimeUtils.ConvertToDateTime, which is passed a label for that field
                // alongside the text.
                gameInstance.GameEndTime					= DateTimeUtils.ConvertToDateTime(globalGameConfig.GameEnd,			"globalGameConfig.GameEndTime");
                gameInstance.GameGroupId					= globalGameConfig.GameGroupId;
                gameInstance.GameId							= globalGameConfig.GameId;
                gameInstance.GameStartTime					= DateTimeUtils.ConvertToDateTime(globalGameConfig.GameStart,		"globalGameConfigGameStart");
                gameInstance.HasEndgameSequence				= globalGameConfig.HasEndgameSequence;
                gameInstance.InfoUrl						= globalGameConfig.InfoUrl;
                gameInstance.JoinGameDuration				= globalGameConfig.JoinGameDuration;
                gameInstance.JoinGameEndTime				= DateTimeUtils.ConvertToDateTime(globalGameConfig.JoinGameEnd,		"globalGameConfigJoinGameEnd");
                gameInstance.JoinGameStartTime				= DateTimeUtils.ConvertToDateTime(globalGameConfig.JoinGameStart,	"globalGameConfigJoinGameStartTime");
                gameInstance.MissedGameMessage				= globalGameConfig.MissedGameMessage;	
                gameInstance.NoGameScheduledMessage			= globalGameConfig.NoGameScheduledMessage;
                gameInstance.PayGameEndTime					= DateTimeUtils.ConvertToDateTime(globalGameConfig.PayGameEnd,		"globalGameConfigPayGameEndTime");
                gameInstance.PayGameStartTime				= DateTimeUtils.ConvertToDateTime(globalGameConfig.PayGameStart,	"globalGameConfigPayGameStart");
                gameInstance.PlayerLimit					= globalGameConfig.PlayerLimit;
                gameInstance.PostAnswerExtraTimeAfter		= globalGameConfig.PostAnswerExtraTimeAfter;
                gameInstance.PostGameBlackout				= globalGameConfig.PostGameBlackout;
                gameInstance.PreGameBlackout				= globalGameConfig.PreGameBlackout;
                gameInstance.PreTimeWindowTolerance			= globalGameConfig.PreTimeWindowTolerance;
                gameInstance.ProductId						= globalGameConfig.ProductId;
                gameInstance.PyramidsCount					= globalGameConfig.PyramidsCount;
                gameInstance.QuestionExtraTimeAfter			= globalGameConfig.QuestionExtraTimeAfter;
                gameInstance.ShopUrl						= globalGameConfig.ShopUrl;
                gameInstance.TooLateToDownloadGame			= globalGameConfig.TooLateToDownloadGame;
                gameInstance.TooLateToPayMessage			= globalGameConfig.TooLateToPayMessage;
                gameInstance.UleAccountMobiSite				= globalGameConfig.UleAccountMobiSite;
                gameInstance.OndemandGameId					= globalGameConfig.OndemandGameId;
                // GameMode and GameType are always assigned. Unmatched or null text becomes
                // GameMode.None and GameType.SCHEDULED respectively.
                gameInstance.GameMode						= ParseGameMode(globalGameConfig.GameMode);
				gameInstance.GameType						= ParseGameType(globalGameConfig.GameType);
				// GameCategory is parsed only when text is present. A null or empty category
				// leaves the GameInstance's own default in place, while non-empty unmatched text
				// maps to GameCategory.None.
				string gameCategory							= globalGameConfig.GameCategory;
				if(!string.IsNullOrEmpty(gameCategory))
				{
					gameInstance.GameCategory					= ParseGameCategory(gameCategory);
				}

				gameInstance.Symmetric						= globalGameConfig.Symmetric;
				
				// The instance id must exist before the questions are parsed, because
				// ParseQuestion copies it onto every question. ONDEMAND games key it on
				// OndemandGameId.Value instead of GameId, so an ONDEMAND config must carry an
				// OndemandGameId.
				if (gameInstance.GameType == GameType.ONDEMAND)
				{					
					gameInstance.GameInstanceId 				= GenerateGameInstanceId(gameInstance.OndemandGameId.Value, gameInstance.GameType);
				}
				else
				{
					gameInstance.GameInstanceId 				= GenerateGameInstanceId(gameInstance.GameId, gameInstance.GameType);
				}

				gameInstance.GameStartTimeForDecryption 	= gameInstance.GameStartTime;
				
				if (xmlEndgame != null)
				{
					gameInstance.Endgame					= ParseEndgame(xmlEndgame);
				}
				
				// The questions array has one slot per XML entry, kept in XML order, so index j
				// matches the source position.
				if (xmlQuestions != null && xmlQuestions.Questions != null)
				{
					Question[] questions					= new Question[xmlQuestions.Questions.Count];					
                    int j									= 0;
					foreach (XMLQuestion xmlQuestion in xmlQuestions.Questions)
					{
						questions[j]						= ParseQuestion(xmlQuestion, globalGameConfig.GameGroupId, globalGameConfig.GameConfigId, gameInstance.GameInstanceId);
                        
						// Any live question in a non-symmetric game marks joining as required.
						// This loop only ever sets the flag to true, so one live question is
						// enough, and symmetric games leave JoiningRequired untouched.
						if (!gameInstance.Symmetric && questions[j].Live)
						{
                            gameInstance.JoiningRequired 		= true;
						}
						
						// Transfer the encrypted flag for decoding the correct answer later...
						questions[j].Encrypted				= gameInstance.Encrypted;
						
						j++;
					}
					gameInstance.Questions					= questions;                                                
				}
				
				if (xmlThemes != null && xmlThemes.Themes != null)
				{
					// ThemeUrl is copied only when a Themes list exists. With a null list the
					// whole block is skipped, URL included.
					gameInstance.ThemeUrl					= xmlThemes.ThemeUrl;
					Theme[] themes							= new Theme[xmlThemes.Themes.Count];
					int i									= 0;
					foreach (XMLTheme xmlTheme in xmlThemes.Themes)
					{
						themes[i]							= ParseTheme(xmlTheme);
						i++;
					}
					gameInstance.Themes						= themes;
				}
				
				if (xmlWakeups != null && xmlWakeups.Wakeups != null)
				{
					// A slot stays null for any wakeup that ParseWakeup rejects, such as a null
					// entry or an empty StartTime. The array length always equals the XML count,
					// so consumers must expect null elements.
					Wakeup[] wakeups						= new Wakeup[xmlWakeups.Wakeups.Count];
					int k									= 0;
					foreach (XMLWakeup xmlWakeup in xmlWakeups.Wakeups)
					{
						wakeups[k]							= ParseWakeup(xmlWakeup);
						k++;
					}
					gameInstance.Wakeups					= wakeups;
				}
			}			
			return gameInstance;
		}
		
		/// <summary>
		/// Builds a Wakeup only when the XML has a StartTime. Without one the whole wakeup is
		/// dropped, triggers included, and null is returned.
		/// </summary>
		public static Wakeup ParseWakeup(XMLWakeup xmlWakeup)
		{
			CoreLogger.LogDebug(LOG_CLASSNAME, "Parsing " + xmlWakeup);
			
			if (xmlWakeup != null && !string.IsNullOrEmpty(xmlWakeup.StartTime))
			{
				Wakeup wakeup								= new Wakeup();
				wakeup.ClickUrl								= xmlWakeup.ClickUrl;
				wakeup.ClickUrlLabel						= xmlWakeup.ClickUrlLabel;
				wakeup.ImageUrlHighRes						= xmlWakeup.ImageUrlHighRes;
				wakeup.ImageUrlLowRes						= xmlWakeup.ImageUrlLowRes;
				wakeup.ImageUrlMidRes						= xmlWakeup.ImageUrlMidRes;
				wakeup.LoadSpreadingOffsetInSec				= xmlWakeup.LoadSpreadingOffsetInSec;
				wakeup.MessageLongDescription				= xmlWakeup.MessageLongDescription;
				wakeup.MessageShortDescription				= xmlWakeup.MessageShortDescription;
				wakeup.MessageTitle							= xmlWakeup.MessageTitle;
				wakeup.StartTime							= DateTimeUtils.ConvertToDateTime(xmlWakeup.StartTime, "xmlWakeup.StartTime");
				wakeup.TriggerOffset						= xmlWakeup.TriggerOffset;
				wakeup.WakeupType							= ParseWakeupType(xmlWakeup.WakeupType);
			
				// A null trigger list leaves Triggers unset. Otherwise every XML trigger yields
				// one element, in order, through ParseTrigger.
				if (xmlWakeup.Triggers != null)
				{
					Trigger[] triggers						= new Trigger[xmlWakeup.Triggers.Count];
					int i									= 0;
					foreach (XMLTrigger xmlTrigger in xmlWakeup.Triggers)
					{
						triggers[i]							= ParseTrigger(xmlTrigger);
						i++;
					}
					wakeup.Triggers							= triggers;
				}
				return wakeup;
			}
			return null;
		}
		
		public static Trigger ParseTrigger(XMLTrigger xmlTrigger)
		{
			CoreLogger.LogDebug(LOG_CLASSNAME, "Parsing " + xmlTrigger);
			
			if (xmlTrigger != null)
			{
				// The state text goes through ParseTriggerState, so unmatched or null text becomes
				// TriggerState.Unknown.
				return new Trigger{OffsetInSec = xmlTrigger.OffsetInSec, Text = xmlTrigger.Text, State = ParseTriggerState(xmlTrigger.State)};
			}
			return null;
		}
		
		public static Theme ParseTheme(XMLTheme xmlTheme)
		{
			CoreLogger.LogDebug(LOG_CLASSNAME, "Parsing " + xmlTheme);
		
			if (xmlTheme != null)
			{
				// MinVersion takes the XML VersionNo value. ThemeExpiry uses the non-nullable
				// converter, unlike the question start times.
				return new Theme {
									ThemeName			= xmlTheme.ThemeName,
				                    ThemeExpiry			= DateTimeUtils.ConvertToDateTime(xmlTheme.ThemeExpiry, "xmlTheme.ThemeExpiry"),
				                    MinVersion			= xmlTheme.VersionNo,
			                    	ThemeType			= ParseThemeType(xmlTheme.ThemeType)
								};
			}
			return null;
		}
		
		public static Endgame ParseEndgame(XMLEndgame xmlEndgame)
		{
			CoreLogger.LogDebug(LOG_CLASSNAME, "Parsing " + xmlEndgame);
		
			if (xmlEndgame != null)
			{
				Endgame endgame									= new Endgame();
				// ObjectCloner.CopyTo fills the new Endgame from the XML object, instead of the
				// field-by-field assignments used elsewhere in this class.
				ObjectCloner.CopyTo(xmlEndgame, endgame);
				return endgame;
			}
			return null;
		}
		
		/// <summary>
		/// Maps one XML question to a Question and attaches the game group, config and instance ids
		/// passed in by TransferAllData. Returns null for a null input.
		/// </summary>
		public static Question ParseQuestion(XMLQuestion xmlQuestion, long gameGroupId, long gameConfigId, GameInstanceId gameInstanceId)
		{
			CoreLogger.LogDebug(LOG_CLASSNAME, "Parsing " + xmlQuestion);
			
			if (xmlQuestion != null)
			{
				Question question								= new Question();
			
				// Answer texts are copied only when PossibleAnswers is present; otherwise they
				// keep the Question defaults.
				if (xmlQuestion.PossibleAnswers != null)
				{
					question.Answer1Text						= xmlQuestion.PossibleAnswers.Answer1;
					question.Answer2Text						= xmlQuestion.PossibleAnswers.Answer2;
					question.Answer3Text						= xmlQuestion.PossibleAnswers.Answer3;
				}
				
				// The three correct-answer flags are copied unconditionally, even for eliminator
				// questions.
				question.CorrectAnswer							= new Answer();
				question.CorrectAnswer.Answer1Correct			= xmlQuestion.Answer1Correct;
				question.CorrectAnswer.Answer2Correct			= xmlQuestion.Answer2Correct;
				question.CorrectAnswer.Answer3Correct			= xmlQuestion.Answer3Correct;
				// Need to check if the correct answer could be parsed as an int, in this case, we know it is an 'eliminator' question type
				int eliminatorAnswerTempVar;
				// For example, "7" sets EliminatorAnswer to 7. Null, empty or "B" fail TryParse
				// and leave EliminatorAnswer at whatever new Answer() gives it.
				if (int.TryParse(xmlQuestion.CorrectAnswer, out eliminatorAnswerTempVar))
				{
					question.CorrectAnswer.EliminatorAnswer		= eliminatorAnswerTempVar;   
				}
				
				question.AnswerDuration							= xmlQuestion.AnswerDuration;
				question.CalcAnswerDuration						= xmlQuestion.CalcAnswerDuration;
				question.CheckingAnswerDuration					= xmlQuestion.CheckingAnswerDuration;
				question.CheckingSuccessDuration				= xmlQuestion.CheckingSuccessDuration;
				question.HasPrePage								= xmlQuestion.HasPrePage;
				question.HasPrize								= xmlQuestion.HasPrize;
				question.HasPyramid								= xmlQuestion.HasPyramid;
				question.HasQuestion							= xmlQuestion.HasQuestion;
				question.HasReveal								= xmlQuestion.HasReveal;
				question.Live									= xmlQuestion.Live;
				question.NextPullDelay							= xmlQuestion.NextPullDelay;
				question.PrePageDuration						= xmlQuestion.PrePageDuration;
				question.PrePageMessage							= xmlQuestion.PrePageMessage;
				question.PreQuestionDescription					= xmlQuestion.PreQuestionDescription;
				question.PreQuestionDuration					= xmlQuestion.PreQuestionDuration;
				
				// A Prize is built only when the XML carries one, so question.Prize can be null.
				// PrizeDuration below is copied either way.
				if (xmlQuestion.Prize != null)
				{
					Prize prize									= new Prize();
					prize.PrizeAssetHighUrl						= xmlQuestion.Prize.PrizeAssetHighUrl;
					prize.PrizeAssetMidUrl						= xmlQuestion.Prize.PrizeAssetMidUrl;
					prize.PrizeAssetLowUrl						= xmlQuestion.Prize.PrizeAssetLowUrl;
					prize.PrizeDescription						= xmlQuestion.Prize.PrizeDescription;
					prize.PrizeId								= xmlQuestion.Prize.PrizeId;
					question.Prize 								= prize;
				}
				question.PrizeDuration							= xmlQuestion.PrizeDuration;
				// PyramidNumber arrives as text. "3" gives 3, while null or non-numeric text
				// leaves the Question's default.
				int pyramidNumberTempVar;
				if (int.TryParse(xmlQuestion.PyramidNumber, out pyramidNumberTempVar))
				{
					question.PyramidNumber						= pyramidNumberTempVar;   
				}
				question.PyramidsSummaryPageDuration			= xmlQuestion.PyramidsSummaryPageDuration;
				question.QuestionAssetHighUrl					= xmlQuestion.QuestionAssetHighUrl;
				question.QuestionAssetLowUrl					= xmlQuestion.QuestionAssetLowUrl;
				question.QuestionAssetMidUrl					= xmlQuestion.QuestionAssetMidUrl;
				question.QuestionDataPeriod						= xmlQuestion.QuestionDataPeriod;
				question.QuestionDuration						= xmlQuestion.QuestionDuration;
				question.QuestionGetReadyDuration				= xmlQuestion.QuestionGetReadyDuration;
				question.QuestionId								= xmlQuestion.QuestionId;
				question.QuestionSequenceNumber					= xmlQuestion.QuestionSequenceNumber;
				// Question and reveal start times use the nullable converter, so they may be
				// absent, unlike the game-level times.
				question.QuestionStart							= DateTimeUtils.ConvertToDateTimeNullable(xmlQuestion.QuestionStart);
				question.QuestionText							= xmlQuestion.QuestionText;
				question.QuestionType							= ParseQuestionType(xmlQuestion.QuestionType);
				question.ResultConfirmDuration					= xmlQuestion.ResultConfirmDuration;
				question.ResultDuration							= xmlQuestion.ResultDuration;
				question.RevealStart							= DateTimeUtils.ConvertToDateTimeNullable(xmlQuestion.RevealStart);
				question.Safe									= xmlQuestion.Safe;
				question.Synced									= xmlQuestion.Synced;

                // Derived from the parsed type, so this line must follow the QuestionType
                // assignment. Two-answer types give 2 and every other type gives 1.
                question.AnswersCorrectCount                    = GetAnswersCorrectCount(question.QuestionType);
				
				// These ids come from the caller rather than from the XML question, which ties
				// each question to its game instance.
				question.GameGroupId                            = gameGroupId;
				question.GameConfigId                           = gameConfigId;
				question.GameInstanceId							= gameInstanceId;
												
				return question;
			}
			return null;
		}
		
		/// <summary>
		/// Uses an exact, case-sensitive match on the XML code. Null or unmatched text gives
		/// QuestionType.Unknown, which GetAnswersCorrectCount treats as a single-answer question.
		/// </summary>
		private static QuestionType ParseQuestionType(string questionTypeText)
		{	
			CoreLogger.LogDebug(LOG_CLASSNAME, "Parsing QuestionType for questionTypeText[" + questionTypeText + "]");

			switch (questionTypeText)
			{
				case QUESTION_TYPE_TEXT_ELIMINATOR:
					return QuestionType.Eliminator;
				case QUESTION_TYPE_TEXT_MULTICHOICE:
					return QuestionType.Multichoice;
				case QUESTION_TYPE_TEXT_MULTICHOICE2:
					return QuestionType.Multichoice2;
				case QUESTION_TYPE_TEXT_MULTICHOICE_ABC:
					return QuestionType.Multichoice_ABC;
				case QUESTION_TYPE_TEXT_MULTICHOICE2_ABC:
					return QuestionType.Multichoice2_ABC;
                case QUESTION_TYPE_TEXT_PICTURE:
					return QuestionType.Picture;
				case QUESTION_TYPE_TEXT_PICTURE2:
					return QuestionType.Picture2;
				default:
					return QuestionType.Unknown;
			}
		}
		
		/// <summary>
		/// Maps wakeup codes; anything else, including null, becomes WakeupType.Unknown.
		/// </summary>
		private static WakeupType ParseWakeupType(string wakeupTypeText)
		{
			CoreLogger.LogDebug(LOG_CLASSNAME, "Parsing WakeupType for wakeupTypeText[" + wakeupTypeText + "]");
			
			switch(wakeupTypeText)
			{
				case WAKEUP_TYPE_TEXT_NEXTGAME:
					return WakeupType.NextGame;
				case WAKEUP_TYPE_TEXT_PREGAME:
					return WakeupType.PreGame;
				default:
					return WakeupType.Unknown;
			}
		}
		
		/// <summary>
		/// Only "hasPaid" and "hasNotPaid" are recognised, and they are matched case-sensitively.
		/// </summary>
		private static TriggerState ParseTriggerState(string triggerStateText)
		{
			CoreLogger.LogDebug(LOG_CLASSNAME, "Parsing TriggerState for triggerStateText[" + triggerStateText + "]");
			
			switch(triggerStateText)
			{
				case TRIGGER_STATE_TEXT_HASPAID:
					return TriggerState.HasPaid;
				case TRIGGER_STATE_TEXT_HASNOTPAID:
					return TriggerState.HasNotPaid;
				default:
					return TriggerState.Unknown;
			}
		}
		
		/// <summary>
		/// Matches "currentGame" and "nextGame" exactly; any other text gives ThemeType.Unknown.
		/// </summary>
		private static ThemeType ParseThemeType(string themeTypeText)
		{
			CoreLogger.LogDebug(LOG_CLASSNAME, "Parsing ThemeType for themeTypeText[" + themeTypeText + "]");
			
			switch(themeTypeText)
			{
				case THEME_TYPE_TEXT_CURRENTGAME:				
					return ThemeType.CurrentGame;
				case THEME_TYPE_TEXT_NEXTGAME:
					return ThemeType.NextGame;
				default:
					return ThemeType.Unknown;
			}
		}
		
		/// <summary>
		/// Recognises LIVE, PRERECORDED, STATIC and DYNAMIC in upper case only. "NONE", lower-case
		/// variants and null all fall to GameMode.None.
		/// </summary>
		public static GameMode ParseGameMode(string gameModeText)
		{		
			CoreLogger.LogDebug(LOG_CLASSNAME, "Parsing GameMode for gameModeText[" + gameModeText + "]");
			
			switch(gameModeText)
			{
				case GAME_MODE_TEXT_LIVE:
					return GameMode.Live;
				case GAME_MODE_TEXT_PRERECORDED:
					return GameMode.PreRecorded;
				case GAME_MODE_TEXT_STATIC:
					return GameMode.Static;
				case GAME_MODE_TEXT_DYNAMIC:
					return GameMode.Dynamic;
				default:
					return GameMode.None;
			}		
		}

		/// <summary>
		/// Category text is matched case-sensitively, and unmatched text returns GameCategory.None.
		/// </summary>
		public static GameCategory ParseGameCategory(string gameCategoryText)
		{		
			CoreLogger.LogDebug(LOG_CLASSNAME, "Parsing GameCategory for gameCategoryText[" + gameCategoryText + "]");
			
			switch(gameCategoryText)
			{
				case GAME_CATEGORY_TEXT_CSCHALLENGE:
					return GameCategory.CSChallenge;
				case GAME_CATEGORY_TEXT_CSCOMPETITION:
					return GameCategory.CSCompetition;
				case GAME_CATEGORY_TEXT_CINIMECOMPETITION:
					return GameCategory.CinimeCompetition;
				case GAME_CATEGORY_TEXT_CINIMEONDEMAND:
					return GameCategory.CinimeOndemand;
				default:
					return GameCategory.None;
			}		
		}
		
		/// <summary>
		/// Only ONDEMAND and ORCHESTRATED are matched. Every other value, null included, is treated
		/// as SCHEDULED, so a misspelt type silently yields a scheduled game.
		/// </summary>
		public static GameType ParseGameType(string gameTypeText)
		{
			CoreLogger.LogDebug(LOG_CLASSNAME, "Parsing GameType for gameTypeText[" + gameTypeText + "]");
			
			switch(gameTypeText)
			{
				case GAME_TYPE_TEXT_ONDEMAND: 
					return GameType.ONDEMAND;
				case GAME_TYPE_TEXT_ORCHESTRATED:
					return GameType.ORCHESTRATED;
				default:
					return GameType.SCHEDULED;
			}		
		}
		
		/// <summary>
		/// Wraps a game id in a GameInstanceId and stamps the type onto it when one is given. A
		/// null type leaves whatever GameType the GameInstanceId constructor sets.
		/// </summary>
		public static GameInstanceId GenerateGameInstanceId(long gameId, GameType? gameType)
		{
			GameInstanceId gameInstanceId	= new GameInstanceId(gameId);
			if (gameType != null)
			{
				gameInstanceId.GameType		= (GameType)gameType;
			}
			return gameInstanceId;
		}

        /// <summary>
        /// Returns how many answers a player must pick: 2 for Multichoice2, Multichoice2_ABC and
        /// Picture2, and 1 for every other type, including Eliminator and Unknown.
        /// </summary>
        public static int GetAnswersCorrectCount(QuestionType questionType)
        {
            if (questionType == QuestionType.Multichoice2 ||
                    questionType == QuestionType.Multichoice2_ABC ||
                    questionType == QuestionType.Picture2)
            {
                return 2;
            }
            return 1;
        }
		
		/// <summary>
		/// Formats a player's answer as a string. It gives "-1" for no answer, the eliminator
		/// number when one is set, or otherwise the zero-based indices of the chosen options joined
		/// by commas.
		/// </summary>
		public static string ConvertPlayersAnswer(Answer answer)
		{
			if (answer == null)
			{
				return "-1";
			}
		
			// A value of -1 in EliminatorAnswer means there is no eliminator answer, so an Answer
			// with no flags set and -1 counts as unanswered.
			if (!answer.Answer1Correct && !answer.Answer2Correct && !answer.Answer3Correct && answer.EliminatorAnswer == -1)
			{
				return "-1";
			}
		
			// An eliminator answer takes precedence over any flags: EliminatorAnswer 12 with
			// Answer1Correct set still returns "12".
			if (answer.EliminatorAnswer != -1)
			{
				return string.Empty + answer.EliminatorAnswer;
			}

			StringBuilder playersAnswer = new StringBuilder();

            // answerAppended decides whether a comma goes before the next index. For example,
            // Answer1Correct and Answer3Correct give "0,2", and Answer2Correct alone gives "1".
            bool answerAppended = false;
			if (answer.Answer1Correct)
			{
				playersAnswer.Append("0");
				answerAppended = true;
			}
			if (answer.Answer2Correct)
			{
				if (answerAppended)
				{
					playersAnswer.Append(",");
				}
				playersAnswer.Append("1");
				answerAppended = true;
			}
			if (answer.Answer3Correct)
			{
				if (answerAppended)
				{
					playersAnswer.Append(",");
				}
				// This is the last option, so answerAppended is not updated.
				playersAnswer.Append("2");	
			}
			return playersAnswer.ToString();
		}
	}
}
