/*
 * Drives a quiz game from lookup to result through a chain of scheduled tasks. A public entry
 * point fetches a game instance through the game controller, dispatches a GameCommand to the
 * caller's listener, and schedules a GameStartTask at the estimated client-side start time. For
 * non-practice games it also schedules an answer upload and a player reset after the game's end.
 * GameStartTask checks the player's entitlement and routes to question 0 through
 * InitQuestionInner, which dispatches a question command and schedules a QuestionTask. Each
 * QuestionTask pulls question data, posts and checks the answer, then either routes to the next
 * question the same way or dispatches the game result. Tasks scheduled through
 * InitGameInstanceInner and InitQuestionInner are recorded per game instance id so CancelGame can
 * abort them, and one prize list and one answer list are shared by every task of a single run.
 */
#define LOG_DEBUG
#define LOG_ERROR
#define LOG_INFO
#define LOG_WARNING

using System;
using System.Collections.Generic;
using System.Threading;
using TaldeVex.Core.Task;
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Exception;
using TaldeVex.Domain.Model;
using TaldeVex.Domain.Command;

namespace TaldeVex.Core.Controller
{
	
    public class GameFlowController : BaseController
    {
        /// <summary>
        /// Config key read only in Initialize; its value is how many pull errors a QuestionTask
        /// tolerates, counted since the last pull that returned data.
        /// </summary>
        private const string CONFIG_KEY_DATA_PULL_ERRORS_LIMIT = "GameFlowController.DataPullErrorsLimit";
        /// <summary>
        /// Relative tolerance for eliminator answers on non-live questions: the player's number
        /// must be strictly within 1% of the correct one.
        /// </summary>
        private const double NONLIVE_ELIMINATOR_ACCEPTABLE_ANSWER_FACTOR = 0.01;
        /// <summary>
        /// Milliseconds. Used as the gap between game end plus blackout and the player reset, and
        /// also as the lead time added to on-demand games that start without joining.
        /// </summary>
        private const int POST_GAME_LOOKUP_DELAY = 1000;
        /// <summary>
        /// Milliseconds after game end at which persisted player answers are uploaded; on the
        /// symmetric path the post-game blackout is added as well.
        /// </summary>
        private const long POST_PERSISTED_ANSWERS_DELAY = 15 * 1000;
        /// <summary>
        /// Milliseconds a QuestionTask waits before reading a player answer a second time when the
        /// first read found none.
        /// </summary>
        private const int POST_ANSWERS_DELAY = 250;

        /// <summary>
        /// Stays 0 until Initialize runs; with 0, the very first pull error already exceeds the
        /// limit.
        /// </summary>
        private int dataPullErrorsLimit;

        /// <summary>
        /// Maps each game instance id to the TimedTasks scheduled for it: the start task, each
        /// question task and the post-game tasks. InitGameInstanceInner creates the list,
        /// InitQuestionInner appends to it, and CancelGame aborts its entries and removes it.
        /// </summary>
        private readonly ConcurrentDictionary<GameInstanceId, List<TimedTask>> gameInstanceTimedTasks = new ConcurrentDictionary<GameInstanceId, List<TimedTask>>();

		public GameFlowController ()
		{

		}

        /// <summary>
        /// Called by the last QuestionTask of a run: success reflects only the final question's
        /// result, and prizes holds every prize collected during the run.
        /// </summary>
        public void InitGameResult(ICommandListener commandListener, GameInstanceId gameInstanceId, bool success, Prize[] prizes)
        {
            GameResultCommand gameResultCommand = new GameResultCommand(success, prizes);
            CoreLogger.LogInfo (this, "GameResultCommand dispatched [gameInstanceId=" + gameInstanceId + "]: " + gameResultCommand);
			commandListener.Process(gameResultCommand);
        }

        /*
         * QuestionTask involves delays. We cannot wait for the QuestionTask to complete before starting a new question task. 
         */
        private void InitQuestionInner(ICommandListener commandListener, GameInstance gameInstance, Question question, List<Prize> wonPrizes, List<Answer> playerAnswers)
        {
            CoreLogger.LogDebug(this, "InitQuestionInner [gameInstanceId=" + gameInstance.GameInstanceId + ",questionSequenceNumber=" + question.QuestionSequenceNumber + "] Question=" + question);
            try
            {
                // The command is dispatched before the QuestionTask is scheduled, so the listener
                // has processed the question command before any of that question's work starts.
                BaseQuestionCommand questionCommand = QuestionCommandFactory.createQuestionCommand(gameInstance, question.QuestionSequenceNumber, gameInstance.GameStartTime);
                CoreLogger.LogInfo (this, "QuestionCommand dispatched [gameInstanceId=" + gameInstance.GameInstanceId + ",questionSequenceNumber=" + question.QuestionSequenceNumber + "]: " + questionCommand);
				commandListener.Process(questionCommand);

                // Scheduled without a start time; the QuestionTask sleeps by itself until the
                // question's post-answer and check-success times. The same wonPrizes and
                // playerAnswers lists are passed on, so results accumulate across the chain of
                // questions.
                TimedTask routingStartTimedTask = ControllerRepository.GetScheduleControllerInstance().ScheduleTask(new QuestionTask(commandListener, questionCommand, gameInstance, question.QuestionSequenceNumber, wonPrizes, playerAnswers), "QuestionTask[gameInstanceId=" + gameInstance.GameInstanceId + ",questionSequenceNumber=" + question.QuestionSequenceNumber + "]");
                List<TimedTask> timedTasks;
                // The list must already exist, created by InitGameInstanceInner; if CancelGame has
                // removed it, the question is reported as an error here even though its task has
                // already been scheduled.
                if (gameInstanceTimedTasks.TryGetValue(gameInstance.GameInstanceId, out timedTasks))
                {
                    timedTasks.Add(routingStartTimedTask);
                }
                else
                {
                    throw new ApplicationException("Internal Error. No timedtasks list");
				}			
			}
            catch(ApplicationException e)
            {
                String errorMessage = "Question cannot be started. Exception: " + e;
                ControllerRepository.GetCoreControllerInstance().SendError(errorMessage, true);
                CoreLogger.LogError (this, errorMessage, e);
            }
        }

