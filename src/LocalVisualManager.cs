/*
 * Specialises VisualManager for this app. Start reads the game and game-over durations from the
 * config controller, and the on-demand getters return those plus two fixed report durations. Most
 * on-demand display hooks are empty overrides. The live hooks start a practice game through the
 * backend COM and run the optional GameIntro script. The symmetric report hook writes a finished
 * message to the quiz overlay and hides its timer.
 */
using UnityEngine;

public class LocalVisualManager : VisualManager
{
	#region interface variables
	public Script GameIntro;
	#endregion
	
	#region local variables
	/// <summary>
	/// These are the config keys read in Start; the field values below apply only until Start
	/// replaces them.
	/// </summary>
	private const string ONDEMAND_GAME_DURATION = "CS.OnDemand.GameDuration";
	private const string ONDEMAND_GAME_OVER_DURATION = "CS.OnDemand.GameOverDuration";
	
	private int gameWonLines = 0;					// Used in communication with the on demand controller to pass back session which lines were won.
	
	private float onDemandGameDuration = 60;
	private float onDemandGameOverDuration = 2;
	/// <summary>
	/// The two report durations have no config key and keep these values.
	/// </summary>
	private float onDemandGameOverReportDuration = 3.0f;
	private float onDemandSymGameOverReportDuration = 4.0f;
	
	#endregion
	
	public override void Start()
	{
		TaldeVex.Core.Controller.ConfigController cc = TaldeVex.Core.Controller.ControllerRepository.GetConfigControllerInstance();
		
		// The config's double values are narrowed to float for the duration getters.
		onDemandGameDuration = (float) cc.GetConfigValueDouble(ONDEMAND_GAME_DURATION);
		
		onDemandGameOverDuration = (float) cc.GetConfigValueDouble(ONDEMAND_GAME_OVER_DURATION);
	}
	
	#region Public functions
	#region ONDEMAND
	public override void OnDemand_SetTimerDisplay(float time)
	{
	}
	
	public override void OnDemand_ShowTimeUp(bool show)
	{}
	
	public override void OnDemand_UpdateGetReady(float time)
	{}
	
	public override void OnDemand_ShowTimer(bool show)
	{}
	
	/// <summary>
	/// This hook always reports selection 0, and the one below accepts every square.
	/// </summary>
	public override int OnDemand_GetSelection()
	{
		return 0;
	}
	
	public override bool OnDemand_SelectSquare( int button )
	{
		return true;
	}
	
	public override void OnDemand_StartIntro()
	{}
	
	public override void OnDemand_StartQuestion()
	{}
	
	public override void OnDemand_StartReportResult()
	{}
	
	public override void OnDemand_StartReportScore()
	{}
	
	public override void Live_RequestNewGame()
	{
		TaldeVex.Core.Tools.CoreLogger.LogDebug(this, "CALLING Live_RequestNewGame");
        Global.backendCOM.StartPracticeGame();
	}
	
	public override void Live_StartIntro()
	{
        TaldeVex.Core.Tools.CoreLogger.LogDebug(this, "CALLING Live_StartIntro");
		// GameIntro is optional; without it, this hook only logs.
		if (GameIntro != null)
			GameIntro.Run();
	}

	#endregion
	
	/// <summary>
	/// Shortcut to test user receiving a win (e.g. we can't force them to do this but could be a testing function.)
	/// </summary>
	public void GotLine(int linesMade)
	{
		// Marks the shared game manager as won and records the number of lines that made the win.
		Global.gameManager.gameWon = true;
		gameWonLines = linesMade;		
	}
	#endregion
	
	public override float OnDemand_GetGameOverDuration()
	{
		return onDemandGameOverDuration;
	}
	
	public override float OnDemand_GetGameOverReportDuration()
	{
		return onDemandGameOverReportDuration;
	}
	
	public override float OnDemand_GetGameDuration()
	{
		return onDemandGameDuration;
	}
	
	public override float OnDemandSym_GetGameOverReportDuration()
	{
		return onDemandSymGameOverReportDuration;
	}
	
	public override void OnDemandSym_StartReportResult()
	{
		// Relies on the quiz overlay having registered itself in its Awake before this runs.
		LocalGlobal.quizOverlayManager.SetInfoText("#QUIZ_FINISHED");
		
		LocalGlobal.quizOverlayManager.ShowTimer(false);
	}
	
	#region Private functions
	
	
	void Update()
	{
		if (Global.debugMode)
			DebugUpdate();
	}
	
	private void DebugUpdate()
	{
		if (Global.debugMode==false)
			return;
	}
	#endregion
}
