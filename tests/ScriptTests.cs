/*
 * Builds script nodes in code, runs them against the booted app, and checks which branch ran by
 * the marker each SetString node writes into the URL-address global string. Flow control, platform
 * branches, the remapped next-game command, show and fade, touch input through the main camera,
 * the text table override, the carousel poll and HttpConnector's errors are each checked this way
 * or directly. Every test boots the app first. Delayed, backend and show commands finish on later
 * frames, so their results are awaited with App.Until.
 */
using System;
using System.IO;
using TaldeVex.Core.HTTP;
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Exception;
using UnityEngine;
using Xunit;

[Collection("App")]
public class ScriptTests
{
	/// <summary>
	/// Creates the node through StartScene.Node. A given parent's transform makes the node that
	/// parent's child, so it runs as part of the parent. A null parent leaves a top-level node.
	/// </summary>
	static Script Node(Script.eScriptCmd cmd, string name, Script parent = null)
	{
		return StartScene.Node(cmd, name, parent == null ? null : parent.transform);
	}

	/// <summary>
	/// The URL-address slot serves here only as a marker: whichever SetString node ran last leaves
	/// its value there, and Last reads it back.
	/// </summary>
	static Script SetString(string value, Script parent = null)
	{
		Script s = Node(Script.eScriptCmd.ESC_SET_GLOBAL_STRING, "Set" + value, parent);
		s.varGStrings = new[] { GlobalData.eGStrings.EGSTRING_URL_ADDRESS };
		s.varString = new[] { value };
		return s;
	}

	static string Last { get { return LocalGlobal.data.GetGlobalString(GlobalData.eGStrings.EGSTRING_URL_ADDRESS); } }

	[Fact]
	public void ScriptTreeRunsFlowControlAndBackendCommandsThroughTheFrameLoop()
	{
		App.Boot();
		Script root = Node(Script.eScriptCmd.ESC_NULL, "Root");
		Script ifBool = Node(Script.eScriptCmd.ESC_IF_BOOL, "If", root);
		ifBool.varGBools = new[] { GlobalData.eGBools.EGBOOL_GETPLAYERACTIVATED };
		ifBool.varBool = new[] { true };
		ifBool.varObj = new[] { SetString("then").gameObject, SetString("else").gameObject };
		Script delay = Node(Script.eScriptCmd.ESC_DELAY, "Delay", root);
		delay.varFloat = new[] { 0.3f };
		Script activated = Node(Script.eScriptCmd.ESC_BE_IS_ACTIVATED, "IsActivated", delay);
		activated.varObj = new[] { SetString("activated").gameObject, SetString("not activated").gameObject };
		Script gosub = Node(Script.eScriptCmd.ESC_GOSUB, "Gosub", root);
		Script sub = Node(Script.eScriptCmd.ESC_NULL, "Sub");
		// The Return node ends the subroutine, so control goes back to the Gosub and on to the
		// Gosub's own child.
		Node(Script.eScriptCmd.ESC_CALL_RETURN, "Return", sub);
		gosub.varObj = new[] { sub.gameObject };
		SetString("after return", gosub);

		// The synchronous part runs at once: the If writes its branch, the Delay defers its
		// children, and the Gosub's child runs last. That leaves "after return" as the marker
		// until the delayed IsActivated answer replaces it.
		root.Run();
		Assert.Equal("after return", Last);
		App.Until(() => Last == "not activated", "the delayed backend command");
		// Once the delay has run, the test expects a "_Delay" object to be present in the scene.
		Assert.True(UnityHost.Find("_Delay") != null);

		// As a scene loads a run-at-start delay: Start runs it, and its children run once the delay is over.
		GameObject atStart = new GameObject("AtStart");
		// The object stays inactive while its fields are set, so Awake and Start see the run mode
		// and command; activating it starts the delay.
		atStart.SetActive(false);
		Script wait = atStart.AddComponent<Script>();
		wait.runMode = Script.eRunMode.ERUNMODE_RUN_AT_START;
		wait.cmd = Script.eScriptCmd.ESC_DELAY;
		wait.varFloat = new[] { 0.1f };
		SetString("at start", wait);
		atStart.SetActive(true);
		App.Until(() => Last == "at start", "the run-at-start delay's children");
	}

