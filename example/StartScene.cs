// The start's scene: the objects that the app's first scene would hold, made in code (no scene file exists),
// and the boot scripts that scene runs, built with Global.FillScript. Used by Program and by the tests.
using UnityEngine;
using TaldeVex.Core.Native.SoundCue.Intrasonics;
using TaldeVex.Core.Native.AR;

public static class StartScene
{
	/// <summary>The boot scripts' outcome nodes, by name: each logs its name when it runs.</summary>
	public static readonly System.Collections.Generic.Dictionary<string, Script> Outcomes = new System.Collections.Generic.Dictionary<string, Script>();
	public static Script Boot;

	/// <summary>Creates the managers and BackendCOM (whose Awake starts the core), runs the first frame, then the boot scripts.</summary>
	public static void Load()
	{
		// First, so that its input pass runs before the buttons read it each frame.
		new GameObject("ControlCOM").AddComponent<ControlCOM>();
		new GameObject("GlobalData").AddComponent<GlobalData>();
		new GameObject("TextManager").AddComponent<TextManager>();
		new GameObject("MessageManager").AddComponent<MessageManager>();
		new GameObject("TriggerManager").AddComponent<TriggerManager>();
		new GameObject("IntrasonicsListener").AddComponent<IntrasonicsEventListener>();
		Screens.Load();
		// The main camera that buttons cast their touch rays from and the carousel turns with, set back from the
		// screens at the origin.
		new GameObject("MainCamera", typeof(Camera), typeof(MainCamera)).GetComponent<MainCamera>().defaultStartPos = new Vector3(0, 0, -10);
		Screens.MainMenu();
		GameLevel.Load();
		new GameObject("BackendCOM").AddComponent<BackendCOM>();
		// The AR camera, off until the AR view opens (the OpenAR node, as a scene button would run it).
		GameObject ar = new GameObject("ARCamera");
		ar.SetActive(false);
		ar.AddComponent<QCARBehaviour>(); ar.AddComponent<VuforiaEventListener>(); ar.AddComponent<CloudRecoBehaviour>(); ar.AddComponent<VuforiaCloudEventListener>();
		UnityHost.Frame();

		Boot = Node(Script.eScriptCmd.ESC_NULL, "Boot", null);
		Under(Boot, Script.eScriptCmd.ESC_BE_INIT_GAME_COMMAND_SCRIPTS, "GameScripts", "GameDefault", "GameError");
		Under(Boot, Script.eScriptCmd.ESC_BE_INITIALISE_GAME_RESULT_COMMAND_SCRIPTS, "GameResultScripts", "GameResultDefault", "GameResultError");
		Under(Boot, Script.eScriptCmd.ESC_BE_INIT_CAMPAIGN_COMMAND_SCRIPTS, "CampaignScripts", "CampaignDefault", "CampaignError");
		// After its log, the campaign outcome puts the featured campaigns on the main menu's carousel.
		Script carousel = Node(Script.eScriptCmd.ESC_NULL, "UpdateMainMenuCarousel", Outcomes["CampaignDefault"].transform);
		carousel.lcmd = LocalScript.eLocalScriptCmd.ELSC_UPDATE_MAINMENU_CAROUSEL;
		Under(Boot, Script.eScriptCmd.ESC_BE_INITIALISE_BASKET, "BasketScripts", "BasketDefault", "BasketError");
		Script triggers = Under(Boot, Script.eScriptCmd.ESC_ENABLE_TRIGGER_PROCESSING, "TriggerProcessing");
		triggers.varBool = new bool[] { true };
		Under(Boot, Script.eScriptCmd.ESC_BE_INIT_ACTIVATION, "Activation", "ActivationSuccess", "ActivationFail", "ActivationNoGame",
			"ActivationUpdate", "ActivationServerTimeout", "ActivationServerError", "ActivationGeneralError");
		Script openAr = Node(Script.eScriptCmd.ESC_ACTIVATE, "OpenAR", null);
		openAr.varObj = new GameObject[] { ar }; openAr.varBool = new bool[] { true };
		Boot.Run();
	}

	/// <summary>A Script node under the parent; its var arrays start empty, as the inspector leaves them.</summary>
	public static Script Node(Script.eScriptCmd cmd, string name, Transform parent)
	{
		Script s = null;
		Global.FillScript(ref s, cmd, LocalScript.eLocalScriptCmd.ELSC_NULL, name);
		s.transform.parent = parent;
		return s;
	}

	/// <summary>A command node under the parent; each outcome is a DEBUG_LOG node it is handed.</summary>
	static Script Under(Script parent, Script.eScriptCmd cmd, string name, params string[] outcomes)
	{
		Script s = Node(cmd, name, parent.transform);
		s.varObj = new GameObject[outcomes.Length];
		for (int i = 0; i < outcomes.Length; i++)
		{
			Script o = Screens.Log(outcomes[i]);
			Outcomes[outcomes[i]] = o;
			s.varObj[i] = o.gameObject;
		}
		return s;
	}
}
