/*
 * Drives a question through a timed sequence of flow states, one frame at a time. When the game
 * manager has a current question, StartQuestion builds an ordered array of flow states from the
 * command's flags and durations, and Update walks through that array. Each flow state passes
 * through processState: the ACTIVE phase ends pageFadeTime seconds before the state's duration
 * runs out, and TRANSITION_OUT ends at the full duration. The Script slots run when a state
 * starts, when a phase exits and on some per-frame updates. cumQuestionTime holds the scheduled
 * start of the current state and moves forward by each finished duration, while a state whose
 * duration isn't known yet keeps it at the current time; a message from the message manager
 * freezes all of this until errorMessageActive is cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using TaldeVex.Core.Tools;
using TaldeVex.Backend.Com;

using TaldeVex.Domain.Command;
using TaldeVex.Domain.Model;

public class QuestionManager : MonoBehaviour 
{	
	/// <summary>
	/// True from StartQuestion until the last flow state ends; while false, Update tries to fetch
	/// the next question from the game manager.
	/// </summary>
	public bool questionActive = false;
	/// <summary>
	/// Ordered states for the current question, built by GetQuestionStateSequence;
	/// questionFlowIndex points into it, and reaching its length finishes the question.
	/// </summary>
	public eQuestionFlowState[] questionFlow;
	public int questionFlowIndex;
	/// <summary>
	/// Wall-clock time at which the current flow state started, or is due to start while in
	/// EFS_START; every state's end time is measured from it.
	/// </summary>
	public DateTime cumQuestionTime;
	/// <summary>
	/// False until a QuestionStartTime has been read from the command; EFS_START waits for as long
	/// as it stays false.
	/// </summary>
	public bool isCumQuestionTimeValid = false;

	bool checkingAnswerMsgShown = false;
	/// <summary>
	/// While true, Update skips all question logic; it is set whenever the message manager reports
	/// a message and cleared by ResetQuestion or StartQuestion.
	/// </summary>
	public bool errorMessageActive = false;

	/// <summary>
	/// Seconds before a state's end at which the ACTIVE phase gives way to TRANSITION_OUT, so the
	/// exit scripts get that long to fade the page.
	/// </summary>
	public float pageFadeTime = 0.5f;
	
	public Script stateStartPrePage;
	public Script stateStartPreQuestion;
	public Script stateStartQuestionPrize;
	public Script stateStartQuestionGetReady;
	public Script stateStartQuestionPicture;
	public Script stateStartQuestion;
	public Script stateStartQuestionAnswers;
	public Script stateStartEliminatorAnswer;
	public Script stateStartQuestionPostingAnswer;
	public Script stateStartQuestionCalcAnswer;
	public Script stateStartQuestionCheckingAnswer;
	public Script stateStartQuestionWaitForCheckSuccess;
	public Script stateStartQuestionWaitForRevealStart;
	public Script stateStartEliminatorResult;
	public Script stateStartQuestionResult;
	public Script stateStartQuestionResultConfirm;
	public Script stateExitQuestionStateStart;
	public Script stateExitQuestionStateActive;
	public Script stateExitQuestionStateTransitionOut;
	public Script stateUpdateQuestionAnswers;
	public Script stateUpdateEliminatorAnswer;
	
	/// <summary>
	/// Phase of the current flow state: EFS_START waits for the question start time, EFS_ACTIVE and
	/// EFS_TRANSITION_OUT split each state's duration, and EFS_OFF is set once the game result is
	/// in.
	/// </summary>
	public eProcessState processState = eProcessState.EFS_START;
	/// <summary>
	/// Starts true so no eliminator answer is posted before an ELIMINATOR_ANSWER state opens
	/// posting; entering that state sets it false, the first post sets it true again, and
	/// ResetQuestion also clears it.
	/// </summary>
	bool eliminatorAnswerPosted = true;
	/// <summary>
	/// Index of the last answer button accepted in QUESTION_ANSWERS, or -1 when none has been
	/// pressed for this question.
	/// </summary>
	int answerButtonPressed = -1;
	
	/// <summary>
	/// Cache the computed durations of QUESTION_CHECKING_ANSWER and QUESTION_WAIT_FOR_REVEAL_START.
	/// Both are measured from the moment their data first appears, so recomputing them on later
	/// frames would shorten them. Both flags are cleared for each new question.
	/// </summary>
	bool hasCheckSuccessDuration = false;
	int calculatedCheckSuccessDuration = 0;
	
	bool hasRevealStartDuration = false;
	int calculatedRevealStartDuration = 0;
	
	/// <summary>
	/// Duration in seconds of the most recently completed flow state, set as that state leaves
	/// TRANSITION_OUT.
	/// </summary>
	float lastStateDuration = 0.0f;
	
	
	/// <summary>
	/// Steps of a question's flow; GetQuestionStateSequence adds them in this declaration order and
	/// skips those the command doesn't call for.
	/// </summary>
	[Serializable]
	public enum eQuestionFlowState
	{
		UNSET,
		PRE_PAGE,
		PRE_QUESTION,
		QUESTION_PRIZE,
		QUESTION_GET_READY,
		QUESTION_PICTURE,
		QUESTION, 
		QUESTION_ANSWERS,
		ELIMINATOR_ANSWER,
		QUESTION_POSTING_ANSWER,
		QUESTION_CALC_ANSWER,
		QUESTION_CHECKING_ANSWER,
		QUESTION_WAIT_FOR_CHECK_SUCCESS,
		QUESTION_WAIT_FOR_REVEAL_START,
		ELIMINATOR_RESULT,
		QUESTION_RESULT,
		QUESTION_RESULT_CONFIRM
	};

	public enum eProcessState
	{
		EFS_OFF,
		EFS_START,
		EFS_ACTIVE,
		EFS_TRANSITION_OUT
	}

	
	//----------------------------------------
	void Awake()
	{
		// Keeps a single instance: a later copy destroys its whole GameObject, and the first copy
		// registers itself in Global.questionManager.
		if (Global.questionManager != null)
		{
			DestroyObject(gameObject);
		}
		else
		{
			Global.questionManager = this;
		}
	}
	
	void Start() 
	{
		// Runs in Start, after every Awake, so each script slot is filled before the first Update
		// can run a state script.
		InitialiseDefaultScripts();
	}
	
	//----------------------------------------
	public void InitialiseDefaultScripts()
	{
		// Hands each script slot by ref to Global.FillScript, together with its matching local
		// command and a name equal to the field name; a new slot needs its own line here.
		Global.FillScript(ref stateStartPrePage, Script.eScriptCmd.ESC_NULL, LocalScript.eLocalScriptCmd.ELSC_STATESTARTPREPAGE, "stateStartPrePage");
		Global.FillScript(ref stateStartPreQuestion, Script.eScriptCmd.ESC_NULL, LocalScript.eLocalScriptCmd.ELSC_STATESTARTPREQUESTION, "stateStartPreQuestion");
		Global.FillScript(ref stateStartQuestionPrize, Script.eScriptCmd.ESC_NULL, LocalScript.eLocalScriptCmd.ELSC_STATESTARTQUESTIONPRIZE, "stateStartQuestionPrize");
		Global.FillScript(ref stateStartQuestionGetReady, Script.eScriptCmd.ESC_NULL, LocalScript.eLocalScriptCmd.ELSC_STATESTARTQUESTIONGETREADY, "stateStartQuestionGetReady");
		Global.FillScript(ref stateStartQuestionPicture, Script.eScriptCmd.ESC_NULL, LocalScript.eLocalScriptCmd.ELSC_STATESTARTQUESTIONPICTURE, "stateStartQuestionPicture");
		Global.FillScript(ref stateStartQuestion, Script.eScriptCmd.ESC_NULL, LocalScript.eLocalScriptCmd.ELSC_STATESTARTQUESTION, "stateStartQuestion");
		Global.FillScript(ref stateStartQuestionAnswers, Script.eScriptCmd.ESC_NULL, LocalScript.eLocalScriptCmd.ELSC_STATESTARTQUESTIONANSWERS, "stateStartQuestionAnswers");
		Global.FillScript(ref stateStartEliminatorAnswer, Script.eScriptCmd.ESC_NULL, LocalScript.eLocalScriptCmd.ELSC_STATESTARTELIMINATORANSWER, "stateStartEliminatorAnswer");
		Global.FillScript(ref stateStartQuestionPostingAnswer, Script.eScriptCmd.ESC_NULL, LocalScript.eLocalScriptCmd.ELSC_STATESTARTQUESTIONPOSTINGANSWER, "stateStartQuestionPostingAnswer");
		Global.FillScript(ref stateStartQuestionCalcAnswer, Script.eScriptCmd.ESC_NULL, LocalScript.eLocalScriptCmd.ELSC_STATESTARTQUESTIONCALCANSWER, "stateStartQuestionCalcAnswer");
		Global.FillScript(ref stateStartQuestionCheckingAnswer, Script.eScriptCmd.ESC_NULL, LocalScript.eLocalScriptCmd.ELSC_STATESTARTQUESTIONCHECKINGANSWER, "stateStartQuestionCheckingAnswer");
		Global.FillScript(ref stateStartQuestionWaitForCheckSuccess, Script.eScriptCmd.ESC_NULL, LocalScript.eLocalScriptCmd.ELSC_STATESTARTQUESTIONWAITFORCHECKSUCCESS, "stateStartQuestionWaitForCheckSuccess");
		Global.FillScript(ref stateStartQuestionWaitForRevealStart, Script.eScriptCmd.ESC_NULL, LocalScript.eLocalScriptCmd.ELSC_STATESTARTQUESTIONWAITFORREVEALSTART, "stateStartQuestionWaitForRevealStart");
		Global.FillScript(ref stateStartEliminatorResult, Script.eScriptCmd.ESC_NULL, LocalScript.eLocalScriptCmd.ELSC_STATESTARTELIMINATORRESULT, "stateStartEliminatorResult");
		Global.FillScript(ref stateStartQuestionResult, Script.eScriptCmd.ESC_NULL, LocalScript.eLocalScriptCmd.ELSC_STATESTARTQUESTIONRESULT, "stateStartQuestionResult");
		Global.FillScript(ref stateStartQuestionResultConfirm, Script.eScriptCmd.ESC_NULL, LocalScript.eLocalScriptCmd.ELSC_STATESTARTQUESTIONRESULTCONFIRM, "stateStartQuestionResultConfirm");
		Global.FillScript(ref stateExitQuestionStateStart, Script.eScriptCmd.ESC_NULL, LocalScript.eLocalScriptCmd.ELSC_STATEEXITQUESTIONSTATESTART, "stateExitQuestionStateStart");
		Global.FillScript(ref stateExitQuestionStateActive, Script.eScriptCmd.ESC_NULL, LocalScript.eLocalScriptCmd.ELSC_STATEEXITQUESTIONSTATEACTIVE, "stateExitQuestionStateActive");
		Global.FillScript(ref stateExitQuestionStateTransitionOut, Script.eScriptCmd.ESC_NULL, LocalScript.eLocalScriptCmd.ELSC_STATEEXITQUESTIONSTATETRANSITIONOUT, "stateExitQuestionStateTransitionOut");
		Global.FillScript(ref stateUpdateQuestionAnswers, Script.eScriptCmd.ESC_NULL, LocalScript.eLocalScriptCmd.ELSC_STATEUPDATEQUESTIONANSWERS, "stateUpdateQuestionAnswers");
		Global.FillScript(ref stateUpdateEliminatorAnswer, Script.eScriptCmd.ESC_NULL, LocalScript.eLocalScriptCmd.ELSC_STATEUPDATEELIMINATORANSWER, "stateUpdateEliminatorAnswer");
	}
	
	
	//----------------------------------------
	public void ResetQuestion()
	{
		// Returns the manager to idle so Update picks up the next question. Unlike StartQuestion,
		// it also clears the current command and reopens eliminator posting.
		questionActive = false;
		questionFlow = null;
		questionFlowIndex = 0;
		errorMessageActive = false;
		checkingAnswerMsgShown = false;
		
		processState = eProcessState.EFS_START;
		
		Global.currQuestionCommand = null;
		
		hasCheckSuccessDuration = false;
		hasRevealStartDuration = false;
		
		eliminatorAnswerPosted = false;
		
		isCumQuestionTimeValid = false;
		
		answerButtonPressed = -1;
	}

	//----------------------------------------
	public void StartQuestion(BaseQuestionCommand cmd)
	{
		// A second start while a question runs is ignored with a warning, so the running flow and
		// its timing are left untouched.
		if (questionActive)
		{
			CoreLogger.LogWarning(this, "### Trying to start a new question while one is still active");
			return;
		}
		
		Global.currQuestionCommand = cmd;
		
		// The start time may not be present yet; in that case EFS_START keeps polling the command
		// in Update until HasQuestion turns true.
		if (Global.currQuestionCommand.HasQuestion)
		{
			cumQuestionTime = (DateTime)Global.currQuestionCommand.QuestionStartTime;
			CoreLogger.LogDebug(this, "Recieved QuestionStartTime at StartQuestion");
			isCumQuestionTimeValid = true;
		}
		else isCumQuestionTimeValid = false;
		
		// The flow is built once per question here; the held states compute their durations later,
		// when the flow reaches them.
		questionFlow = GetQuestionStateSequence(Global.currQuestionCommand);
				
		CoreLogger.LogDebug(this, "### Starting question: " + Global.currQuestionCommand);

		processState = eProcessState.EFS_START;	
		
		questionFlowIndex = 0;
		
		// Clears the cached check-success and reveal durations so the new question measures its
		// own.
		hasCheckSuccessDuration = false;
		hasRevealStartDuration = false;
		
		questionActive = true;
		errorMessageActive = false;
		
		answerButtonPressed = -1;
		
		// Reports the question view to analytics with a path of the form
		// /MultichoiceQuiz/<GameId>/Question/<sequence number>, built from the current game
		// command.
		COMRepository.GetAnalyticsCOMInstance().SendQuestionStartView("/MultichoiceQuiz/" + Global.backendCOM.gameCommand.GameInstanceId.GameId + "/Question/" + cmd.QuestionSequenceNumber, Global.backendCOM.gameCommand.GameInstanceId, cmd.QuestionSequenceNumber);
	}
	
	//----------------------------------------
	void Update() 
	{	
		Global.AddDebugText("###### cumQuestionTime: " + cumQuestionTime);	
		Global.AddDebugText("###### errorMessageActive: " + errorMessageActive + "   questionActive: " + questionActive + "    processState: " + processState + "   gameActive: " + Global.gameManager.gameActive);
			
		// A pending message stops all question processing, timers included, until
		// errorMessageActive is cleared outside Update.
		if (!errorMessageActive)
		{
			if (questionActive)
			{
				switch (processState)
				{
					case eProcessState.EFS_START:
					{
						//Wait for the question to start
						if (isCumQuestionTimeValid)
						{
							Global.AddDebugText("### Starting question in: " + (cumQuestionTime - DateTime.Now));
							// Nothing runs until the question's start time. Then
							// StartNextState(true) enters index 0 without advancing, and the
							// start-phase exit script runs only after that state's own start
							// script.
							if (DateTime.Now >= cumQuestionTime)
							{
								CoreLogger.LogDebug(this, "Starting first question with a time difference of " +(DateTime.Now-cumQuestionTime) + "  [" + Global.currQuestionCommand.QuestionStartTime + "]");
								StartNextState(true);
								RunScriptSafe(stateExitQuestionStateStart);
							}
						}
						else if (Global.currQuestionCommand.HasQuestion)
						{
							// The start time arrived after StartQuestion; it is picked up here and
							// counted from on the next frame.
							cumQuestionTime = (DateTime)Global.currQuestionCommand.QuestionStartTime;
							CoreLogger.LogDebug(this, "Recieved QuestionStartTime at Question Update");
							isCumQuestionTimeValid = true;
						}
						else
						{
							// With no question data yet, the only thing that changes anything is a
							// pending message, which sets errorMessageActive.
							if (Global.messageManager.CheckForMessage())
							{
								errorMessageActive = true;
							}
						}
					}
					break;
					
					case eProcessState.EFS_ACTIVE:
					{
						Global.AddDebugText("### Active[" + questionFlowIndex + "]: " + questionFlow[questionFlowIndex]);
						float? currStateDuration = GetStateDuration(questionFlow[questionFlowIndex]);
						if (currStateDuration != null)
						{
							// The ACTIVE phase ends pageFadeTime early. With cumQuestionTime at T,
							// a 5000 ms state and a fade of 0.5 s, the active exit script runs at
							// T+4.5 s.
							if (DateTime.Now >= cumQuestionTime.AddSeconds((float)currStateDuration - pageFadeTime ))
							{
								RunScriptSafe(stateExitQuestionStateActive);
								processState = eProcessState.EFS_TRANSITION_OUT;
							}
						}
						else
						{
							// Setting cumQuestionTime to the current time on every frame pauses
							// the state. Once its duration becomes known, it counts from about
							// that frame rather than from the state's start.
							cumQuestionTime = DateTime.Now;
							Global.AddDebugText("### !!! PAUSED BY NO stateDuration (_ACTIVE)");				
						}

						// Per-state work runs every frame in both phases, even while the state is
						// held.
						ProcessStateUpdates();	
					}
					break;
					
					case eProcessState.EFS_TRANSITION_OUT:
					{
						Global.AddDebugText("### Transition_out[" + questionFlowIndex + "]: " + questionFlow[questionFlowIndex]);
						float? currStateDuration = GetStateDuration(questionFlow[questionFlowIndex]);
						if (currStateDuration != null)
						{
							// TRANSITION_OUT finishes at the full duration, which is T+5 s in the
							// example above.
							if (DateTime.Now >= cumQuestionTime.AddSeconds((float)currStateDuration))
							{
								// The next state starts from the scheduled end, T+5 s, not from
								// the current time, so frame lag doesn't add up across states.
								cumQuestionTime = cumQuestionTime.AddSeconds((float)currStateDuration);
								lastStateDuration =  (float)currStateDuration;
								RunScriptSafe(stateExitQuestionStateTransitionOut);
								StartNextState(false);
							}
						}
						else
						{
							cumQuestionTime = DateTime.Now;
							Global.AddDebugText("### !!! PAUSED BY NO stateDuration (_OUT)");				
						}

						ProcessStateUpdates();
					}
					break;
				}
			}
			else
			{
				// Do Question logic
				if (Global.gameManager.gameActive)
				{
					// Between questions, a current question from the game manager starts the next
					// one unless LocalGlobal.forceError is set. Otherwise the game result is
					// polled, and once GetResult reports it, the game is ended and the manager
					// moves to EFS_OFF.
					if (
						(Global.gameManager.GetCurrentQuestion() != null) 
						&& 
						!LocalGlobal.forceError
					)
					{
						StartQuestion(Global.gameManager.GetCurrentQuestion());
					}
					else
					{
						bool gameWon = false;
						if (Global.gameManager.GetResult(ref gameWon))
						{
							Global.gameManager.gameActive = false;
							processState = eProcessState.EFS_OFF;
							Global.gameManager.FinishedLastQuestion();
						}
					}
				}
			}
			
			
			
			// Checked every frame, also while a question runs, so a message can freeze the flow in
			// any phase.
			if (Global.messageManager.CheckForMessage())
			{
				errorMessageActive = true;
			}
			
		}
	}

	//----------------------------------------
	void ProcessStateUpdates()
	{
		if (questionActive)
		{
			// Only ELIMINATOR_ANSWER runs a script every frame; the answer-processing states poll
			// the message manager so an error raised while they wait freezes the flow.
			switch (questionFlow[questionFlowIndex])
			{
				case eQuestionFlowState.PRE_PAGE:
					{
					}
					break;
				case eQuestionFlowState.QUESTION_ANSWERS:
					{
					}
					break;
				case eQuestionFlowState.ELIMINATOR_ANSWER:
					{
						//Run script every update (Eg. Update Eliminated state)
						RunScriptSafe(stateUpdateEliminatorAnswer);
					}
					break;
				case eQuestionFlowState.QUESTION_POSTING_ANSWER:
				case eQuestionFlowState.QUESTION_CALC_ANSWER:
				case eQuestionFlowState.QUESTION_CHECKING_ANSWER:
				case eQuestionFlowState.QUESTION_WAIT_FOR_CHECK_SUCCESS:
					{
						if (Global.messageManager.CheckForMessage())
						{
							errorMessageActive = true;
						}
						else
						{
							// Records once that Global.continueMsg was seen during these states;
							// it stays set until ResetQuestion.
							if ((Global.continueMsg) && (checkingAnswerMsgShown == false))
							{
								checkingAnswerMsgShown = true;
							}
						}
					}
					break;
			}
				
		}
	}
	
	//----------------------------------------
	public bool AnswerButtonPressed(int buttonIndex)
	{
		// A press counts only during QUESTION_ANSWERS, and a later press replaces an earlier one.
		// This reads questionFlow, so a question must have been started first.
		if (questionFlow[questionFlowIndex] == eQuestionFlowState.QUESTION_ANSWERS)
		{
			answerButtonPressed = buttonIndex;
			return true;
		}

		return false;
	}
	
	//----------------------------------------
	public int GetAnswer()
	{
		// -1 when no press has been accepted for the current question.
		return answerButtonPressed;
	}
	
	
	//----------------------------------------
	public long PostEliminatorAnswer(float? forceTime, int eliminatorAnswer, DateTime? eliminatorAnswerTime)
	{
		// Posts at most once per ELIMINATOR_ANSWER state; later calls return 0 and post nothing.
		if (eliminatorAnswerPosted == false)
		{
			long ms = 0;
			
			// Without an answer time the post carries 0 ms, even when forceTime is given.
			if (eliminatorAnswerTime == null)
			{
				CoreLogger.LogWarning(this, "Posting Eliminator answer without an answer time");
				ms = 0;
			}
			else
			{
				// forceTime is in seconds, so 2.5 becomes 2500 ms. Otherwise the time is measured
				// from cumQuestionTime, the start of the current state, and truncated to whole
				// milliseconds.
				if (forceTime != null)
					ms = (long)(((float)forceTime) * 1000);
				else
				{
					TimeSpan ts = (DateTime)eliminatorAnswerTime - cumQuestionTime;
					ms = (long)ts.TotalMilliseconds;
				}
			}

			((EliminatorQuestionCommand)Global.currQuestionCommand).PostAnswer(eliminatorAnswer, ms);
			// Set only after PostAnswer returns. An exception there, including an
			// InvalidCastException when the current command isn't an EliminatorQuestionCommand,
			// leaves posting open.
			eliminatorAnswerPosted = true;
			return ms;
		}
		
		return 0;
	}
		

	//----------------------------------------
	void StartNextState()
	{
		StartNextState(false);
	}

		
	//----------------------------------------
	void StartNextState(bool startup)
	{
		// Startup enters the state at the current index, which StartQuestion sets to 0; every
		// other call advances first.
		if (!startup)
		{
			questionFlowIndex ++;	
		}
		
			
		// Past the last state the question ends: the command is cleared, questionActive drops and
		// the game manager is told, so the next Update can fetch the following question.
		if (questionFlowIndex >= questionFlow.Length)
		{
			CoreLogger.LogDebug(this, "### FINISHED QUESTION!!!");
		
			Global.currQuestionCommand = null;
				
			questionActive = false;					
			Global.gameManager.FinishedCurrentQuestion();	
		}
		else
		{
			CoreLogger.LogDebug(this, "### StartNextState[" + gameObject.name + "]: " + questionFlow[questionFlowIndex] + "  " + DateTime.Now);

			// Each state runs its own start script; a state with no case here is logged as an
			// error but still becomes ACTIVE.
			switch (questionFlow[questionFlowIndex])
			{				
				case eQuestionFlowState.PRE_PAGE:
					RunScriptSafe(stateStartPrePage);
					break;
				case eQuestionFlowState.PRE_QUESTION:
					RunScriptSafe(stateStartPreQuestion);
					break;
				case eQuestionFlowState.QUESTION_PRIZE:
					RunScriptSafe(stateStartQuestionPrize);
					break;
				case eQuestionFlowState.QUESTION_GET_READY:
					RunScriptSafe(stateStartQuestionGetReady);
					break;
				case eQuestionFlowState.QUESTION:
					RunScriptSafe(stateStartQuestion);
					break;
				case eQuestionFlowState.QUESTION_PICTURE:
					RunScriptSafe(stateStartQuestionPicture);
					break;
				case eQuestionFlowState.QUESTION_ANSWERS:
					RunScriptSafe(stateStartQuestionAnswers);
					break;
				case eQuestionFlowState.ELIMINATOR_ANSWER:
					eliminatorAnswerPosted = false;
					RunScriptSafe(stateStartEliminatorAnswer);
					break;
				case eQuestionFlowState.QUESTION_POSTING_ANSWER:
					RunScriptSafe(stateStartQuestionPostingAnswer);
					break;
				case eQuestionFlowState.QUESTION_CALC_ANSWER:
					RunScriptSafe(stateStartQuestionCalcAnswer);
					break;
				case eQuestionFlowState.QUESTION_CHECKING_ANSWER:
					RunScriptSafe(stateStartQuestionCheckingAnswer);
					break;
				case eQuestionFlowState.QUESTION_WAIT_FOR_CHECK_SUCCESS:
					RunScriptSafe(stateStartQuestionWaitForCheckSuccess);
					break;
				case eQuestionFlowState.QUESTION_WAIT_FOR_REVEAL_START:
					RunScriptSafe(stateStartQuestionWaitForRevealStart);
					break;
				case eQuestionFlowState.QUESTION_RESULT:
					RunScriptSafe(stateStartQuestionResult);
					break;
				case eQuestionFlowState.QUESTION_RESULT_CONFIRM:
					RunScriptSafe(stateStartQuestionResultConfirm);
					break;
				default:
					CoreLogger.LogError(this, "### Unhandled StartNextState[" + gameObject.name + "] : " + questionFlow[questionFlowIndex]);
					break;
			}
			
			// Every entered state begins in ACTIVE and is timed from the cumQuestionTime left by
			// the caller.
			processState = eProcessState.EFS_ACTIVE;	
		}

	}
	
	//------------------
	void StartCheckingTime()
	{
		
	}
	
	//------------------
	void UpdateCheckingTime()
	{
		
	}
	
	//----------------------------------------
	public int GetCorrectAnswer(Answer ans)
	{
		// Returns the zero-based index of the first of the three flags that is true, checked in
		// order. For example, only Answer3Correct true gives 2, and none true gives -1.
		if (ans.Answer1Correct == true)
			return 0;
		if (ans.Answer2Correct == true)
			return 1;
		if (ans.Answer3Correct == true)
			return 2;
		
		return -1;
	}
		
	//----------------------------------------
	eQuestionFlowState[] GetQuestionStateSequence(BaseQuestionCommand question)
	{
		Debug.Log("### Generating Question State Sequence for  " + question);
		
		List<eQuestionFlowState> seq = new List<eQuestionFlowState>();
				
		// Each state is added only when the command calls for it, in this fixed order. For
		// example, take no pre page or prize, GetReady 3000 ms, a plain question of 5000 ms,
		// answers of 10000 ms and every other duration zero. The flow is then QUESTION_GET_READY,
		// QUESTION, QUESTION_ANSWERS, QUESTION_WAIT_FOR_CHECK_SUCCESS,
		// QUESTION_WAIT_FOR_REVEAL_START.
		if (question.HasPrePage == true)
			seq.Add(eQuestionFlowState.PRE_PAGE);
		
		if (question.PreQuestionDuration > 0)
			seq.Add(eQuestionFlowState.PRE_QUESTION);
		
		if (question.HasPrize == true)
		{
			seq.Add(eQuestionFlowState.QUESTION_PRIZE);
		}
		
		if (question.QuestionGetReadyDuration > 0)
			seq.Add(eQuestionFlowState.QUESTION_GET_READY);
		
		
		// Picture types always add QUESTION_PICTURE, whatever QuestionDuration is; other types add
		// QUESTION only when that duration is positive.
		if ( (question.QuestionType == QuestionType.Picture) || 
		     (question.QuestionType == QuestionType.Picture2))
		{
			seq.Add(eQuestionFlowState.QUESTION_PICTURE);
		}
		else	//Add question block
		{
			if (question.QuestionDuration > 0)
				seq.Add(eQuestionFlowState.QUESTION);			
		}
		
		
		
		if (question.AnswerDuration > 0)
		{
			// Eliminator questions get their own answer state, so eliminator posting and its
			// per-frame script apply only there.
			if (question.QuestionType == QuestionType.Eliminator)
			{
				seq.Add(eQuestionFlowState.ELIMINATOR_ANSWER);
			}
			else
			{
				seq.Add(eQuestionFlowState.QUESTION_ANSWERS);
			}
		}
		
		// POSTING_ANSWER is gated by CheckingAnswerDuration, which is also its length.
		if (question.CheckingAnswerDuration > 0)
			seq.Add(eQuestionFlowState.QUESTION_POSTING_ANSWER);
				
		if (question.CalcAnswerDuration > 0)
		{
			seq.Add(eQuestionFlowState.QUESTION_CALC_ANSWER);
		}
		
		// Gated by CheckingSuccessDuration, but GetStateDurationMS times this state from
		// CheckSuccessTime instead.
		if (question.CheckingSuccessDuration > 0)
		{
			seq.Add(eQuestionFlowState.QUESTION_CHECKING_ANSWER);
		}

		// These two waits are always added, so the flow is never empty; their lengths depend on
		// data that arrives while the question runs.
		seq.Add(eQuestionFlowState.QUESTION_WAIT_FOR_CHECK_SUCCESS);
		seq.Add(eQuestionFlowState.QUESTION_WAIT_FOR_REVEAL_START);		

		
		if (question.ResultDuration > 0)
			seq.Add(eQuestionFlowState.QUESTION_RESULT);
		
		if (question.ResultConfirmDuration > 0)
			seq.Add(eQuestionFlowState.QUESTION_RESULT_CONFIRM);
		
		if ((seq != null) && (seq.Count > 0))
			return seq.ToArray();
		
		return null;
	}

	//----------------------------------------
	float? GetStateDuration(eQuestionFlowState state)
	{
		// Converts milliseconds to seconds, so 2500 gives 2.5; a null passes through and holds the
		// state.
		int? ms = GetStateDurationMS(state);
		if (ms != null)
			return ((float)ms) * 0.001f;
		return null;
	}
	
	//----------------------------------------
	public int? GetStateDurationMS(eQuestionFlowState state)
	{
		// Most states take a fixed duration from the current command; the three answer-check
		// states return null until their data arrives, which holds the flow in place.
		switch (state)
		{
			case eQuestionFlowState.PRE_PAGE:
				return Global.currQuestionCommand.PrePageDuration;
			case eQuestionFlowState.PRE_QUESTION:
				return Global.currQuestionCommand.PreQuestionDuration;
			case eQuestionFlowState.QUESTION_PRIZE:
				return Global.currQuestionCommand.PrizeDuration;
			case eQuestionFlowState.QUESTION_GET_READY:
				return Global.currQuestionCommand.QuestionGetReadyDuration;
			case eQuestionFlowState.QUESTION_PICTURE:
				return Global.currQuestionCommand.QuestionDuration;
			case eQuestionFlowState.QUESTION:
				return Global.currQuestionCommand.QuestionDuration;
			case eQuestionFlowState.QUESTION_ANSWERS:
				return Global.currQuestionCommand.AnswerDuration;
			case eQuestionFlowState.ELIMINATOR_ANSWER:
				return Global.currQuestionCommand.AnswerDuration;
			case eQuestionFlowState.QUESTION_POSTING_ANSWER:
				return Global.currQuestionCommand.CheckingAnswerDuration;
			case eQuestionFlowState.QUESTION_CALC_ANSWER:
				return Global.currQuestionCommand.CalcAnswerDuration;
			case eQuestionFlowState.QUESTION_CHECKING_ANSWER:
			
				// The length is CheckSuccessTime minus the time it is first seen, truncated to
				// whole milliseconds and then cached. A time already past gives a negative length,
				// so the state ends at once.
				if (hasCheckSuccessDuration == true)
				{
					return calculatedCheckSuccessDuration;
				}
				else if (Global.currQuestionCommand.CheckSuccessTime != null)
				{
					calculatedCheckSuccessDuration = (int)((TimeSpan)(Global.currQuestionCommand.CheckSuccessTime - DateTime.Now)).TotalMilliseconds;
					CoreLogger.LogDebug(this, "### QUESTION_CHECKING_ANSWER calculated time is: " + calculatedCheckSuccessDuration + "  (Now is " + DateTime.Now + ")");
					

					hasCheckSuccessDuration = true;
					return calculatedCheckSuccessDuration;
				}
				Global.AddDebugText("GetStateDurationMS: HELD at QUESTION_CHECKING_ANSWER");
				break;
			case eQuestionFlowState.QUESTION_WAIT_FOR_CHECK_SUCCESS:
				// Once CheckSuccess is set the state lasts zero seconds and ends within a frame or
				// two; until then it holds.
				if (Global.currQuestionCommand.CheckSuccess != null)
					return 0;
				Global.AddDebugText("GetStateDurationMS: HELD at QUESTION_WAIT_FOR_CHECK_SUCCESS");
				break;
			case eQuestionFlowState.QUESTION_WAIT_FOR_REVEAL_START:
				// Same caching as the checking state, but measured to RevealStartTime.
				if (hasRevealStartDuration == true)
					return calculatedRevealStartDuration;
				else if (Global.currQuestionCommand.RevealStartTime != null)
				{
					calculatedRevealStartDuration = (int)((TimeSpan)(Global.currQuestionCommand.RevealStartTime - DateTime.Now)).TotalMilliseconds;
					CoreLogger.LogDebug(this, "### QUESTION_WAIT_FOR_REVEAL_START calculated time is: " + calculatedRevealStartDuration + "  (Now is " + DateTime.Now + ")");					
					hasRevealStartDuration = true;
					return calculatedRevealStartDuration;
				}
				Global.AddDebugText("GetStateDurationMS: HELD at QUESTION_WAIT_FOR_REVEAL_START");
				break;				
			case eQuestionFlowState.QUESTION_RESULT:
				return Global.currQuestionCommand.ResultDuration;
			case eQuestionFlowState.QUESTION_RESULT_CONFIRM:
				return Global.currQuestionCommand.ResultConfirmDuration;
			default:
				// Any other state, UNSET and ELIMINATOR_RESULT included, logs an error and returns
				// null, which holds the flow.
				CoreLogger.LogError(this, "### Question Manager: Unhandled state");
				break;
		}
		
		return null;
	}
	
	//----------------------------------------
	void RunScriptSafe(Script spt)
	{
		// Empty slots are skipped, so a state without a script still runs on time.
		if (spt != null)
		{
			spt.Run();
		}
	}
}