	[Fact]
	public void TheRemappedNextGameCommandAsksTheCoreForTheNextGame()
	{
		App.Boot();
		App.Until(() => App.Ran("ActivationFail"), "the boot");
		// The boot itself logs no GameCommand, so the log line awaited below can only come from
		// this node.
		Assert.False(App.Logged("Command [[GameCommand"));
		// As a scene loads it: the command is set before Awake, which remaps it to LocalScript.
		GameObject node = new GameObject("NextGame");
		node.SetActive(false);
		Script next = node.AddComponent<Script>();
		next.cmd = Script.eScriptCmd.ESC_INIT_NEXT_GAME;
		node.SetActive(true);
		next.Run();
		App.Until(() => App.Logged("Command [[GameCommand"), "the next game's command");
	}

	[Fact]
	public void SwitchAndPlatformTestsPickTheirBranch()
	{
		App.Boot();
		// With theme index 1 the switch picks varObj[1], so "case 1" is written.
		LocalGlobal.data.SetGlobalFloat(GlobalData.eGFloats.EGFLOAT_THEME_INDEX, 1);
		Script sw = Node(Script.eScriptCmd.ESC_SWITCH, "Switch");
		sw.varGFloats = new[] { GlobalData.eGFloats.EGFLOAT_THEME_INDEX };
		sw.varObj = new[] { SetString("case 0").gameObject, SetString("case 1").gameObject };
		sw.Run();
		Assert.Equal("case 1", Last);

		Script ios = Node(Script.eScriptCmd.ESC_IF_IOS, "IfIos");
		SetString("ios", ios);
		Script android = Node(Script.eScriptCmd.ESC_IF_ANDROID, "IfAndroid");
		SetString("android", android);
		// On the default iPhone platform the Android branch does nothing, so the marker stays
		// "case 1".
		android.Run();
		Assert.Equal("case 1", Last);
		ios.Run();
		Assert.Equal("ios", Last);
		Application.platform = RuntimePlatform.Android;
		// The finally restores the iPhone platform, so the following assertions and later tests do
		// not run as Android.
		try { android.Run(); } finally { Application.platform = RuntimePlatform.IPhonePlayer; }
		Assert.Equal("android", Last);
	}

	[Fact]
	public void ShowAndFadeCommandsActOnAShowSystemAndRunThePostScriptAfterTheShow()
	{
		App.Boot();
		GameObject panel = LocalGlobal.quizOverlayManager.infoBackground;
		ShowSystem show = panel.GetComponent<ShowSystem>();
		// The show commands below act on this ShowSystem, so the test waits until it has
		// initialised.
		App.Until(() => show.Initialised, "the show system to start");

		Script hide = Node(Script.eScriptCmd.ESC_SHOW, "Hide");
		hide.varObj = new[] { panel };
		hide.varBool = new[] { false };
		// With no duration the hide takes effect at once: the system stops showing and the
		// renderer is turned off.
		hide.Run();
		Assert.False(show.Showing);
		Assert.False(panel.renderer.enabled);

		Script fade = Node(Script.eScriptCmd.ESC_SHOW, "FadeIn");
		fade.varObj = new[] { panel, SetString("shown").gameObject };
		fade.varBool = new[] { true };
		// This fade lasts 0.4 s. Straight after Run the alpha is still below 0.5, and the
		// post-script in varObj[1] has not yet run.
		fade.varFloat = new[] { 0.4f };
		fade.Run();
		Assert.True(show.Showing);
		Assert.True(panel.renderer.material.color.a < 0.5f);
		Assert.NotEqual("shown", Last);
		App.Until(() => panel.renderer.material.color.a == 1f && Last == "shown", "the fade and its post-script");
	}