		/// <summary>
		/// Must run before any QuestionTask compares its error counts, since DataPullErrorsLimit is
		/// only set here.
		/// </summary>
		public override void Initialize()
		{
			CoreLogger.LogInfo (this, "Initializing");
            dataPullErrorsLimit = ControllerRepository.GetConfigControllerInstance().GetConfigValueInt(CONFIG_KEY_DATA_PULL_ERRORS_LIMIT);
		}

        /// <summary>
        /// Uses the fixed practice instance id; InitGameInner drops that instance from the cache
        /// before reloading it.
        /// </summary>
        public void InitPracticeGame(ICommandListener commandListener)
        {
            InitGameInner(commandListener, GameController.SCHEDULED_PRACTICE_GAME_INSTANCE_ID);
        }

        /// <summary>
        /// A null id makes InitGameInner ask the game controller for the next game instead of a
        /// specific one.
        /// </summary>
        public void InitNextGame(ICommandListener commandListener)
        {
            InitGameInner(commandListener, null);
        }

        public void InitGame(ICommandListener commandListener, GameInstanceId gameInstanceId)
        {
            InitGameInner(commandListener, gameInstanceId);
        }

        /// <summary>
        /// Aborts every recorded task of the game and drops its list; an id with no list is
        /// ignored.
        /// </summary>
        public void CancelGame(GameInstanceId gameInstanceId)
        {
            CoreLogger.LogInfo(this, "Cancelling game (gameInstanceId=" + gameInstanceId + ")");
            List<TimedTask> timedTaskList;
            if (gameInstanceTimedTasks.TryGetValue(gameInstanceId, out timedTaskList))
            {
                bool interrupted;
                // Each pass calls Abort on every task and spins while that task still reports
                // Running. If any task had to be waited for, the whole pass repeats, calling Abort
                // on all of them again, until one pass finds every task already stopped after its
                // Abort.
                do
                {
                    interrupted = true;
                    foreach (TimedTask timedTask in timedTaskList)
                    {
                        timedTask.Abort();
                        while (timedTask.Running)
                        {
                            interrupted = false;
                        }
                    }
                } while (!interrupted);
                // After removal, any later InitQuestionInner for this game finds no list and
                // reports an internal error.
                gameInstanceTimedTasks.Remove(gameInstanceId);
            }
        }

