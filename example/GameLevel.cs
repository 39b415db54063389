// The game level's objects that a game played from the start reaches: GameManager, the game's LocalVisualManager,
// QuestionManager (its Start makes its state scripts) and the quiz overlay with its timer and three answer buttons,
// made in code and wired as the inspector wires them, with blank parts. Each answer button's released script is the
// node _AnswerA, _AnswerB or _AnswerC, which a typed "send _AnswerA Run" runs.
using UnityEngine;

public static class GameLevel
{
	/// <summary>Creates the game level's objects; Screens must be loaded already.</summary>
	public static void Load()
	{
		GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
		game.gameFinished = Screens.Log("GameFinished");
		game.gameBackground = Screens.Part("GameBackground", game.transform, false);
		LocalVisualManager visuals = new GameObject("VisualManager").AddComponent<LocalVisualManager>();
		visuals.GameIntro = StartScene.Outcomes["GameIntro"] = Screens.Log("GameIntro");
		new GameObject("QuestionManager").AddComponent<QuestionManager>();

		GameObject overlay = new GameObject("QuizOverlay");
		QuizOverlayManager quiz = overlay.AddComponent<QuizOverlayManager>();
		quiz.infoText = Screens.Text("InfoText", overlay.transform, true);
		quiz.infoBackground = Screens.Part("InfoBackground", overlay.transform, false);
		// The answer frames: normal, highlight, then AnswerButtonLogic's states; clearButtonState puts each back to 0.
		quiz.clearButtonState = StartScene.Node(Script.eScriptCmd.ESC_NULL, "ClearButtonState", null);
		quiz.actionButtons = new GameObject[3];
		for (int i = 0; i < quiz.actionButtons.Length; i++)
		{
			string letter = "ABC".Substring(i, 1);
			Script pressed = StartScene.Node(Script.eScriptCmd.ESC_NULL, "Answer" + letter, null);
			pressed.lcmd = LocalScript.eLocalScriptCmd.ELSC_STATE_ANSWERBUTTONPRESSED;
			pressed.varFloat = new float[] { i };
			GameObject button = quiz.actionButtons[i] = Screens.NewButton("AnswerButton" + letter, overlay.transform, pressed);
			AnimatedTextureExtendedUV frames = button.AddComponent<AnimatedTextureExtendedUV>();
			frames.fps = 0;
			frames.totalCells = (int)AnswerButtonLogic.eStates.EST_WRONG_SHOW_CORRECT + 1;
			Script clear = StartScene.Node(Script.eScriptCmd.ESC_SET_FRAME, "ClearAnswer" + letter, quiz.clearButtonState.transform);
			clear.varObj = new GameObject[] { button };
			clear.varFloat = new float[] { 0 };
		}

		GameObject timerObject = Screens.Part("Timer", overlay.transform, false);
		TimerManager timer = quiz.timer = timerObject.AddComponent<TimerManager>();
		timer.leftBar = Screens.Part("TimerLeftBar", timerObject.transform, false);
		timer.rightBar = Screens.Part("TimerRightBar", timerObject.transform, false);
		timer.busyAnim = Screens.Part("TimerBusy", timerObject.transform, false);
		timer.timerBacking = Screens.Part("TimerBacking", timerObject.transform, false);
		timer.timerTime = Screens.Text("TimerTime", timerObject.transform, false);
		timer.timerBuildupSpeed = 2;
	}
}