	[Fact]
	public void TheAlertsButtonTouchedThroughTheMainCameraRunsItsReleasedScriptInLateUpdate()
	{
		App.Boot();
		Global.triggerManager.ProcessTriggers(false);
		App.Until(() => App.Ran("ActivationFail"), "the boot");
		Global.alertScreenManager.ShowInfoAlertScreen("Hello", "OK", null);
		UnityHost.Frame();

		// The single button keeps the released script the scene gave it, the alert's hide script.
		Vector3 at = Global.mainCamera.WorldToScreenPoint(Global.alertScreenManager.buttons[2].transform.position);
		// A Began touch alone leaves the alert up; only the Ended phase releases the button and
		// runs its hide script.
		Input.touches = new[] { new Touch { position = at, phase = TouchPhase.Began } };
		UnityHost.Frame();
		Assert.True(Global.alertScreenManager.IsShowing());
		Input.touches = new[] { new Touch { position = at, phase = TouchPhase.Ended } };
		UnityHost.Frame();
		// Clearing the touches keeps later frames from seeing the released touch again.
		Input.touches = new Touch[0];
		Assert.False(Global.alertScreenManager.IsShowing());
	}

	[Fact]
	public void TextComesFromTheTableAndTheTranslatedTableOverridesIt()
	{
		// This is the fallback path for the finally block in case the boot throws before
		// beforeLoad assigns it.
		string ltdb = Path.Combine(Environment.GetEnvironmentVariable("UNITY_RESOURCES") ?? "", "LTDB000.txt");
		// The file is written before the text is loaded, so the translated entry overrides the
		// base table while other keys still come from the base table.
		App.Boot(beforeLoad: () => File.WriteAllText(ltdb = Path.Combine(Environment.GetEnvironmentVariable("UNITY_RESOURCES"), "LTDB000.txt"),
			"LANGUAGENAME\t\tEnglish\n#PAYMENT_POPUP_OK\t\tAlright\n"));
		try
		{
			App.Until(() => Global.textManager.GetText("#QUIZ_GET_READY") == "Get ready!", "the text table");
			Assert.Equal("Alright", Global.textManager.GetText("#PAYMENT_POPUP_OK"));
		}
		finally { File.WriteAllText(ltdb, "LANGUAGENAME\t\tEnglish\n"); }
	}

	[Fact]
	public void TheMainMenuCarouselPollsSafelyBeforeItIsSet()
	{
		App.Boot();
		// The scene's main menu polls every frame; its carousel stays unset while the campaign outcome's node is off.
		UnityHost.Find("_UpdateMainMenuCarousel").SetActive(false);
		App.Until(() => Global.campaignCommand != null, "the campaign command");
		// Updating before the carousel is set must leave it uninitialised and raise no exception.
		LocalGlobal.mainMenuManager.UpdateCarouselImages();
		Assert.False(LocalGlobal.mainMenuManager.IsCarouselInitialised());
		Assert.Empty(App.Exceptions());
	}

	[Fact]
	public void HttpConnectorFetchesXmlAndRefusesABodyThatIsNotXml()
	{
		App.Boot();
		string url = Backend.BackendServer.BaseUrl + "/gameclient/getApplicationId.html?uniqueDeviceId=x";
		Assert.Contains("<?xml", HttpConnector.GetData(url, 1, 2000, true));
		Backend.BackendServer.FailCalls = true;
		try { Assert.Throws<ServerErrorException>(() => HttpConnector.GetData(url, 1, 2000, true)); }
		finally { Backend.BackendServer.FailCalls = false; }
		Assert.Throws<ServerErrorException>(() => HttpConnector.GetData("http://127.0.0.1:1/x", 1, 2000, true));
		// A server that holds its answer past the timeout: the call gives up instead of waiting on.
		Backend.BackendServer.CampaignsDelay = 3000;
		// The campaigns answer is held for 3000 ms against a 500 ms limit, so the call ends in
		// ServerTimeoutException.
		Assert.Throws<ServerTimeoutException>(() => HttpConnector.GetData(Backend.BackendServer.BaseUrl + "/campaign/getCampaignsUpdate/x", 1, 500, true));
	}
}
