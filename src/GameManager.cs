/*
 * Runs one quiz game session as a single-instance state machine. SetGameState runs the entry
 * action for a new state, then stores that state and resets the per-state timer. Each frame,
 * Update adds to that timer, counts down the on-demand game clock while a question round is in
 * progress, and moves to the next state once a timed threshold is reached. The initialise and
 * ready methods start the on-demand, sym and live flows. Questions pass through a queue: the head
 * of the queue is the question currently in play. When the app resumes during an active game, the
 * whole session is torn down.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using TaldeVex.Backend.Com;
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Command;
using TaldeVex.Domain.Model;

public class GameManager : MonoBehaviour
{
    private const string ONDEMAND_GAME_DURATION = "CS.OnDemand.GameDuration";
    private const string ONDEMAND_GAME_OVER_DURATION = "CS.OnDemand.GameOverDuration";

    public GameManager()
    {
    }

    //audio
    public Script gameFinished;

    /// <summary>
    /// Set true by the initialise methods and by OnDemandSymGameReady, and set false again by the
    /// resume teardown in OnApplicationPause, which only acts while this flag is true.
    /// </summary>
    public bool                 gameActive;
    /// <summary>
    /// While this is true, Update stops the countdown, and SetGameState turns a request for
    /// EGS_ONDEMAND_QUESTION_RETURN into EGS_ONDEMAND_GAME_OVER.
    /// </summary>
    public bool                 gameWon;
 
    /// <summary>
    /// Stays null until SetResult stores a result; InitialiseLiveSyncGame and OnDemandSymGameReady
    /// clear it, but InitialiseLiveGame leaves it as it is.
    /// </summary>
    public TaldeVex.Domain.Command.GameResultCommand result;
    
    /// <summary>
    /// InitialiseLiveGame and OnDemandSymGameReady reset this to 0, and no other method in this
    /// class changes it, including FinishedCurrentQuestion.
    /// </summary>
    public int                  currentQuestion;
    public bool                 currentPracticeGame;
        /// <summary>
        /// Starts at -1 so that the assert in Update fails if a timed on-demand state is entered
        /// before GameTime has been assigned.
        /// </summary>
        private float gameTime = -1.0f;
    

    /// <summary>
    /// Holds the seconds spent in the current state: Update adds each frame's delta and
    /// SetGameState sets it back to zero, so every timed transition measures from the moment the
    /// state was entered.
    /// </summary>
    private float stateTime;

    /// <summary>
    /// Only states that have a case in Update advance by themselves; every other state stays put
    /// until something calls SetGameState.
    /// </summary>
    public enum eGameState
    {
        EGS_OFF,
        EGS_ONDEMAND_REQUEST_NEW_GAME,
        EGS_ONDEMAND_GAME_INTRO,
        EGS_ONDEMAND_GRID_SELECTION,
        EGS_ONDEMAND_QUESTION,
        EGS_ONDEMAND_QUESTION_RETURN,
        EGS_ONDEMAND_TIME_OVER,
        EGS_ONDEMAND_GAME_OVER,
        EGS_ONDEMAND_REPORT_LINES,
        EGS_ONDEMAND_REPORT_SCORE,
        EGS_ONDEMAND_SYM_GAME_INTRO,
        EGS_ONDEMAND_SYM_QUESTION,
        EGS_ONDEMAND_SYM_QUESTION_RETURN,
        EGS_ONDEMAND_SYM_GAME_OVER,
        EGS_ONDEMAND_SYM_REPORT,
        EGS_LIVE_REQUEST_NEW_GAME,
        EGS_LIVE_GAME
    };

    /// <summary>
    /// EGS_OFF has no case in Update or in SetGameState, so nothing happens per frame until an
    /// initialise or ready method changes the state.
    /// </summary>
    private GameManager.eGameState gameState = GameManager.eGameState.EGS_OFF;

    /// <summary>
    /// Used first in, first out: AddQuestion appends to the end, GetCurrentQuestion reads index 0,
    /// and FinishedCurrentQuestion removes index 0.
    /// </summary>
    private List<BaseQuestionCommand> questions = new List<BaseQuestionCommand>();
    private List<MessageCommand> messages = new List<MessageCommand>();
    
    /// <summary>
    /// EBQCS_OFF is -1 and the entries after it count up from 0, so EBQCS_NUM is 3, the number of
    /// styles before it, and EBQCS_SIMPLE_UP, declared after it, is 4.
    /// </summary>
    private enum eBetweenQuestionCamStyle
    {
        EBQCS_OFF = -1,
        EBQCS_ZOOM_OUT_SNAP_IN,
        EBQCS_OUT_LOOK_ZOOM_IN,
        EBQCS_SMOOTH_OUT_IN_WITH_UP,
        EBQCS_NUM,
        EBQCS_SIMPLE_UP,
    };
    
    public const float NEXT_QUESTION_LIGHT_TIME = 2.5f;
    public const float CAM_TO_CORRECT_POSITION = 1.5f;
    
    public GameObject gameBackground;
    public Texture defaultGameBackground;

    /// <summary>
    /// The remaining on-demand time in seconds; the setter accepts any value, and Update decrements
    /// it and clamps it at 0.
    /// </summary>
    public  float GameTime{ get{ return gameTime;} set{ gameTime = value; } }

    /// <summary>
    /// Unity passes true when the app is paused and false when it resumes; only a resume during an
    /// active game clears the question, sets the state to OFF, drops both stored game commands and
    /// runs gameFinished, while a pause only logs.
    /// </summary>
    private void OnApplicationPause( bool paused )
    {
        CoreLogger.LogWarning(this, "GameManager - PAUSE: " + paused);
        if (!paused && gameActive)
        {
            // we need to kill all the ongoing state stuff!!!
            Global.questionManager.ResetQuestion();
            SetGameState(GameManager.eGameState.EGS_OFF);
            gameActive = false;
            // With both commands nulled, InitialiseOnDemandGame would pass null to the command
            // flow until they are set again.
            Global.backendCOM.gameCommand = null;
            Global.backendCOM.gameCommandPractice = null;
            gameFinished.Run();
        }
    }
    
    private void Awake()
    {
        // The first instance registers itself globally; any later instance destroys its whole
        // GameObject, not just this component.
        if( Global.gameManager != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Global.gameManager = this;
        }
    }
       
    // Use this for initialization
    public void Start()
    {
    }
    
    // Update is called once per frame
    void Update()
    {
        //  DEBUG
        stateTime += Time.deltaTime;
        Global.AddDebugText("GAMEMANAGER STATE: " + gameState);
        Global.AddDebugText("### QuestionQueue: " + questions.Count);
     

        // This countdown runs before the per-state switch, so when it moves the game to TIME_OVER,
        // the second switch handles TIME_OVER in the same frame with stateTime at zero.
        switch (gameState)
        {
            case GameManager.eGameState.EGS_ONDEMAND_GRID_SELECTION:
            case GameManager.eGameState.EGS_ONDEMAND_QUESTION:
            case GameManager.eGameState.EGS_ONDEMAND_QUESTION_RETURN:
            {

                Global.Assert(GameTime >= 0, "Game time not set before starting a game");
                // A won game freezes the clock at its current value, but the display is still
                // refreshed every frame.
                if (!gameWon)
                {
                    GameTime -= Time.deltaTime;
                }
                Global.visualManager.OnDemand_SetTimerDisplay(GameTime);
                // For example, GameTime 0.01 with a 0.02 s frame drops to -0.01, is clamped to 0,
                // the time-up display is shown and the state becomes TIME_OVER.
                if (GameTime <= 0.0f)
                {
                    GameTime = 0.0f;
                    Global.visualManager.OnDemand_ShowTimeUp(true);
                    SetGameState(GameManager.eGameState.EGS_ONDEMAND_TIME_OVER);
                }
                break;
            }
        }
        switch (gameState)
        {
            case GameManager.eGameState.EGS_ONDEMAND_GAME_INTRO:
            {
               
                 // With the 5 s default and stateTime at 3.2, 1.8 is shown; the value can reach
                 // zero or go slightly negative on the last frame, because the exit check comes
                 // after this call.
                 Global.visualManager.OnDemand_UpdateGetReady(onDemandIntroDuration - stateTime);
                //wait a few seconds while message saying get ready is on screen
                if (stateTime >= onDemandIntroDuration)
                {
                    // The timer display is turned on just before grid selection, which is the
                    // first state in which the countdown runs.
                    Global.visualManager.OnDemand_ShowTimer(true);
                    SetGameState(GameManager.eGameState.EGS_ONDEMAND_GRID_SELECTION);
                }
                break;
            }
            case GameManager.eGameState.EGS_ONDEMAND_GRID_SELECTION:
            {
                //check for input selected the grid question
                int selectedCube = Global.visualManager.OnDemand_GetSelection();
                // A negative value means nothing was selected this frame; if OnDemand_SelectSquare
                // returns false, the state stays in grid selection and polls again next frame.
                if (selectedCube >= 0)
                {
                    //begin new question
                    if ( Global.visualManager.OnDemand_SelectSquare( selectedCube ) == true )
                    {
                        SetGameState(GameManager.eGameState.EGS_ONDEMAND_QUESTION);
                    }
                    
                }
                break;
            }
            // There is no case here for EGS_ONDEMAND_QUESTION, so in that state Update only runs
            // the countdown above.
            case GameManager.eGameState.EGS_ONDEMAND_QUESTION_RETURN:
            {
                if (stateTime >= Global.visualManager.OnDemand_GetQuestionReturnTime() )
                {
                    SetGameState(GameManager.eGameState.EGS_ONDEMAND_GRID_SELECTION);
                }
                break;
            }
            case GameManager.eGameState.EGS_ONDEMAND_TIME_OVER:
            {
                // A timeout and a normal game over both wait for the same game-over duration and
                // then lead to the same line report.
                if (stateTime >= Global.visualManager.OnDemand_GetGameOverDuration() )
                {
                    SetGameState(GameManager.eGameState.EGS_ONDEMAND_REPORT_LINES);
                }
                break;
            }
            case GameManager.eGameState.EGS_ONDEMAND_GAME_OVER:
            {
                if (stateTime >= Global.visualManager.OnDemand_GetGameOverDuration() )
                {
                    SetGameState(GameManager.eGameState.EGS_ONDEMAND_REPORT_LINES);
                }
                break;
            }
            case GameManager.eGameState.EGS_ONDEMAND_REPORT_LINES:
            {
                //wait a few seconds to report results (during this time the losing cubes are wiggling)

                if (stateTime >= Global.visualManager.OnDemand_GetGameOverReportDuration() )
                {
                    SetGameState(GameManager.eGameState.EGS_ONDEMAND_REPORT_SCORE);
                }
                break;
            }
            // REPORT_SCORE has no exit in Update, so leaving it takes a SetGameState call from
            // elsewhere.
            case GameManager.eGameState.EGS_ONDEMAND_REPORT_SCORE:
            {
                    break;
            }
            case GameManager.eGameState.EGS_ONDEMAND_SYM_GAME_INTRO:
            {
                // The sym intro uses the same duration as the regular intro and also continues
                // into the on-demand grid selection.
                Global.visualManager.OnDemand_UpdateGetReady(onDemandIntroDuration - stateTime);
                //wait a few seconds while message saying get ready is on screen
                if (stateTime >= onDemandIntroDuration)
                {
                    Global.visualManager.OnDemand_ShowTimer(true);
                    SetGameState(GameManager.eGameState.EGS_ONDEMAND_GRID_SELECTION);
                }
                break;
            }
            case GameManager.eGameState.EGS_ONDEMAND_SYM_QUESTION_RETURN:
            {
                if (stateTime >= Global.visualManager.OnDemand_GetQuestionReturnTime() )
                {
                    SetGameState(GameManager.eGameState.EGS_ONDEMAND_GRID_SELECTION);
                }
                break;
            }
            case GameManager.eGameState.EGS_ONDEMAND_SYM_GAME_OVER:
            {
                if (stateTime >= Global.visualManager.OnDemand_GetGameOverDuration() )
                {
                    SetGameState(GameManager.eGameState.EGS_ONDEMAND_REPORT_LINES);
                }
                break;
            }
            case GameManager.eGameState.EGS_ONDEMAND_SYM_REPORT:
            {
                //wait a few seconds to report results (during this time the losing cubes are wiggling)

                if (stateTime >= Global.visualManager.OnDemandSym_GetGameOverReportDuration() )
                {
                    // gameFinished runs before the state turns OFF, and only after the sym report
                    // duration has passed.
                    gameFinished.Run();
                    SetGameState(GameManager.eGameState.EGS_OFF);
                }
                break;
            }
        }
    }

    /// <summary>
    /// The number of seconds both intro states wait before grid selection starts.
    /// </summary>
    private float onDemandIntroDuration = 5.0f;

    /// <summary>
    /// Starts the backend command flow with either the practice command or the normal command, then
    /// enters REQUEST_NEW_GAME, whose entry action asks the backend for the on-demand game;
    /// gameWon, gameActive and the question queue are not reset here.
    /// </summary>
    public void InitialiseOnDemandGame(bool practiceGame)
    {
        if( practiceGame )
        {
            COMRepository.GetGameInstanceCOMInstance().PerformGameCommandFlow( Global.backendCOM.gameCommandPractice );
        }
        else
        {
            // normal game
            COMRepository.GetGameInstanceCOMInstance().PerformGameCommandFlow( Global.backendCOM.gameCommand );
        }
        
        SetGameState(GameManager.eGameState.EGS_ONDEMAND_REQUEST_NEW_GAME);
    }

    public void OnDemandGameReady()
    {
        // Both branches enter GAME_INTRO; the state check only decides whether a debug note is
        // logged when the call arrives outside REQUEST_NEW_GAME.
        if( gameState == GameManager.eGameState.EGS_ONDEMAND_REQUEST_NEW_GAME )
        {
            SetGameState(GameManager.eGameState.EGS_ONDEMAND_GAME_INTRO);
        }
        else
        {
            CoreLogger.LogDebug(this, "Not waiting for a new game so just start the ondemand game intro");
            SetGameState(GameManager.eGameState.EGS_ONDEMAND_GAME_INTRO);
        }
    }

    //new live sync game system
    public void OnDemandSymGameReady()
    {
        // This always counts as a non-practice game and clears the question queue, unlike the two
        // live initialise methods.
        currentPracticeGame = false;
        currentQuestion = 0;
        questions.Clear();

        gameWon     = false;
        gameActive  = true;
        result = null;

        LocalGlobal.data.Vibrate();
        // Entering LIVE_GAME runs Live_StartIntro before the analytics lookup below, so the game
        // has already started if that lookup fails.
        SetGameState(GameManager.eGameState.EGS_LIVE_GAME);
        
        //TELL ANALYTICS GAME HAS STARTED
        
        AnalyticsCOM    analytics   = null;
        GameInstanceId  id          = null;
        // Any exception while fetching the analytics instance or the id, such as a null
        // gameCommand, is rethrown as InvalidOperationException with the original exception as its
        // inner exception.
        try
        {
            analytics   = COMRepository.GetAnalyticsCOMInstance();
            id          = Global.backendCOM.gameCommand.GameInstanceId;
        }
        catch( Exception e )
        {
            throw new InvalidOperationException( "GameManager.OnDemandSymGameReady: a required globally accessed instance is null at this time.", e );
        }
        
        // A lookup that returns null without throwing raises the same exception type, so the start
        // event is sent only when both values are present.
        if( analytics == null || id == null )
            throw new InvalidOperationException( "GameManager.OnDemandSymGameReady: a required globally accessed instance is null at this time." );
        else
            analytics.SendGameStartEvent( id );
    }
    
    public void LiveGameReady()
    {
        // The call is ignored unless the game is waiting in LIVE_REQUEST_NEW_GAME, so a duplicate
        // or late ready call does not restart the live intro.
        if( gameState == GameManager.eGameState.EGS_LIVE_REQUEST_NEW_GAME )
        {
            SetGameState(GameManager.eGameState.EGS_LIVE_GAME);

        }
    }
    
    public void InitialiseLiveSyncGame( bool practiceGame )
    {
        CoreLogger.LogDebug(this, "CALLING InitialiseLiveSyncGame");
        // Unlike InitialiseLiveGame, this clears result but does not reset currentQuestion.
        currentPracticeGame = practiceGame;

        gameWon     = false;
        gameActive  = true;
        result      = null;

        SetGameState(GameManager.eGameState.EGS_LIVE_REQUEST_NEW_GAME);
    }
    
    public void InitialiseLiveGame(bool practiceGame)
    {
        CoreLogger.LogDebug(this, "~~~ ~~~ ~~~ InitialiseLiveGame called");
        
        // Unlike InitialiseLiveSyncGame, this resets currentQuestion but leaves any earlier result
        // in place.
        currentQuestion = 0;
        currentPracticeGame = practiceGame;
        
        gameWon     = false;
        gameActive  = true;
        
        SetGameState(GameManager.eGameState.EGS_LIVE_REQUEST_NEW_GAME);
    }

    public void AddQuestion(BaseQuestionCommand cmd)
    {
        questions.Add(cmd);
    }
    
    public void SetResult(GameResultCommand cmd)
    {
        result = cmd;
    }
    
    /// <summary>
    /// Writes won only when a result exists and reports that through the return value; with a
    /// stored result where GameWon is true, won becomes true and the method returns true, and with
    /// no result won keeps the caller's value and the method returns false.
    /// </summary>
    public bool GetResult(ref bool won)
    {
        
        if(result != null)
        {
            won = result.GameWon;
            return true;
        }
        else
            return false;
        
    }
    
    /// <summary>
    /// Only reads the head of the queue; the question stays queued until FinishedCurrentQuestion
    /// removes it.
    /// </summary>
    public BaseQuestionCommand GetCurrentQuestion()
    {
        if(questions.Count > 0)
        {
            return questions[0];    
        }
        else
            return null;
    }

    public void FinishedCurrentQuestion()
    {
        // On an empty queue this logs an error and changes nothing, without throwing.
        if (questions.Count > 0)
        {
            // remove the current question
            questions.RemoveAt(0);
            CoreLogger.LogDebug(this, "FinishedCurrentQuestion: Removed old question");
        }
        else
        {
            CoreLogger.LogError(this, "FinishedCurrentQuestion: Trying to finish a question when there are none");
        }
    }
    
    public void ShowGenericErrorMessage()
    {
        // The analytics pop-up event is sent before the alert is shown; the alert's single button
        // runs errorExitScript, and errorMessageActive is set afterwards.
        COMRepository.GetAnalyticsCOMInstance().SendPopUpEvent("/MultichoiceQuiz/GenericError", Global.textManager.GetText("#SYSTEM_ERROR_MESSAGE_GENERAL"), true);
        
         Global.alertScreenManager.ShowAlertScreen(AlertScreenManager.AlertType.SINGLE_BUTTON, 
                                                  string.Empty, 
                                                  "#SYSTEM_ERROR_MESSAGE_GENERAL", 
                                                  new string[]{"#SYSTEM_ERROR_MESSAGE_BUTTON"}, 
                                                  new Script[]{Global.messageManager.errorExitScript}, 
                                                  null,
                                                  null);
        Global.questionManager.errorMessageActive = true;
    }
    
    public void SetGameState(eGameState newState)
    {
        // The entry actions below run while gameState still holds the previous state; calling this
        // with the current state runs the entry action again and restarts the state timer.
        CoreLogger.LogWarning(this, "New Game State: " + newState + " (from "+gameState+")");
        switch (newState)
        {
            case eGameState.EGS_ONDEMAND_REQUEST_NEW_GAME:
            {
                Global.backendCOM.GetOnDemandGame();
                break;
            }
            case eGameState.EGS_ONDEMAND_GAME_INTRO:
            {
                Global.visualManager.OnDemand_StartIntro();
                break;
            }
            case eGameState.EGS_ONDEMAND_QUESTION:
            {
                Global.visualManager.OnDemand_StartQuestion();
                break;
            }
            case eGameState.EGS_ONDEMAND_QUESTION_RETURN:
            {
                
                //if a game over was forced due to the timer finishing, this would overwrite it back to EGS_ONDEMAND_GAME_OVER, so protect the state
                if (gameState == eGameState.EGS_ONDEMAND_TIME_OVER)
                    return;
                
                if (gameWon == true)
                {
                    //the game has now been won - so we use this as kind of an intercept between question return and moving on to the game over state
                    newState = eGameState.EGS_ONDEMAND_GAME_OVER;
                }
                break;
            }
            case eGameState.EGS_ONDEMAND_REPORT_LINES:
            {
                Global.visualManager.OnDemand_StartReportResult();
                break;
            }
            case eGameState.EGS_ONDEMAND_REPORT_SCORE:
            {
                Global.visualManager.OnDemand_StartReportScore();
                break;
            }
                
            //--------------------------------
            case eGameState.EGS_LIVE_REQUEST_NEW_GAME:
            {
                Global.visualManager.Live_RequestNewGame();
                break;
            }
            case eGameState.EGS_LIVE_GAME:
            {
                Global.visualManager.Live_StartIntro();
                break;
            }
            

            case eGameState.EGS_ONDEMAND_SYM_REPORT:
            {
                //Analytics
                COMRepository.GetAnalyticsCOMInstance().SendGameEndEvent( Global.backendCOM.gameCommand.GameInstanceId, - 1 );
                
                
                Global.visualManager.OnDemandSym_StartReportResult();
                break;
            }


        }
        
        gameState = newState;
        stateTime = 0.0f;
        
    }

    //sym game - called once the report command comes back from the backend to tell us about the results that we've just sent
    public void ReportCommandRecieved()
    {
        
    }

    //called once the final question of a game has been answered
    public void FinishedLastQuestion()
    {
        // After this, Update waits for the sym report duration, runs gameFinished and then
        // switches the state to OFF.
        SetGameState(GameManager.eGameState.EGS_ONDEMAND_SYM_REPORT);
        
    }

    public void UpdateGameBackground(Texture tex)
    {
        // A null texture falls back to the default; "_MainTex" is the main texture slot of the
        // standard Unity shaders, and reading renderer.material gives this renderer its own
        // material instance, so other objects are not affected.
        if( null != tex )
        {
            gameBackground.renderer.material.SetTexture("_MainTex", tex);
        }
        else
        {
            gameBackground.renderer.material.SetTexture("_MainTex", defaultGameBackground);
        }
    }
}