        /// <summary>
        /// Read by the nested QuestionTask through GetGameFlowControllerInstance(); a pull loop
        /// fails once its error count is greater than this value.
        /// </summary>
        protected int DataPullErrorsLimit
        {
            get { return dataPullErrorsLimit; }
        }
        /// <summary>
        /// An answer is empty when it is null, or when none of the three option flags is set and
        /// the eliminator value is -1.
        /// </summary>
        private bool IsAnswerEmpty(Answer answer)
        {
            if (answer == null)
            {
                return true;
            }
            if (!answer.Answer1Correct && !answer.Answer2Correct && !answer.Answer3Correct && answer.EliminatorAnswer == -1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Judges a non-live answer locally. Empty answers always fail. Eliminator questions
        /// compare numbers with a relative tolerance; other questions need all three option flags
        /// to equal the correct answer's flags, so marking only some of the correct options fails.
        /// </summary>
        public bool IsAcceptableAnswer(Question question, Answer correctAnswer, Answer playerAnswer)
        {
            if (IsAnswerEmpty(playerAnswer))
            {
                return false;
            }
            CoreLogger.LogDebug(this, "Checking answer for non live question [" + question + "] with player answer [" + playerAnswer + "] and correctAnswer" + correctAnswer + "]");
            if (question.QuestionType == QuestionType.Eliminator)
            {
                // The relative check below divides by the correct answer, so a correct answer of 0
                // accepts only an exact 0.
                if (correctAnswer.EliminatorAnswer == 0)
                {
                    return playerAnswer.EliminatorAnswer == 0;
                }
                // Example: correct 1000 and player 1009 give 9/1000 = 0.009, below 0.01, so it is
                // accepted; player 1010 gives exactly 0.01 and is rejected.
                long eliminatorAnswerDelta = Math.Abs(correctAnswer.EliminatorAnswer - playerAnswer.EliminatorAnswer);
                return ((double)eliminatorAnswerDelta / correctAnswer.EliminatorAnswer) < NONLIVE_ELIMINATOR_ACCEPTABLE_ANSWER_FACTOR;
            }
            return correctAnswer.Answer1Correct == playerAnswer.Answer1Correct && correctAnswer.Answer2Correct == playerAnswer.Answer2Correct && correctAnswer.Answer3Correct == playerAnswer.Answer3Correct;
        }


		/// <summary>
		/// Picks which game instance to load, then hands it on; an ApplicationException from the
		/// lookup is kept so it can travel with the GameCommand.
		/// </summary>
		private void InitGameInner(ICommandListener commandListener, GameInstanceId gameInstanceId)
		{
            GameController gameController = ControllerRepository.GetGameControllerInstance();
            GameInstance gameInstance = null;
            ApplicationException gameException = null;
            // Evaluated on the requested id, which is null on the next-game path.
            bool practice = gameController.IsPracticeGame(gameInstanceId);
            CoreLogger.LogDebug(this, "InitGameInner [practice=" + practice + "]");
            // first try to attempt to download next game instance
            try
            {
                if (practice)
                {
                    // If practice we need to recreate it to reset the actual answers
                    gameController.RemoveGameInstanceFromCache(gameInstanceId);
                    gameInstance = gameController.GetGameInstance(gameInstanceId);
				}
                else if (gameInstanceId == null)
                {
                    // Lets the game controller choose the upcoming game.
                    gameInstance = gameController.GetNextGameInstance();
                }
                else
                {
                    gameInstance = gameController.GetGameInstance(gameInstanceId);
                }
			}
            catch (ApplicationException e)
            {
                gameException = e;
                String errorMessage = "Could not download next game. Error: " + gameException;
                CoreLogger.LogError(this, errorMessage, e);
			}

            // Covers both a failed lookup and a lookup that returned nothing: the listener gets a
            // GameCommand with a null id and, for a failure, the caught exception, and no tasks
            // are scheduled.
            if (gameInstance == null)
            {
                // No game available
                GameCommand gameCommand = new GameCommand(gameController, null, ControllerRepository.GetCampaignsControllerInstance());
                gameCommand.Exception = gameException;
                CoreLogger.LogInfo(this, "GameCommand dispatched [gameInstanceId=" + gameInstanceId + "]: " + gameCommand);
                commandListener.Process(gameCommand);
                return;
            }
            InitGameInstanceInner(commandListener, gameInstance);
        }
        /// <summary>
        /// Schedules one run of the given game: computes a client-side start estimate, derives
        /// question timings from the join cutoff, persists the cache, dispatches the GameCommand
        /// and then schedules the start and post-game tasks. Shared by InitGameInner and the
        /// symmetric path of JoinGame.
        /// </summary>
        private void InitGameInstanceInner(ICommandListener commandListener, GameInstance gameInstance)
        {
            GameController gameController = ControllerRepository.GetGameControllerInstance();
            ScheduleController scheduleController = ControllerRepository.GetScheduleControllerInstance();
            ApplicationException gameException = null;
            bool practice = false;
            if (gameInstance != null)
            {
                CoreLogger.LogDebug(this, "Starting game [gameInstanceId=" + gameInstance.GameInstanceId + "]: " + gameInstance);
                practice = gameController.IsPracticeGame(gameInstance.GameInstanceId);
                DateTime gameStartTimeEst;
                // Practice games use GameStartTime as it is; on-demand games without joining start
                // POST_GAME_LOOKUP_DELAY after their stored start time; all others convert the
                // server start time to client time.
                if (practice)
                {
                    gameStartTimeEst = gameInstance.GameStartTime;
                }
                else if(gameInstance.GameInstanceId.GameType == GameType.ONDEMAND && !gameInstance.JoiningRequired)
                {
                    // For games coming through JoinGame, GameStartTime was already set to now +
                    // 1000 ms, so if JoinGame runs at time T the GameStartTask is due at about T +
                    // 2000 ms.
                    gameStartTimeEst = gameInstance.GameStartTime.AddMilliseconds(POST_GAME_LOOKUP_DELAY);
                }
                else
                {
                    gameStartTimeEst = gameController.ConvertToClientTime(gameInstance.GameStartTime);
                }
                // Question timings are computed from the end of the join window, not from the
                // start. Example: a start estimate S and a JoinGameDuration of 10000 give a cutoff
                // of S + 10000 ms.
                DateTime gameJoinCutoffTimeEst = gameStartTimeEst.AddMilliseconds(gameInstance.JoinGameDuration);

                QuestionController.CalculateQuestionsTimings(gameInstance, gameJoinCutoffTimeEst);
                // Done after CalculateQuestionsTimings, which receives the same instance that is
                // cached.
                gameController.PersistGameInstanceCache();

                List<TimedTask> timedTasks;
                // A repeated start for the same id, such as a replayed practice game, appends to
                // the existing list instead of replacing it.
                if (!gameInstanceTimedTasks.TryGetValue(gameInstance.GameInstanceId, out timedTasks))
                {
                    timedTasks = new List<TimedTask>();
                    gameInstanceTimedTasks.Add(gameInstance.GameInstanceId, timedTasks);
                }

                // gameException is always null on this path; the command is dispatched before any
                // task is scheduled.
                GameCommand gameCommand = new GameCommand(gameController, gameInstance.GameInstanceId, ControllerRepository.GetCampaignsControllerInstance());
                gameCommand.Exception = gameException;
                CoreLogger.LogInfo(this, "GameCommand dispatched [gameInstanceId=" + gameInstance.GameInstanceId + "]: " + gameCommand);
                commandListener.Process(gameCommand);

                CoreLogger.LogInfo (this, "Game will start at " + gameStartTimeEst);
                // Fresh lists for each run; GameStartTask hands them to the first QuestionTask,
                // and every later QuestionTask adds to the same ones.
                List<Prize> wonPrizes = new List<Prize>();
                List<Answer> playerAnswers = new List<Answer>();
                TimedTask gameStartTask = scheduleController.ScheduleTask(new GameStartTask(commandListener, gameCommand, gameInstance, gameInstanceTimedTasks, wonPrizes, playerAnswers), "GameStartTask[gameInstanceId=" + gameInstance.GameInstanceId.ToString() + "]", gameStartTimeEst);
                timedTasks.Add(gameStartTask);
                // Practice games get no answer upload and no player reset.
                if (!practice)
                {
                    DateTime gameEndTimeEst = gameController.ConvertToClientTime(gameInstance.GameEndTime);
                    // For on-demand games a known game length replaces the server end time,
                    // counted from the moment of scheduling rather than from the start estimate.
                    if (gameInstance.GameInstanceId.GameType == GameType.ONDEMAND)
                    {
                        long? gameInstanceLength = gameController.GetGameLength(gameInstance.GameInstanceId);
                        if (gameInstanceLength != null)
                        {
                            gameEndTimeEst = DateTime.Now.AddMilliseconds((double)gameInstanceLength);
                        }
					}
                    // Both times trail the end by the post-game blackout. Example: a blackout of
                    // 5000 ms puts the player reset at end + 6000 ms and the answer upload at end
                    // + 20000 ms.
                    DateTime persistPlayerAnswersTime = gameEndTimeEst.AddMilliseconds(gameInstance.PostGameBlackout + POST_PERSISTED_ANSWERS_DELAY);
                    DateTime gameLookUpTime = gameEndTimeEst.AddMilliseconds(gameInstance.PostGameBlackout + POST_GAME_LOOKUP_DELAY);
                    TimedTask postPersistedAnswersTimedTask = scheduleController.ScheduleTask(new PostPersistedAnswersTask(), "PostPersistedAnswersTask", persistPlayerAnswersTime);
                    TimedTask gameLookupTimedTask = scheduleController.ScheduleTask(new GameLookUpTask(), "GameLookUpTask", gameLookUpTime);
                    CoreLogger.LogDebug(this, "Will post persisted player answers at " + persistPlayerAnswersTime);
                    timedTasks.Add(postPersistedAnswersTimedTask);
                    timedTasks.Add(gameLookupTimedTask);
                }
			}
            else
            {
                String errorDescription = "Game is not available. Please try later";
                ControllerRepository.GetCoreControllerInstance().SendError(errorDescription, false);
                CoreLogger.LogError(this, errorDescription);
			}
        }

        /// <summary>
        /// Asks the data controller to join the player to the given game. Success needs a cached
        /// instance, a non-empty application id, a true result with non-null data and a start time
        /// in that data; only then are start time, server address and GameJoined updated. Every
        /// other outcome, including an ApplicationException, ends in the same generic error, while
        /// other exception types propagate.
        /// </summary>
        private void InnerJoinGame(ICommandListener commandListener, GameInstanceId gameInstanceId)
        {
            PlayerController playerController = ControllerRepository.GetPlayerControllerInstance();
            DataController dataController = ControllerRepository.GetDataControllerInstance();
            CoreController coreController = ControllerRepository.GetCoreControllerInstance();
            GameController gameController = ControllerRepository.GetGameControllerInstance();
            GameInstance gameInstance = gameController.GetGameInstance(gameInstanceId);
            String errorMessage;
            if (gameInstance == null)
            {
                errorMessage = "No game found with gameInstanceId [" + gameInstanceId + "]. Cannot Join Game.";
                CoreLogger.LogError(this, errorMessage);
                coreController.SendError(errorMessage, false);
                return;
            }
            String applicationId = playerController.GetApplicationId();
            long gameGroupId = playerController.GetGameGroupId();
            if (String.IsNullOrEmpty(applicationId))
            {
                errorMessage = "Application Id not found. Cannot Join Game";
                CoreLogger.LogError(this, errorMessage);
                coreController.SendError(errorMessage, false);
                return;
            }
            errorMessage = "Error in Join Game";
            try
            {
                JoinGameData joinGameData;
                if (dataController.TryJoinGame(applicationId, gameGroupId, gameInstance.GameInstanceId, out joinGameData) && joinGameData != null)
                {
                    if (joinGameData.GameStartTime.HasValue)
                    {
                        // The server's start time replaces the stored one; InitGameInstanceInner
                        // later converts it to client time, and GameStartTask checks GameJoined.
                        gameInstance.GameStartTime = joinGameData.GameStartTime.Value;
                        gameInstance.ServerAddress = joinGameData.ServerAddress;
                        gameInstance.GameJoined = true;
                        return;
                    }
                }
            }
            catch (ApplicationException)
            {
            }
            CoreLogger.LogError(this, errorMessage);
            coreController.SendError(errorMessage, false);
        }

        /// <summary>
        /// Looks the game up and discards the result; nothing is dispatched and the listener is not
        /// used.
        /// </summary>
        public void GetNextGame(ICommandListener commandListener, long? gameId, GameFormat gameFormat)
        {
            ControllerRepository.GetGameControllerInstance().GetGameInstanceByGameId(gameId, gameFormat);
        }

        /// <summary>
        /// Entry point for on-demand games looked up by game id. A missing game or one that is not
        /// on-demand yields a GameCommand with a null id and a matching exception. A symmetric game
        /// is started through InitGameInstanceInner, while an asymmetric one gets an
        /// AsymmetricGameCommand and only an answer-upload task.
        /// </summary>
        public void JoinGame(ICommandListener commandListener, long? gameId, GameFormat gameFormat)
        {
            GameController gameController = ControllerRepository.GetGameControllerInstance();
            GameInstance gameInstance = null;
            ApplicationException gameException = null;
            String errorMessage;
            try
            {
                gameInstance = gameController.GetGameInstanceByGameId(gameId, gameFormat);
            }
            catch (ApplicationException e)
            {
                gameException = e;
                errorMessage = "Could not download next game. Error: " + gameException;
                CoreLogger.LogError(this, errorMessage, e);
            }

            GameCommand gameCommand = null;
            bool gameInstanceStarted = false;
            if (gameInstance == null)
            {
                errorMessage = "Could not download game";
                gameException = new NoGameException(errorMessage);
                CoreLogger.LogError(this, errorMessage, gameException);
            }
            else if (gameInstance.GameType != GameType.ONDEMAND)
            {
                errorMessage = "Illegal game type exception. Expected Ondemand Game. Found Game Type [" + gameInstance.GameType + "]";
                gameException = new GameFormatException(errorMessage);
                CoreLogger.LogError(this, errorMessage, gameException);
            }
            else
            {
                // A failed join is reported by InnerJoinGame but does not stop this method; the
                // later GameStartTask refuses to start because GameJoined stays false.
                if (gameInstance.JoiningRequired)
                {
                    InnerJoinGame(commandListener, gameInstance.GameInstanceId);
                }
                else
                {
                    // Games without joining start shortly after now; InitGameInstanceInner adds a
                    // further offset for them.
                    gameInstance.GameStartTime = DateTime.Now.AddMilliseconds(POST_GAME_LOOKUP_DELAY);
                }
                if (gameInstance.Symmetric)
                {
                    gameInstanceStarted = true;
                    // InitGameInstanceInner dispatches its own GameCommand, so this flag skips the
                    // dispatch at the end.
                    InitGameInstanceInner(commandListener, gameInstance);
                }
                else
                {
                    // No GameStartTask or question tasks are scheduled on this path.
                    gameCommand = new AsymmetricGameCommand(gameController, gameInstance.GameInstanceId, ControllerRepository.GetAsymmetricGameFlowControllerInstance(), ControllerRepository.GetCampaignsControllerInstance(), commandListener);
                    DateTime gameEndTimeEst = gameController.ConvertToClientTime(gameInstance.GameEndTime);
                    // Unlike the symmetric path, this upload time ignores PostGameBlackout, and
                    // the task is not added to gameInstanceTimedTasks, so CancelGame does not
                    // abort it.
                    DateTime persistPlayerAnswersTime = gameEndTimeEst.AddMilliseconds(POST_PERSISTED_ANSWERS_DELAY);
                    ControllerRepository.GetScheduleControllerInstance().ScheduleTask(new PostPersistedAnswersTask(), "PostPersistedAnswersTask", persistPlayerAnswersTime);
                    CoreLogger.LogDebug(this, "Will post persisted player answers at " + persistPlayerAnswersTime);
                }
            }

            // Reached on the error paths, which send a plain GameCommand with a null id, and on
            // the asymmetric path, which sends its own command with no exception.
            if (!gameInstanceStarted)
            {
                if (gameCommand == null)
                {
                    gameCommand = new GameCommand(gameController, null, ControllerRepository.GetCampaignsControllerInstance());
                }
                gameCommand.Exception = gameException;
                commandListener.Process(gameCommand);
            }
        }

        /// <summary>
        /// Uploads the answers persisted during a game once it is over; scheduled by
        /// InitGameInstanceInner and by the asymmetric JoinGame path, and reports true regardless
        /// of outcome.
        /// </summary>
        private class PostPersistedAnswersTask : ITask
        {
            public PostPersistedAnswersTask()
            {

            }
            public bool Execute()
            {
                ControllerRepository.GetPlayerControllerInstance().PostPersistedPlayerAnswers();
                return true;
            }
		}

        /// <summary>
        /// Its only action is resetting the player through the player controller; scheduled
        /// POST_GAME_LOOKUP_DELAY after game end plus blackout.
        /// </summary>
        private class GameLookUpTask : ITask
        {
            public GameLookUpTask()
            {

            }
            public bool Execute()
            {
                ControllerRepository.GetPlayerControllerInstance().ResetPlayer();
                return true;
            }
        }

        /// <summary>
        /// Runs at the estimated start time. It checks that the player may play, clears answers
        /// persisted for this game and start time, and routes to question 0. It returns false on
        /// any refusal or ApplicationException, and an ApplicationException is also stored on the
        /// GameCommand.
        /// </summary>
        private class GameStartTask : ITask
		{
            private readonly ICommandListener commandListener;
            private readonly GameCommand gameCommand;
            private readonly GameInstance gameInstance;
            private readonly ConcurrentDictionary<GameInstanceId, List<TimedTask>> gameInstanceTimedTasks;
            private readonly List<Prize> wonPrizes;
            private readonly List<Answer> playerAnswers;

            public GameStartTask(ICommandListener commandListener, GameCommand gameCommand, GameInstance gameInstance, ConcurrentDictionary<GameInstanceId, List<TimedTask>> gameInstanceTimedTasks, List<Prize> wonPrizes, List<Answer> playerAnswers)
			{
				this.gameInstance = gameInstance;
                this.commandListener = commandListener;
                this.gameCommand = gameCommand;
                this.gameInstanceTimedTasks = gameInstanceTimedTasks;
                this.wonPrizes = wonPrizes;
                this.playerAnswers = playerAnswers;
            }

            public bool Execute()
            {
                try
                {
                    return ExecuteInner();
                }
                catch (ApplicationException e)
                {
                    gameCommand.Exception = e;
                    CoreLogger.LogError(this, "Cannot start game. Exception: " + e);
                    return false;
                }
            }

            private bool ExecuteInner()
            {
                GameController gameController = ControllerRepository.GetGameControllerInstance();
                PlayerController playerController = ControllerRepository.GetPlayerControllerInstance();
                // On-demand games must be joined when joining is required. Other games start only
                // if GetGamePaid is true, or, for free games, if the player is registered.
                if (gameInstance.GameType == GameType.ONDEMAND)
                {
                    // An on-demand game that requires joining stops here if the join failed or
                    // never happened.
                    if (gameInstance.JoiningRequired && !gameInstance.GameJoined)
                    {
                        String errorMessage = "Game Requires joining and not joined to any server";
                        ControllerRepository.GetCoreControllerInstance().SendError(errorMessage, false);
                        CoreLogger.LogError(this, errorMessage);
                        return false;
					}					
				}
                else if (gameInstance.FreeGame ? !gameController.RegisteredForFreeGame(gameInstance.GameInstanceId)
                : !gameController.GetGamePaid(gameInstance.GameInstanceId))
                {
                    String errorMessage = "Game has not been paid. Cannot join game";
                    ControllerRepository.GetCoreControllerInstance().SendError(errorMessage, false);
                    CoreLogger.LogError(this, errorMessage);
                    return false;
                }
				// Clear previous answers if persisted
                playerController.RemovePersistedPlayerAnswers(gameInstance.GameInstanceId, gameInstance.GameStartTime);
                // Route to first question
                Question firstQuestion = gameInstance.GetQuestion(0);
                // Question 0 must exist; a missing one is sent with the flag set to true, unlike
                // the entitlement refusals above.
                if (firstQuestion == null)
                {
                    String errorMessage = "Internal error. No first question for game (gameInstanceId=" + gameInstance.GameInstanceId + ")";
                    ControllerRepository.GetCoreControllerInstance().SendError(errorMessage, true);
                    CoreLogger.LogError(this, errorMessage);
                    return false;
                }
                // From here the game runs on chained QuestionTasks; this task returns true without
                // waiting for them.
                ControllerRepository.GetGameFlowControllerInstance().InitQuestionInner(commandListener, gameInstance, firstQuestion, wonPrizes, playerAnswers);
                return true;
            }

		}

		/// <summary>
		/// Runs one question from data pull to result, then either routes to the next question or
		/// ends the game. It blocks its thread with sleeps for pull delays and until the
		/// post-answer and check-success times.
		/// </summary>
		private class QuestionTask : ITask
		{
            private readonly ICommandListener commandListener;
            private readonly BaseQuestionCommand questionCommand;
            private readonly GameInstance gameInstance;
            private readonly int questionSequenceNumber;
            private readonly List<Prize> wonPrizes;
            private readonly List<Answer> playerAnswers;

            public QuestionTask(ICommandListener commandListener, BaseQuestionCommand questionCommand, GameInstance gameInstance, int questionSequenceNumber, List<Prize> wonPrizes, List<Answer> playerAnswers)
			{
                this.commandListener = commandListener;
				this.questionCommand = questionCommand;
                this.gameInstance = gameInstance;
                this.questionSequenceNumber = questionSequenceNumber;
                this.wonPrizes = wonPrizes;
                this.playerAnswers = playerAnswers;
            }

            public bool Execute()
            {
                try
                {
                    return ExecuteInner();
                }
                catch (ApplicationException e)
                {
                    questionCommand.Exception = e;
                    CoreLogger.LogError(this, "Cannot start question. Exception: " + e);
                    return false;
                }
            }

            private bool ExecuteInner()
            {
                PlayerController playerController = ControllerRepository.GetPlayerControllerInstance();
                DataController dataController = ControllerRepository.GetDataControllerInstance();
                QuestionController questionController = ControllerRepository.GetQuestionControllerInstance();
                GameController gameController = ControllerRepository.GetGameControllerInstance();

                CoreLogger.LogInfo(this, "Question [gameInstanceId=" + gameInstance.GameInstanceId + ",questionSequenceNumber=" + questionSequenceNumber + "] sequence BEGIN");

                // Read from the game instance; the pull loop below tests this same object.
                Question question = gameInstance.GetQuestion(questionSequenceNumber);
                CoreLogger.LogInfo(this, "Pulling question data [gameInstanceId=" + gameInstance.GameInstanceId + ",questionSequenceNumber=" + question.QuestionSequenceNumber + "]");
                int questionDataPullAttempts = 0;
                int questionDataPullErrors = 0;
                // Pulls until the question reports data and has non-empty text. Nothing in the
                // loop assigns question, so the loop ends only when that object's fields change,
                // for example through UpdateQuestionData.
                while (!question.HasQuestion || String.IsNullOrEmpty(question.QuestionText))
                {
                    CoreLogger.LogDebug(this, "Question data pull (" + questionDataPullAttempts + ")");
                    try
                    {
                        questionDataPullAttempts++;
                        Question questionData = dataController.GetQuestion(playerController.GetApplicationId(), gameInstance.GameGroupId, gameInstance.GameConfigId, gameInstance.GameInstanceId, question.QuestionSequenceNumber, gameInstance.ServerAddress);
                        if (questionData != null)
                        {
                            // The error count resets only when data arrives; a null result neither
                            // resets nor adds to it.
                            questionDataPullErrors = 0;
                            questionController.UpdateQuestionData(gameInstance.GameInstanceId, questionData);
                        }
                    }
                    catch (ServerTimeoutException e)
                    {
                        CoreLogger.LogWarning(this, "Question data pull failed. Exception: " + e);
                        questionDataPullErrors++;
                    }
                    catch (ServerErrorException e)
                    {
                        CoreLogger.LogWarning(this, "Question data pull failed. Exception: " + e);
                        questionDataPullErrors++;
                    }
                    catch (OutsideTimeWindowException e)
                    {
                        String errorMessage = "Question data pull failed. Exception: " + e;
                        ControllerRepository.GetCoreControllerInstance().SendError(errorMessage, true);
                        CoreLogger.LogError(this, errorMessage, e);
                        ControllerRepository.GetGameFlowControllerInstance().CancelGame(gameInstance.GameInstanceId);
                        return false;
					} 
					catch (ApplicationException e)
                    {
                        String errorMessage = "Question data pull failed. Exception: " + e;
                        ControllerRepository.GetCoreControllerInstance().SendError(errorMessage, true);
                        CoreLogger.LogError (this, errorMessage, e);
                        return false;
                    }
                    // Example: with a limit of 3, errors one to three keep pulling, and the fourth
                    // ends the question with an error.
                    if (questionDataPullErrors > ControllerRepository.GetGameFlowControllerInstance().DataPullErrorsLimit)
                    {
                        String errorMessage = "Question data data pull errors limit exceeded.";
                        ControllerRepository.GetCoreControllerInstance().SendError(errorMessage, true);
                        CoreLogger.LogError(this, errorMessage);
                        return false;
                    }
                    // We did not receive the data that we expected. Sleep until next pull can be done
					if (!question.HasQuestion) {
						// The sleep applies only while the question has no data; if data exists
						// but the text is still empty, the loop pulls again at once.
						Thread.Sleep((int)question.NextPullDelay);
					}
				}
                CoreLogger.LogInfo(this, "Received question data [gameId=" + gameInstance.GameInstanceId + ",questionSequenceNumber=" + question.QuestionSequenceNumber + "]");
                // Decryption is tried only for encrypted questions that have text, and the cache
                // is persisted afterwards.
                if (question.Encrypted && !String.IsNullOrEmpty(question.QuestionText))
                {
                    questionController.TryDecryptQuestionIfRequired(gameInstance.GameInstanceId, question.QuestionSequenceNumber);
                    gameController.PersistGameInstanceCache();
                }

                // A question without a post-answer time ends this task with an error before
                // anything is posted.
                DateTime? postAnswerTime = questionController.GetPostAnswerTime(gameInstance.GameInstanceId, question.QuestionSequenceNumber);
                if(!postAnswerTime.HasValue)
                {
                    String errorMessage = "Internal error. Question data has no post answer time.";
                    ControllerRepository.GetCoreControllerInstance().SendError(errorMessage, true);
                    CoreLogger.LogError(this, errorMessage);
                    return false;
                }
                CoreLogger.LogInfo(this, "Will post answer [gameInstanceId=" + gameInstance.GameInstanceId + ",questionSequenceNumber=" + question.QuestionSequenceNumber + "] at " + postAnswerTime);
                // The delay is the time left until the post-answer moment; a time already passed
                // gives zero or less, and the answer is posted immediately.
                int postAnswerDelay = (int)(postAnswerTime.Value - DateTime.Now).TotalMilliseconds;
                if(postAnswerDelay > 0)
                {
                    Thread.Sleep(postAnswerDelay);
                }
			
                CoreLogger.LogInfo(this, "Posting answer [gameInstanceId=" + gameInstance.GameInstanceId + ",questionSequenceNumber=" + question.QuestionSequenceNumber + "]");
                Answer answer = playerController.GetPlayerAnswer(gameInstance.GameInstanceId, questionSequenceNumber, gameInstance.GameStartTime);
                if (answer == null)
                {
                    // Due to the parallel nature of this we may end up calling this method before the player answer
                    // has been updated. To avoid a fringe condition we will loop around this timeout to give a chance
                    // to the answer to be persisted.
                    Thread.Sleep(POST_ANSWERS_DELAY);
                    answer = playerController.GetPlayerAnswer(gameInstance.GameInstanceId, questionSequenceNumber, gameInstance.GameStartTime);
                    if (answer == null)
                    {
                        // if still nothing, just submit empty, at least player may get the "check success"
                        answer = questionController.CreateAnswer(gameInstance.GameInstanceId, questionSequenceNumber, 0);
                    }
                }
                CoreLogger.LogInfo(this, "Posting answer [gameInstanceId=" + gameInstance.GameInstanceId + ",questionSequenceNumber=" + question.QuestionSequenceNumber + "] answer [" + answer + "]");
                // Only live questions are sent to the server. A failed post only logs a warning,
                // and the reveal loop below keeps checking until the answer is reported as posted.
                if (question.Live)
                {
                    try
                    {
                        dataController.TryPostAnswer(playerController.GetApplicationId(), answer, gameInstance.ServerAddress);			
                    }
                    catch (ApplicationException e)
                    {
                        CoreLogger.LogWarning (this, "Answer post failed. Exception: " + e);
                    }
                }
				
                // Same rule as the post-answer time: no check-success time ends the task,
                // otherwise the task sleeps until that moment.
                DateTime? checkSuccessTime = questionController.GetCheckSuccessTime(gameInstance.GameInstanceId, question.QuestionSequenceNumber);
                if (!checkSuccessTime.HasValue)
                {
                    String errorMessage = "Internal error. Question data has no check success time.";
                    ControllerRepository.GetCoreControllerInstance().SendError(errorMessage, true);
                    CoreLogger.LogError(this, errorMessage);
                    return false;
                }
                CoreLogger.LogInfo(this, "Will check success [gameInstanceId=" + gameInstance.GameInstanceId + ",questionSequenceNumber=" + question.QuestionSequenceNumber + "] at " + checkSuccessTime);
                int checkSuccessDelay = (int)(checkSuccessTime.Value - DateTime.Now).TotalMilliseconds;
                if (checkSuccessDelay > 0)
                {
                    Thread.Sleep(checkSuccessDelay);
				}


                CoreLogger.LogInfo(this, "Check success [gameInstanceId=" + gameInstance.GameInstanceId + ",questionSequenceNumber=" + question.QuestionSequenceNumber + "]");
                // For live questions this is overwritten with the answer's Success after each
                // TryCheckSuccess call, so the last check decides.
                bool isSuccessfulResult = false;
                if (question.Live)
                {
                    int revealAnswerDataAttempts = 0;
                    int revealAnswerDataErrors = 0;
                    do
                    {
                        revealAnswerDataAttempts++;
                        CoreLogger.LogDebug (this, "Reveal answer data pull (" + revealAnswerDataAttempts + ")");
                        try
                        {
                            Answer correctAnswer = null;
                            Question checkSuccessQuestion = null;
                            // Posted takes the return value of TryCheckSuccess; the correct answer
                            // and refreshed question data come back through the out parameters.
                            answer.Posted = dataController.TryCheckSuccess(playerController.GetApplicationId(), answer, out correctAnswer, out checkSuccessQuestion, gameInstance.ServerAddress, question.Safe);
                            if (answer.Posted)
                            {
                                // ensure errors only recorded if they are problematic consecutive ones
                                revealAnswerDataErrors = 0;
                            }
                            CoreLogger.LogDebug (this, "Reveal answer data pull (" + revealAnswerDataAttempts + ") CorrectAnswer=" + correctAnswer + " questionData=" + checkSuccessQuestion);
                            isSuccessfulResult = (bool) answer.Success;
                            if (correctAnswer != null)
                            {
                                question.CorrectAnswer = correctAnswer;
                                // For unsynced questions a received correct answer counts as the
                                // reveal; synced questions are not marked here.
                                if (!question.Synced)
                                {
                                    question.HasReveal = true;
                                }
							}
							if (checkSuccessQuestion != null)
                            {
                                questionController.UpdateQuestionData(gameInstance.GameInstanceId, checkSuccessQuestion);
							}
						}
						catch(ServerTimeoutException e)
                        {
                            CoreLogger.LogWarning (this, "Reveal answer data pull failed. Exception: " + e);
                            revealAnswerDataErrors++; 
						}
						catch(ServerErrorException e)
                        {
                            CoreLogger.LogWarning (this, "Reveal answer data pull failed. Exception: " + e);
                            revealAnswerDataErrors++; 
						}
						catch(OutsideTimeWindowException e)
                        {
                            String errorMessage = "Reveal answer data pull failed. Exception: " + e;
                            ControllerRepository.GetCoreControllerInstance().SendError(errorMessage, true);
                            CoreLogger.LogError (this, errorMessage, e);
                            ControllerRepository.GetGameFlowControllerInstance().CancelGame(gameInstance.GameInstanceId);
                            return false;
						}
						catch (ApplicationException e)
                        {
                            String errorMessage = "Reveal answer data pull failed. Exception: " + e;
                            ControllerRepository.GetCoreControllerInstance().SendError(errorMessage, true);
                            CoreLogger.LogError (this, errorMessage, e);
                            return false;
                        }
                        // Same limit as the question pull; the count resets each time a check
                        // reports the answer as posted.
                        if (revealAnswerDataErrors > ControllerRepository.GetGameFlowControllerInstance().DataPullErrorsLimit)
                        {
                            String errorMessage = "Reveal answer data pull errors limit exceeded.";
                            ControllerRepository.GetCoreControllerInstance().SendError(errorMessage, true);
                            CoreLogger.LogError(this, errorMessage);
                            return false;
                        }

                        // With a reveal but no posted answer, the loop retries at once without
                        // sleeping.
                        if (!question.HasReveal) {
                            Thread.Sleep((int)question.NextPullDelay);
                        }

                        // We want to go around this loop of pulling reveal data until the game data has a reveal and
                        // the last check success has been possible (e.g. the player got an answer posted so we can check
                        // if that answer is correct).
                    } while (!question.HasReveal || !answer.Posted);
                } else {
                    CoreLogger.LogInfo(this, "Checking success [gameInstanceId=" + gameInstance.GameInstanceId + ",questionSequenceNumber=" + question.QuestionSequenceNumber + "] answer [" + answer + "]");
                    // Non-live questions are judged locally against the stored correct answer and
                    // marked as not posted.
                    isSuccessfulResult = ControllerRepository.GetGameFlowControllerInstance().IsAcceptableAnswer(question, question.CorrectAnswer, answer);
                    answer.Posted = false;
                    answer.Success = isSuccessfulResult;
                }

                // The answer is added to the shared list and persisted whether it succeeded or
                // not.
                playerAnswers.Add(answer);
                CoreLogger.LogInfo(this, "Check success result is " + isSuccessfulResult + " [gameInstanceId=" + gameInstance.GameInstanceId + ",questionSequenceNumber=" + question.QuestionSequenceNumber + "]");
                playerController.PersistPlayerAnswer(answer);
                // A prize counts only when this question succeeded.
                if (isSuccessfulResult && question.HasPrize) {
                    Prize wonPrize = question.Prize;
                    CoreLogger.LogInfo (this, "Won prize [" + wonPrize + "] question [gameInstanceId=" + gameInstance.GameInstanceId + ",questionSequenceNumber=" + question.QuestionSequenceNumber + "]");
                    wonPrizes.Add(wonPrize);
                }

                CoreLogger.LogInfo(this, "Question [gameInstanceId=" + gameInstance.GameInstanceId + ",questionSequenceNumber=" + questionSequenceNumber + "] sequence DONE");

                Question nextQuestion = gameInstance.GetQuestion(questionSequenceNumber + 1);
                // The game ends after the last question, or on a failed question that is not Safe;
                // a failed Safe question moves on. The result's success is this question's result
                // alone.
                if (nextQuestion == null || (!isSuccessfulResult && !question.Safe))
                {
                    ControllerRepository.GetGameFlowControllerInstance().InitGameResult(commandListener, gameInstance.GameInstanceId, isSuccessfulResult, wonPrizes.ToArray());
                    DateTime serverCorrectedNow;
                    // Only the server-corrected current time is used; it is passed with every
                    // answer of the run to the prize award.
                    ServerTimeFormat _ = playerController.GetServerTime(null, out serverCorrectedNow);
                    ControllerRepository.GetCampaignsControllerInstance().AwardPrizesForGame(gameInstance.GameInstanceId.GameId, playerAnswers, serverCorrectedNow, null);
                }
                else
                {
                    // Route to next question
                    ControllerRepository.GetGameFlowControllerInstance().InitQuestionInner(commandListener, gameInstance, nextQuestion, wonPrizes, playerAnswers);
				}
			
				// Returns true whether the game ended or moved on to the next question; failures
				// return false earlier.
				return true;
			}
		}
	}
}
