/*
 * Runs question fetching and answer checking for an asymmetric game on background threads.
 * GetQuestion starts a thread that polls the data controller until the question has data and text,
 * or until too many timeout or server errors occur, then passes a question command to the
 * listener. PostAnswer starts a thread that checks the answer, against the server for a live
 * question or locally against its correct answer, then marks the question for reveal. A wrong
 * answer to a question that is not Safe starts the game result and posts the stored player
 * answers.
 */
using System;
using System.Threading;
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Model;
using TaldeVex.Domain.Exception;
using TaldeVex.Domain.Command;
using UnityEngine;

namespace TaldeVex.Core.Controller
{
	/**
	 * This Controller manages all the Asymmetric Game Flow
	 * */
	public class AsymmetricGameFlowController : GameFlowController
	{
		/**
		Private Variables 
		*/
		private PlayerController playerController;
		private DataController dataController;
		private GameController gameController;
		private QuestionController questionController;
		private CoreController coreController;
		
		public AsymmetricGameFlowController( ) 
		{

		}
		
		#region implemented abstract members of BaseController
		public override void Initialize ()
		{
			CoreLogger.LogInfo(this,"Initializing Asymmetric Game Flow Controller");
			base.Initialize();
			playerController = ControllerRepository.GetPlayerControllerInstance();
			dataController = ControllerRepository.GetDataControllerInstance();
			gameController = ControllerRepository.GetGameControllerInstance();
			questionController = ControllerRepository.GetQuestionControllerInstance();
			coreController = ControllerRepository.GetCoreControllerInstance();
			
		}
		#endregion
		
		/// <summary>
		/// Returns at once; the listener's Process is called later on the new thread, not on the
		/// caller's.
		/// </summary>
		public void GetQuestion ( ICommandListener commandListener, GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			Thread updateThread = new Thread(() => {

				this.InnerGetQuestion(commandListener, gameInstanceId, questionSequenceNumber);
			});
			
			updateThread.Start(); 

		}
		

		/// <summary>
		/// The check runs on the repository's controller instance and its boolean result is
		/// discarded; its effects come only through question, player and game result updates.
		/// </summary>
		public void PostAnswer ( GameInstanceId gameInstanceId, int questionSequenceNumber, Answer playerAnswer)
		{
			Thread updateThread = new Thread(() => {
				
				ControllerRepository.GetAsymmetricGameFlowControllerInstance().InnerCheckSuccess(gameInstanceId, questionSequenceNumber, playerAnswer);
			});
			
			updateThread.Start(); 
		}
		
		private void InnerGetQuestion ( ICommandListener commandListener, GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			CoreLogger.LogInfo(this, "Trying to get question using [" + "gameInstanceId=" + gameInstanceId + "," + "questionSequenceNumber=" + questionSequenceNumber +"]");
			GameInstance gameInstance = gameController.GetGameInstance(gameInstanceId);
			Question question = questionController.GetQuestion(gameInstanceId,questionSequenceNumber);

			BaseQuestionCommand questionCommand = null;
			ApplicationException finalException = null;

			CoreLogger.LogInfo(this,"Pulling question data [gameId=" + gameInstance.GameId + ",questionSequenceNumber=" + question.QuestionSequenceNumber + "]");
			int i = 0;
			int errorCount = 0;
			// This method never assigns HasQuestion or QuestionText, so the loop relies on
			// UpdateQuestionData changing what this question object reports, or on the error-limit
			// break below.
			while(!question.HasQuestion || string.IsNullOrEmpty(question.QuestionText)) 
			{
				CoreLogger.LogDebug(this,"Question data pull (" + i + ")");
				try 
				{
					i = i + 1;
					Question pulledQuestionData = dataController.GetQuestion(playerController.GetApplicationId(),
																			 gameInstance.GameGroupId, 
						                                                     gameInstance.GameConfigId,
																			 gameInstance.GameInstanceId,
																			 question.QuestionSequenceNumber,
																			 gameInstance.ServerAddress);
					if (pulledQuestionData != null) 
					{
						// A non-null reply resets the count, so the limit applies to failures
						// since the last non-null reply; a null reply neither resets nor counts.
						errorCount = 0;
						questionController.UpdateQuestionData(gameInstance.GameInstanceId,pulledQuestionData);
					} 
					if (pulledQuestionData != null && !string.IsNullOrEmpty(pulledQuestionData.QuestionText)) 
					{
						// Decryption is only attempted once the pulled data carries question text.
						questionController.TryDecryptQuestionIfRequired(gameInstance.GameInstanceId,questionSequenceNumber);
					}
				} 
				catch (ServerTimeoutException e) 
				{
					CoreLogger.LogWarning(this,"Question data pull failed. Exception: " + e);
					errorCount = errorCount + 1;
				} 
				catch (ServerErrorException e) 
				{
					CoreLogger.LogWarning(this,"Question data pull failed. Exception: " + e);
					errorCount = errorCount + 1;
				} 
				catch (OutsideTimeWindowException e) 
				{
					String errorString = "Question data pull failed. Exception: " + e;
					ControllerRepository.GetCoreControllerInstance().SendError(errorString,true);
					CoreLogger.LogError(this,errorString,e);
					// Time-window and other application errors are reported and kept in
					// finalException but not counted, so polling continues after them.
					finalException = e;
					
				} catch (ApplicationException e) 
				{
					String errorString = "Question data pull failed. Exception: " + e;
					ControllerRepository.GetCoreControllerInstance().SendError(errorString,true);
					finalException = e;
				}
				
				// Once over the limit, an error is reported and polling stops.
				if (errorCount > DataPullErrorsLimit) 
				{
					// With a limit of 3, the fourth counted error in a row makes errorCount 4 and
					// ends the loop; the command is still built and delivered below.
					String errorString = "Question data data pull errors limit exceeded.";
					ControllerRepository.GetCoreControllerInstance().SendError(errorString,true);
					CoreLogger.LogError(this,errorString);
					break;
				}
				
				if (question.HasQuestion == false) 
				{
					// Sleeps only while HasQuestion is false; a question with HasQuestion set but
					// no text yet is pulled again without waiting.
					Thread.Sleep((int) question.NextPullDelay);
				}
				
			}
			CoreLogger.LogInfo(this,"Received question data [gameId=" + gameInstance.GameInstanceId + ",questionSequenceNumber=" + question.QuestionSequenceNumber + "]");
			
			// Built even after an error break, carrying the last uncounted exception or null.
			questionCommand = QuestionCommandFactory.createQuestionCommand(gameInstance, questionSequenceNumber,gameInstance.GameStartTime);
			questionCommand.Exception = finalException;
			
			commandListener.Process(questionCommand);

		}
		
		
		private bool InnerCheckSuccess ( GameInstanceId gameInstanceId, int questionSequenceNumber, Answer playerAnswer)
		{   
			CoreLogger.LogInfo(this,"Posting answer [gameInstanceId=" + gameInstanceId + ",questionSequenceNumber=" + questionSequenceNumber + "] answer [" + playerAnswer +"]");
			GameInstance gameInstance = gameController.GetGameInstance(gameInstanceId);
			bool correct = false;
			// Questions is indexed by the sequence number itself.
			Question question = gameInstance.Questions[questionSequenceNumber];
			bool success = false;
			if (question.Live) {

					Answer pulledPlayerAnswer = null;
					Question pulledCurrentQuestion = null;
					try {
						// An ApplicationException leaves success false, so the answer counts as
						// wrong.
						success = dataController.TryCheckSuccess(playerController.GetApplicationId(),playerAnswer,out pulledPlayerAnswer,out pulledCurrentQuestion,gameInstance.ServerAddress,question.Safe);
					} catch (ApplicationException e) {
						CoreLogger.LogWarning(this,"Check success failed. Exception: " + e);
					}
					if (success) {
						if (playerAnswer != null) {
							if (playerAnswer.Success != null) {
								// Correctness is read from playerAnswer.Success after the call; a
								// null Success leaves correct false.
								correct = (bool) playerAnswer.Success;
							} 
						} 
					} 
					// Pulled question data is applied even when the check failed.
					if (pulledCurrentQuestion != null) 
					{
						questionController.UpdateQuestionData(gameInstance.GameInstanceId,pulledCurrentQuestion);
					}
				
			} else {
				
				// Non-live questions are judged locally by comparing the player answer with the
				// question's CorrectAnswer.
				correct = ControllerRepository.GetGameFlowControllerInstance().IsAcceptableAnswer(question,question.CorrectAnswer,playerAnswer);
				
			}
			// Practice games skip saving the answer.
			if (!gameController.IsPracticeGame(gameInstance.GameInstanceId.GameId)) {
				playerController.PersistPlayerAnswer(playerAnswer);
			}
			
			// Reveal is set in both branches, whatever the result.
			question.HasReveal = true;
			question.RevealStart = DateTime.Now;
			
			
			
			// Example: a live question whose server check throws gives correct false; if Safe is
			// false the game result is started with false and the stored answers are posted.
			if (correct == false && question.Safe == false)
			{
				ControllerRepository.GetCoreControllerInstance().InitGameResult(gameInstance.GameInstanceId,correct,null);
				ControllerRepository.GetPlayerControllerInstance().PostPersistedPlayerAnswers();
			}
			
			
			return correct;
		}
	}
	}
