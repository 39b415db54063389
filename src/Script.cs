/*
 * Runs a tree of inspector-configured commands attached to GameObjects, each Script holding one
 * command plus its arguments in the var arrays. Run executes this object's command and, if
 * RunCommand returns true, runs every active child that has a Script, depth-first and in the same
 * frame. Commands that must wait re-enable the component and return false, and Update then polls
 * each frame until the condition holds before running the children and disabling itself again. A
 * static return stack shared by all instances lets GOSUB and CALL_RETURN resume a caller's
 * children later. Two commands are remapped in Awake to LocalScript, which then handles both
 * RunCommand and Update for that instance.
 */
#define LOG_DEBUG
#define LOG_WARNING
#define LOG_ERROR

using UnityEngine;
using System;
using TaldeVex.Core.Tools;
using System.Collections.Generic;
using TaldeVex.Backend.Com;
using TaldeVex.Domain.Model;
using TaldeVex.Backend.Modifiers;

/// <summary>
/// Enabled state doubles as the "waiting" flag: Awake and Start leave the component disabled, and
/// only waiting commands turn it on, so Update runs only while a wait is pending.
/// </summary>
public class Script:MonoBehaviour
{
	/// <summary>
	/// Decides whether a script fires by itself at Start and whether Run is allowed at all;
	/// Global.testRun selects the test-only behaviours.
	/// </summary>
	public enum eRunMode
	{
		ERUNMODE_NORMAL,
		ERUNMODE_RUN_AT_START,
		ERUNMODE_RUN_AT_START_IF_TEST,				// Run at start if this is a test mode
		ERUNMODE_ONLY_EVER_RUN_IF_TEST,				// CODE error prevention - only ever consider running this script if test mode
		/// <summary>
		/// Set automatically in Awake when the component is unticked in the inspector; RunCommand
		/// then skips the command but still lets the children run.
		/// </summary>
		ERUNMODE_FORCED_OFF,						// Used it debugging to force off a script element
	}
	/// <summary>
	/// Unity stores enum fields by their integer value, so the explicit numbers fix which command
	/// existing scene objects hold, and inserting or reordering entries would change what is
	/// configured on them.
	/// </summary>
	public enum eScriptCmd
	{
		ESC_NULL,
		ESC_START_TIMELINE,
		ESC_PLAY_FX_AT,
		ESC_SHOW,
		ESC_FADEIN,
		ESC_TRANSLATE_SMOOTH_OUT,
		ESC_TRANSLATE_SMOOTH_IN,
		ESC_TRANSLATE_SMOOTH,
		ESC_TRANSLATE_LINEAR,
		ESC_PLAY_SOUND_2D,
		ESC_PLAY_MUSIC,
		ESC_CHAIN_MUSIC,
		ESC_DELAY,
		ESC_LOAD_SCENE_ADD_ASYNC,
		ESC_DEBUG_LOG,
		ESC_SET_GLOBAL_BOOL,
		ESC_SET_GLOBAL_FLOAT,
		ESC_SET_GLOBAL_STRING,
		ESC_SET_GLOBAL_EMPTY,					// UNUSED!!!!
		ESC_WAIT_ON_LOAD,
		ESC_SET_BUTTON_STATE,
		ESC_ENABLE_BUTTON,
		ESC_ACTIVATE,
		ESC_ACTIVATE_RECURSIVE,
		ESC_RUN_SCRIPT_BY_NAME,
		ESC_QUIT_APPLICATION,
		ESC_SHOW_LOCAL,
		ESC_FULLSCREEN_FADEIN,
		ESC_VIBRATE,
		ESC_RUN,
		ESC_ANIMATOR,
		ESC_BE_INIT_ACTIVATION,
		ESC_IF_WAIT_BOOL,
		ESC_IF_BOOL,
		ESC_IF_WAIT_FLOAT,
		ESC_IF_FLOAT,
		/// <summary>
		/// Forces 37, so 36 is skipped; the entries that follow count on from here (ESC_SET_RETURN
		/// is 38).
		/// </summary>
		ESC_ENABLE_BUTTONSET = 37,
		ESC_SET_RETURN,
		ESC_CALL_RETURN,
		ESC_IF_BOOL_ELSE_CHILD,
		ESC_TOGGLE,
		ESC_START_SETTINGS_PAGE,
		ESC_START_TEXT_ENTRY,
		ESC_PLAY_ANIM,
		ESC_SET_MAIN_MENU_CAROUSEL,
		ESC_RESET_ANIM,
		ESC_START_MAIN_MENU,		// NDEL (ESC_SHOW)				
		ESC_SNAP_TRACKER,
		ESC_FLY_CAMERA,
		ESC_INITIALISE_GAME,		// NDEL? (ESC_DELAY)
		ESC_START_PRACTICE_GAME_WAIT,	// NDEL? (ESC_DELAY)
		ESC_RESET_PERCENTAGE_POSITION,
		ESC_RESET_TRANSLATOR,
				// NDEL MERGED [ESC_TOWER_TARGET_SELECT]
		ESC_CONTINUE = 55,
		ESC_TOWER_REVEAL,			// NDEL
		ESC_GOSUB,
		ESC_SCALE,
		ESC_ENABLE_PARENT_ALERT_SCREEN,
		ESC_SHOW_ALERT_SCREEN,
		ESC_HIDE_ALERT_SCREEN,
		ESC_SHOW_BUSY_SCREEN,
		ESC_HIDE_BUSY_SCREEN,
		ESC_INIT_PAYMENT,
		ESC_ENABLE_CAMERA_TRACKER,
		ESC_PAY,
		ESC_TOPUP,
		ESC_RESET_TOPUP,
		ESC_CAROUSEL_SHOW_LOGO,
		ESC_CAROUSEL_SHOW_BLACK,
		ESC_SWITCH,
		ESC_ENABLE_BUTTONSET_RECURSIVE,
		/// <summary>
		/// Set to 200, but the next entry is pinned back to 73, which continues the run after
		/// ESC_ENABLE_BUTTONSET_RECURSIVE (72) and carries on up to ESC_SET_TEXT at 90, so no value
		/// collides with 200.
		/// </summary>
		ESC_SET_TEXT_SCREEN = 200,
		/// <summary>
		/// Remapped in Awake to the LocalScript command of the same meaning, so this value never
		/// reaches the switch in RunCommand.
		/// </summary>
		ESC_BE_ACTIVATE = 73,
		ESC_PERSIST_SETTINGS,
		ESC_TOGGLE_BUTTON,
		ESC_SEND_ACTIVATION,
		ESC_ENABLE_PARENT_BUSY_SCREEN,
		ESC_INIT_NEXT_GAME,
		ESC_FULL_GAME_RESET,
		ESC_IF_ANDROID,
		ESC_IF_IOS,
		ESC_SHOW_SINGLE,
		ESC_WAIT_FOR_STARTUP,
		ESC_WAIT_FOR_ACTIVE,
		ESC_ENABLE_FLICK,
		ESC_SHOW_CAROUSEL,
		ESC_SHOW_POPUP,
		ESC_HIDE_POPUP,
		ESC_SET_FRAME,
		ESC_SET_TEXT,

		ESC_ENABLE_TRIGGER_PROCESSING = 210,
		ESC_CLEAR_TRIGGERS_AND_POPUP = 212,
		ESC_CANCEL = 215,

		ESC_ANIMATE_TINT_RGBA = 220,
		ESC_SET_GLOBAL_TINT = 221,

		ESC_UPDATE_APP = 223,
		ESC_BASKET_BUTTON_RELEASED = 225,

		ESC_HIDE_TOUCHSCREENKEYBOARD = 230,
		
		ESC_BE_INIT_GAME_COMMAND_SCRIPTS = 300,
		ESC_BE_INIT_CAMPAIGN_COMMAND_SCRIPTS = 305,
		ESC_BE_INITIALISE_MAINMENU_CAROUSEL = 310,		// Showed MC
		ESC_BE_INITIALISE_BASKET = 315,
		ESC_BE_INITIALISE_GAME_RESULT_COMMAND_SCRIPTS = 320,

		ESC_BE_IS_UPDATED = 323,
		ESC_BE_IS_ACTIVATED = 325,
	};

	/// <summary>
	/// The active command; when it is ESC_NULL and lcmd is set, both RunCommand and Update hand
	/// this instance to LocalScript.
	/// </summary>
	public eScriptCmd cmd = 0;
	public LocalScript.eLocalScriptCmd lcmd = 0;

	/// <summary>
	/// Argument slots for the command; each case reads its own indices, so the required lengths
	/// depend on cmd (for example ESC_ENABLE_BUTTON pairs varObj[i] with varBool[i]).
	/// </summary>
	public GameObject[] varObj;
	public bool[] varBool;
	public float[] varFloat;
	public string[] varString;
	/// <summary>
	/// Global keys read or written by the command; in the IF tests they pair by index with varBool
	/// and varFloat.
	/// </summary>
	public GlobalData.eGBools[] varGBools;
	public GlobalData.eGFloats[] varGFloats;
	public GlobalData.eGStrings[] varGStrings;
	
	public eRunMode runMode = 0;
	/// <summary>
	/// Return stack shared by every Script: GOSUB and SET_RETURN push, CALL_RETURN pops the most
	/// recent entry and runs its children.
	/// </summary>
	static List<Script> sReturnScripts = new List<Script>();
	/// <summary>
	/// Wall-clock start of a wait; only ESC_WAIT_ON_LOAD reads it back, while the other timed waits
	/// use scriptTime.
	/// </summary>
	public DateTime startTime;
	float delayTime;
	/// <summary>
	/// Seconds accumulated from Time.deltaTime since the last RunCommand reset it to zero;
	/// ESC_DELAY and ESC_SHOW compare it with delayTime.
	/// </summary>
	float scriptTime;
	/// <summary>
	/// Object whose Script ESC_SHOW runs from Update once its delay has elapsed.
	/// </summary>
	GameObject postScript = null;

	/// <summary>
	/// Normalises the enabled flag before any Start runs: an unticked component becomes FORCED_OFF,
	/// and all but run-at-start scripts are disabled so Update stays idle until a waiting command
	/// turns it back on.
	/// </summary>
	void Awake()
	{
		if(GetComponent<ShowSystem>() != null) {
			CoreLogger.LogError(this,"Cannot have show system with Script as they conflict with their enabling [" + gameObject.name + "]");
		}
		if(!GetComponent<Script>().enabled) {
			runMode = eRunMode.ERUNMODE_FORCED_OFF;
		}
		// The empty branch keeps run-at-start scripts enabled so that Start is still called for
		// them.
		if(runMode == eRunMode.ERUNMODE_RUN_AT_START || (runMode == eRunMode.ERUNMODE_RUN_AT_START_IF_TEST && Global.testRun)) {
		} else {
			GetComponent<Script>().enabled = false;
		}

		// Only ESC_BE_ACTIVATE and ESC_INIT_NEXT_GAME are moved over to lcmd; clearing cmd to
		// ESC_NULL is what sends later RunCommand and Update calls to LocalScript.
		bool remap = true;
		switch(cmd) {
		case eScriptCmd.ESC_BE_ACTIVATE: lcmd = LocalScript.eLocalScriptCmd.ELSC_BE_ACTIVATE; break;
		case eScriptCmd.ESC_INIT_NEXT_GAME: lcmd = LocalScript.eLocalScriptCmd.ELSC_INIT_NEXT_GAME; break;
		default: remap=false; break;
		}

		if(remap) {
			CoreLogger.LogDebug(this,"   #____Remapping: " + cmd + " to " + lcmd + "  [" + name + "]");
			cmd = Script.eScriptCmd.ESC_NULL;
		}
	}

	// Use this for initialization
	void Start()
	{
		// Disables the component before running, so it keeps ticking afterwards only if the
		// command itself asks to wait.
		if(runMode == eRunMode.ERUNMODE_RUN_AT_START || (runMode == eRunMode.ERUNMODE_RUN_AT_START_IF_TEST && Global.testRun)) {
			GetComponent<Script>().enabled = false;
			Run();
		}
	}

	/// <summary>
	/// Entry point used by parents, other scripts and the static name lookup; the children run now
	/// only when RunCommand returns true, and otherwise Update or a later CALL_RETURN runs them.
	/// </summary>
	public void Run()
	{
		// Test-only scripts return here before anything else, so neither the command nor the
		// children run outside test mode.
		if(runMode == eRunMode.ERUNMODE_ONLY_EVER_RUN_IF_TEST && !Global.testRun) {		// Never allow a script to be run that is a "test only" mode
			CoreLogger.LogDebug(this,"Script not run as not test mode: [" + gameObject.name + "]");
			return;
		}
		if(!gameObject.activeSelf) return;

		if(RunCommand()) {
			RunChildren();
		}
	}

	/// <summary>
	/// Each active child with a Script is run to completion in turn, so a whole subtree executes
	/// depth-first within one call unless some node defers.
	/// </summary>
	public void RunChildren()
	{
		foreach(Transform t in transform) {
			if(t.gameObject.activeSelf && t.GetComponent<Script>() != null) t.GetComponent<Script>().Run() ;
		}
	}

	/// <summary>
	/// Returns true when the children should run immediately and false when they are deferred or
	/// suppressed.
	/// </summary>
	bool RunCommand()
	{
		// Restarts the frame timer so delays measured by Update count from this run.
		scriptTime = 0;
		// A forced-off script still returns true, so the subtree below it keeps working and only
		// this node's command is skipped.
		if(runMode == eRunMode.ERUNMODE_FORCED_OFF || !gameObject.activeSelf) {			// Forced off for debugging
			return true;
		}
		if(cmd == Script.eScriptCmd.ESC_NULL && lcmd != LocalScript.eLocalScriptCmd.ELSC_NULL) {
			return LocalScript.RunCommand(this);
		}

		CoreLogger.LogDebug(this,"   SCRIPT: "+ cmd + "   {" + Time.timeSinceLevelLoad.ToString(".000") +"}  [" + gameObject.GetGameObjectPath() + "]");
		switch(cmd) {
		case eScriptCmd.ESC_NULL: break;
		case eScriptCmd.ESC_START_TIMELINE: 					// Starts a timeline animation
			Global.timeLines.animation.Play(varString[0]);
			break;
		case eScriptCmd.ESC_PLAY_FX_AT: 						// Moves an FX to an object and then plays its attached Particle System
			// With a second object, the FX is first moved to that object's position and rotation;
			// with only one, it plays where it already is.
			if(varObj.Length >= 2) {
				varObj[0].transform.position = varObj[1].transform.position;
				varObj[0].transform.rotation = varObj[1].transform.rotation;
			}
            if (varObj[0].GetComponent<ParticleSystem>() == null) {
				CoreLogger.LogError(this,"Needs a Particle System [" + name + "]");
			}
			varObj[0].GetComponent<ParticleSystem>().Play();
			break;
		case eScriptCmd.ESC_SHOW:
			if(varObj[0].GetComponent<ShowSystem>() != null) {
				// A positive varFloat[0] makes the reveal timed, with the style parsed from
				// varString[0] and falling back to ERS_FADE; zero or no float uses the untimed
				// Show.
				if(varFloat.Length > 0 && varFloat[0] > 0) {
					if(varString.Length > 0) {
						varObj[0].GetComponent<ShowSystem>().ShowTimed(varBool[0],(ShowSystem.eRevealStyle)Enum.Parse(typeof(ShowSystem.eRevealStyle),varString[0]),varFloat[0]);
					} else {
						varObj[0].GetComponent<ShowSystem>().ShowTimed(varBool[0],ShowSystem.eRevealStyle.ERS_FADE ,varFloat[0]);
					}
				} else {
					varObj[0].GetComponent<ShowSystem>().Show(varBool[0]);
				}
			} else {
				varObj[0].SetActive(varBool[0]);
				if(!varBool[0]) {
					CoreLogger.LogDebug(this,"SCRIPT_SHOW: active off on object " + name);
				}
			}
			// With a second object and a float, varObj[1] runs from Update once scriptTime reaches
			// varFloat[0]; with 0 it runs on the next frame, and with no float it runs at once.
			if(varObj.Length >= 2) {
				if(varFloat.Length > 0) {
					gameObject.GetComponent<Script>().enabled = true;		// Ensure am enabled in order to run the timer!
					startTime = DateTime.Now;
					delayTime = varFloat[0];
					postScript = varObj[1];
					return true;			// Ensure we dont run the children until the timer has elapsed!]
				} else {
					varObj[1].GetComponent<Script>().Run();
				}
			}
			break;
		case eScriptCmd.ESC_SHOW_LOCAL:
			if(varObj[0].GetComponent<ShowSystem>() != null) {
				if(varString.Length > 0) {
					// Enum.Parse throws ArgumentException for a name that is not in eRevealStyle,
					// which this catch turns into a logged error; the other parses in this switch
					// are not wrapped.
					try {
						if(varFloat.Length > 0) {
							varObj[0].GetComponent<ShowSystem>().LocalShow(varBool[0],(ShowSystem.eRevealStyle)Enum.Parse(typeof(ShowSystem.eRevealStyle),varString[0]),varFloat[0]);
							CoreLogger.LogDebug(this,"ShowLocal timed");
						} else {
							varObj[0].GetComponent<ShowSystem>().LocalShow(varBool[0],(ShowSystem.eRevealStyle)Enum.Parse(typeof(ShowSystem.eRevealStyle),varString[0]));
							CoreLogger.LogDebug(this,"ShowLocal default time");
						}
					} catch(ArgumentException) {
						CoreLogger.LogError(this,"String is not a ShowSystem.eRevealStyle enum: " + varString[0]);
					}
				} else if(varFloat.Length > 0) {
					varObj[0].GetComponent<ShowSystem>().LocalShow(varBool[0],varFloat[0]);
				} else {
					varObj[0].GetComponent<ShowSystem>().LocalShow(varBool[0]);
				}
			} else {
				CoreLogger.LogError(this,"ShowLocal needs a ShowSystem [" + gameObject.name + "]");
			}
			break;
		case eScriptCmd.ESC_FADEIN:
			if(varObj[0].GetComponent<ShowSystem>() != null) {
				if(varFloat.Length > 0) {
					varObj[0].GetComponent<ShowSystem>().ShowTimed(varBool[0],ShowSystem.eRevealStyle.ERS_FADE ,varFloat[0]);
				} else {
					varObj[0].GetComponent<ShowSystem>().ShowTimed(varBool[0],ShowSystem.eRevealStyle.ERS_FADE);
				}
			} else {
				varObj[0].SetActive(varBool[0]);
				if(!varBool[0]) {
					CoreLogger.LogDebug(this,"SCRIPT_FADE_IN: active off on object " + name);
				}
			}
			break;
		case eScriptCmd.ESC_TRANSLATE_SMOOTH_OUT:
			// Each translate case moves varObj[0] towards varObj[1]'s position and rotation,
			// passing varFloat[0] through; the cases differ only in the eSmooth value, and an
			// optional third object's Script is handed to the Translator.
			if(varObj[0].GetComponent<Translator>() == null) {
				CoreLogger.LogError(this,"Needs a Translator [" + name + "]");
			}
			if(varObj.Length >= 3) {
				varObj[0].GetComponent<Translator>().SetTranslateCmd(varObj[1].transform.position, varObj[1].transform.rotation, varFloat[0], Translator.eSmooth.ESMOOTH_OUT, GetComp<Script>(2));
			} else {
				varObj[0].GetComponent<Translator>().SetTranslateCmd(varObj[1].transform.position, varObj[1].transform.rotation, varFloat[0], Translator.eSmooth.ESMOOTH_OUT);
			}
			break;
		case eScriptCmd.ESC_TRANSLATE_SMOOTH_IN:
			if(varObj[0].GetComponent<Translator>() == null) {
				CoreLogger.LogError(this,"Needs a Translator [" + name + "]");
			}
			if(varObj.Length >= 3) {
				varObj[0].GetComponent<Translator>().SetTranslateCmd(varObj[1].transform.position, varObj[1].transform.rotation, varFloat[0], Translator.eSmooth.ESMOOTH_IN, GetComp<Script>(2));
			} else {
				varObj[0].GetComponent<Translator>().SetTranslateCmd(varObj[1].transform.position, varObj[1].transform.rotation, varFloat[0], Translator.eSmooth.ESMOOTH_IN);
			}
			break;
		case eScriptCmd.ESC_TRANSLATE_SMOOTH:
			if(varObj[0].GetComponent<Translator>() == null) {
				CoreLogger.LogError(this,"Needs a Translator [" + name + "]");
			}
			if(varObj.Length >= 3) {
				varObj[0].GetComponent<Translator>().SetTranslateCmd(varObj[1].transform.position, varObj[1].transform.rotation, varFloat[0], Translator.eSmooth.ESMOOTH_FULL, GetComp<Script>(2));
			} else {
				varObj[0].GetComponent<Translator>().SetTranslateCmd(varObj[1].transform.position, varObj[1].transform.rotation, varFloat[0], Translator.eSmooth.ESMOOTH_FULL);
			}
			break;
		case eScriptCmd.ESC_TRANSLATE_LINEAR:
			if(varObj[0].GetComponent<Translator>() == null) {
				CoreLogger.LogError(this,"Needs a Translator [" + name + "]");
			}
			if(varObj.Length >= 3) {
				varObj[0].GetComponent<Translator>().SetTranslateCmd(varObj[1].transform.position, varObj[1].transform.rotation, varFloat[0], Translator.eSmooth.ESMOOTH_OFF, GetComp<Script>(2));
			} else {
				varObj[0].GetComponent<Translator>().SetTranslateCmd(varObj[1].transform.position, varObj[1].transform.rotation, varFloat[0], Translator.eSmooth.ESMOOTH_OFF);
			}

			break;
    	case eScriptCmd.ESC_PLAY_SOUND_2D:
			// An object in varObj takes precedence; otherwise varString[0] must be the exact name
			// of an eSFX value.
			if(varObj.Length > 0) {
				Global.audioCOM.StartSFX(varObj[0]);				
			} else if(varString.Length > 0) {
				Global.audioCOM.StartSFX((AudioCOM.eSFX)Enum.Parse(typeof(AudioCOM.eSFX),varString[0]));				
			}
			break;
 		case eScriptCmd.ESC_PLAY_MUSIC: 					// Start a piece of music
			// The float is truncated on the cast to the enum, so 2.7 selects the value 2.
			Global.audioCOM.StartMusic((AudioCOM.eMusic)varFloat[0]);
			break;
 		case eScriptCmd.ESC_CHAIN_MUSIC: 					// Chain a piece of music onto the end of existing
			Global.audioCOM.ChainMusic((AudioCOM.eMusic)varFloat[0]);
			break;
		case eScriptCmd.ESC_DELAY:
			// Enabling the component starts Update polling; returning false holds the children
			// until scriptTime reaches varFloat[0] (for example 1.5 seconds of accumulated frame
			// time).
			gameObject.GetComponent<Script>().enabled = true;
			startTime = DateTime.Now;
			delayTime = varFloat[0];
			return false;
		case eScriptCmd.ESC_LOAD_SCENE_ADD_ASYNC:
			// varObj[0] is optional and null is passed when it is missing; the level name always
			// comes from varString[0].
			if(varObj.Length > 0) {
				Global.controlCOM.LoadLevel(varString[0], varObj[0]);
			} else {
				Global.controlCOM.LoadLevel(varString[0], null);
			}
			break;
		case eScriptCmd.ESC_DEBUG_LOG:
			CoreLogger.LogDebug(this,"<<< Script DEBUG_LOG >>>: " + varString[0]);
			break;
		case eScriptCmd.ESC_SET_GLOBAL_BOOL:
			LocalGlobal.data.SetGlobalBool(varGBools[0],varBool[0]);
			break;
		case eScriptCmd.ESC_SET_GLOBAL_FLOAT:
			LocalGlobal.data.SetGlobalFloat(varGFloats[0],varFloat[0]);
			break;
		case eScriptCmd.ESC_SET_GLOBAL_STRING:
			LocalGlobal.data.SetGlobalString(varGStrings[0],varString[0]);
			break;
		// Update releases the children only when both the wall-clock time since startTime has
		// reached varFloat[0] and every bool listed in varGBools is true; an empty list leaves
		// only the time check.
		case eScriptCmd.ESC_WAIT_ON_LOAD:
			gameObject.GetComponent<Script>().enabled = true;
			startTime = DateTime.Now;
			return false;
		case eScriptCmd.ESC_SET_BUTTON_STATE:
			if(varObj[0].GetComponent<StateButton>() != null) {
				varObj[0].GetComponent<StateButton>().StartState((int)varFloat[0]);
			} else {
				CoreLogger.LogError(this,"Script SetButtonState needs a StateButton on " + varObj[0].name);
			}
			break;
		case eScriptCmd.ESC_ENABLE_BUTTON:
			// varBool needs at least as many entries as varObj, because each object takes the bool
			// at the same index.
			for(int i=0; i < varObj.Length; i++) {
				if(varObj[i].GetComponent<Button>() != null) {
					varObj[i].GetComponent<Button>().EnableButton(varBool[i]);
				} else {
					CoreLogger.LogError(this,"Script EnableButton needs a Button on " + varObj[i].name);
				}
			}
			break;
		case eScriptCmd.ESC_ACTIVATE:
			varObj[0].SetActive(varBool[0]);
			if(!varBool[0]) {
				CoreLogger.LogDebug(this,"SCRIPT_ACTIVATE: active off on object " + name);
			}
			break;
		case eScriptCmd.ESC_ACTIVATE_RECURSIVE:
			Global.ActivateWithChildren(varObj[0],varBool[0]);
			break;
		case eScriptCmd.ESC_RUN_SCRIPT_BY_NAME:
			RunScriptByName(varString[0]);
			break;
		case eScriptCmd.ESC_QUIT_APPLICATION:
			Application.Quit();
			break;
		case eScriptCmd.ESC_FULLSCREEN_FADEIN:
			if(varBool.Length>1) {
				// The first bool is inverted before it is passed, and varBool[1] is forwarded only
				// when present; the Script on varObj[0], or null, goes along with the call.
				Global.hudCamera.SetFade(!varBool[0], varBool[1], varFloat[0], GetComp<Script>(0));
			} else {
				Global.hudCamera.SetFade(!varBool[0], varFloat[0], GetComp<Script>(0));
			}
			break;
		case eScriptCmd.ESC_VIBRATE:						// Shake the device
			if(varString.Length > 0) {
				LocalGlobal.data.Vibrate((GlobalData.eVibrationStyle)Enum.Parse(typeof(GlobalData.eVibrationStyle),varString[0]));
			} else {
				LocalGlobal.data.Vibrate();
			}
			break;
		case eScriptCmd.ESC_RUN:
	 		// Runs the target script and then, since the case breaks, this script's own children
	 		// as well.
	 		Global.Assert(varObj[0] != null,"No object ro run: " + name);
			varObj[0].GetComponent<Script>().Run();
	    	break;
		case eScriptCmd.ESC_ANIMATOR:
			if(varObj[0].GetComponent<TaldeVex.Backend.Modifiers.Animator>() != null) {
				try {
					varObj[0].GetComponent<TaldeVex.Backend.Modifiers.Animator>().StartAnim((TaldeVex.Backend.Modifiers.Animator.eAnimation)Enum.Parse(typeof(TaldeVex.Backend.Modifiers.Animator.eAnimation),varString[0]),varObj.Length >= 2 ? varObj[1] : null);
				} catch(System.ArgumentException) {
					CoreLogger.LogError(this,"String is not an animator enum: " + varString[0]);
				}
			} else {
				CoreLogger.LogError(this,"Script Animator needs an Animator on " + varObj[0].name);
			}
			break;
		case eScriptCmd.ESC_BE_INIT_ACTIVATION:
			// Slots without an object produce null entries, because GetComp returns null for them;
			// the scripts are handed over before InitActivation is called.
			Script[] initScripts = new Script[varObj.Length];
			for(int i=0 ; i<initScripts.Length ; i++)
				initScripts[i] = GetComp<Script>(i);
			COMRepository.GetActivationCOMInstance().InitScripts(initScripts);
			COMRepository.GetActivationCOMInstance().InitActivation();
			break;
		case eScriptCmd.ESC_IF_WAIT_BOOL:
			// Update re-checks IfTestBool every frame and runs the children once all pairs match.
			gameObject.GetComponent<Script>().enabled = true;
			startTime = DateTime.Now;
			return false;
		// Runs varObj[0] when every global bool matches and varObj[1] otherwise, either slot being
		// optional; the children run afterwards in both cases.
		case eScriptCmd.ESC_IF_BOOL:
			if(IfTestBool()) {
				if(varObj.Length>0 && varObj[0] != null) varObj[0].GetComponent<Script>().Run();
			} else {
				if(varObj.Length>1 && varObj[1] != null) varObj[1].GetComponent<Script>().Run();
			}
			break;
		// Same branching as ESC_IF_BOOL, but compares global floats with varFloat by exact
		// equality.
		case eScriptCmd.ESC_IF_FLOAT:
			if(IfTestFloat()) {
				if(varObj.Length>0 && varObj[0] != null) varObj[0].GetComponent<Script>().Run();
			} else {
				if(varObj.Length>1 && varObj[1] != null) varObj[1].GetComponent<Script>().Run();
			}
			break;
		// On a match, varObj[0] runs and the children are skipped; on a mismatch, the children act
		// as the else branch.
		case eScriptCmd.ESC_IF_BOOL_ELSE_CHILD:
			if(IfTestBool()) {
				if(varObj.Length>0 && varObj[0] != null) varObj[0].GetComponent<Script>().Run();
				return false;
			}
			break;
		case eScriptCmd.ESC_ENABLE_BUTTONSET:
			// The optional varBool[1] is passed as the third argument and defaults to false.
			Button.EnableSet(varObj[0], varBool[0], varBool.Length>=2 ? varBool[1] : false);
			break;
		case eScriptCmd.ESC_SET_RETURN:
			// Pushes the Script on varObj[0], or null when that slot is empty, so that a later
			// ESC_CALL_RETURN runs its children.
			sReturnScripts.Add(GetComp<Script>(0));
			CoreLogger.LogDebug(this,"[DEPRICATED: DO NOT USE. Use Gosub]  Set Return Script[" + varObj[0].name + "]");
			break;
		case eScriptCmd.ESC_CALL_RETURN:
			// Pops the most recent entry and runs only its children, not its own command; an empty
			// stack does nothing.
			if(sReturnScripts.Count > 0) {
				Script s = sReturnScripts [sReturnScripts.Count - 1];
				sReturnScripts.RemoveAt(sReturnScripts.Count - 1);
				s.RunChildren();
			}
			break;
		case eScriptCmd.ESC_TOGGLE:
			if(varGBools.Length > 0) {
				// The global bool is stored boxed and indexed by the enum's integer value, so the
				// cast unboxes it before the value is flipped.
				LocalGlobal.data.globalBools[(int)varGBools[0]] = (bool)LocalGlobal.data.globalBools[(int)varGBools[0]] ? false : true;
			}
			break;
		case eScriptCmd.ESC_START_SETTINGS_PAGE:
			varObj[0].GetComponent<SettingsScreenManager>().StartSettingsPage();
			break;
		case eScriptCmd.ESC_START_TEXT_ENTRY:
			// Slots 1 and 2 are optional, and GetComp yields null when they are missing.
			Global.controlCOM.StartTextEntry(varObj[0].GetComponent<TextBox>(), GetComp<FieldManager>(1), GetComp<Script>(2));
			break;
		case eScriptCmd.ESC_PLAY_ANIM:				// ;;;;;; FUDGED! ;;;;; (Supports Timeline) ;
			if(varString.Length > 0) {
				// Uses the legacy Animation component: it plays the named clip, or the default
				// clip when no name is given, and optionally sets that state's speed from
				// varFloat[0].
				varObj[0].animation.Play(varString[0]);
				if(varFloat.Length > 0) varObj[0].animation[varString[0]].speed=varFloat[0];
			} else {
				varObj[0].animation.Play();
				if(varFloat.Length > 0) varObj[0].animation[varObj[0].animation.clip.name].speed=varFloat[0];
			}
			// Sampling applies the current animation frame straight away instead of waiting for
			// the next animation update.
			varObj[0].animation.Sample();
			break;
		case eScriptCmd.ESC_RESET_ANIM:				// ;;;;;; FUDGED! ;;;;; (Supports Timeline) ;
			if(varString.Length > 0) {
				// Play, Sample, Stop in that order poses the object at the clip's first frame and
				// leaves it stopped.
				varObj[0].animation.Play(varString[0]);
				varObj[0].animation.Sample();
				varObj[0].animation.Stop();
			} else {
				varObj[0].animation.Play();
				varObj[0].animation.Sample();
				varObj[0].animation.Stop();
			}
			break;
		case eScriptCmd.ESC_SNAP_TRACKER:						// Snap a tracker to its destination
			if(GetComp<DualPointTracker>(0) != null) {
				GetComp<DualPointTracker>(0).Snap(varBool[0]);
			} else {
				CoreLogger.LogError(this,"No tracker in target object: " + varObj[0].name);
			}
			break;
		case eScriptCmd.ESC_FLY_CAMERA:						// Move camera to a gameobject
			// The second float, when present, is cast to the track style; otherwise ETS_SMOOTH is
			// used.
			if(varFloat.Length >= 2) {
				Global.mainCamera.GetComponent<FlyTracker>().StartTrack(varObj[0],varFloat[0],(FlyTracker.eTrackStyle)varFloat[1]);
			} else {
				Global.mainCamera.GetComponent<FlyTracker>().StartTrack(varObj[0],varFloat[0],FlyTracker.eTrackStyle.ETS_SMOOTH);
			}
			break;
		case eScriptCmd.ESC_INITIALISE_GAME:
			break;
		case eScriptCmd.ESC_RESET_PERCENTAGE_POSITION:						// Move representation of percentage
			if(varObj[0].GetComponent<PercentagePosition>() != null) {
				varObj[0].GetComponent<PercentagePosition>().ResetPosition();
			} else {
				CoreLogger.LogError(this,"Trying to reset percentage position on item with no percentage position: " + name);
			}
			break;
		case eScriptCmd.ESC_RESET_TRANSLATOR:						// Move representation of percentage
			if(varObj[0].GetComponent<Translator>() != null) {
				varObj[0].GetComponent<Translator>().ResetPosition();
			} else {
				CoreLogger.LogError(this,"Trying to reset Translator position on item with no Translator: " + name);
			}
			break;
		case eScriptCmd.ESC_CONTINUE:
			// Only raises the global flag and stamps the time; any response to it happens
			// elsewhere.
			Global.continueMsg = true;
			Global.continueTime = DateTime.Now;
			break;
		case eScriptCmd.ESC_GOSUB:											// Calls a script and then resumes this one
			// This script is pushed before the target runs and the call returns false, so this
			// script's children wait until an ESC_CALL_RETURN pops it; the push happens even when
			// the named target is not found.
			sReturnScripts.Add(this);
			if(varObj.Length > 0) {
				varObj[0].GetComponent<Script>().Run();
			} else {
				// With no object given, the target is looked up by the name in varString[0].
				GameObject gs = Global.FindObjectAlways(varString[0]);
				if(gs != null) {
					if(gs.GetComponent<Script>() != null) {
						gs.GetComponent<Script>().Run();
					} else {
						CoreLogger.LogError(this,"Script ESC_GOSUB needs a Script on " + gs.name);
					}
				} else {
					CoreLogger.LogError(this,"Script ESC_GOSUB failed to find " + varString[0]);
				}
			}
			return false;
		case eScriptCmd.ESC_ENABLE_PARENT_ALERT_SCREEN:
			AlertScreenManager.EnableParents();
			break;
		case eScriptCmd.ESC_ENABLE_PARENT_BUSY_SCREEN:
			BusyScreenManager.EnableParents();
			break;
		case eScriptCmd.ESC_SCALE:											// Scale a game object
			// Nothing happens unless at least three floats are given; the style comes from
			// varString[0] or defaults to ESS_LINEAR.
			if(varFloat.Length >= 3) {
				if(varString.Length > 0) {
					varObj[0].GetComponent<Scaler>().Scale((Scaler.eScaleStyle)Enum.Parse(typeof(Scaler.eScaleStyle),varString[0]), varFloat[0], varFloat[1], varFloat[2], varBool.Length>0 ? varBool[0] : false);  // Optional bool for local scale
				} else {
					varObj[0].GetComponent<Scaler>().Scale(Scaler.eScaleStyle.ESS_LINEAR, varFloat[0], varFloat[1], varFloat[2], varBool.Length>0 ? varBool[0] : false);  // Optional bool for local scale
				}
			}
			break;
		case eScriptCmd.ESC_SHOW_ALERT_SCREEN:								// Shows a modal dialog box in front of everything else
			AlertScreenManager.AlertType alertStyle = AlertScreenManager.AlertType.TWO_BUTTON;
			// Only a first float equal to exactly 1 selects the single-button alert; any other
			// value, or none, keeps two buttons.
			if(varFloat != null && varFloat.Length > 0 && varFloat[0] > 0.0f && varFloat[0] == 1f) {
				alertStyle = AlertScreenManager.AlertType.SINGLE_BUTTON;
			}
			string alertText1 = null;
			string alertOptionText1 = null;
			string alertOptionText2 = null;
			Script alertOption1 = null;
			Script alertOption2 = null;
			Script alertCustomScript = null;
			GameObject[] alertCustomGameObjects = null;
			if(varString != null && varString.Length > 0) {
				alertText1 = varString[0];
			}
			if(varString != null && varString.Length > 1) {
				alertOptionText1 = varString[1];
			}
			if(varString != null && varString.Length > 2) {
				alertOptionText2 = varString[2];
			}
			// A true bool makes that option hide the alert, using the animation mode from
			// varFloat[1] or varFloat[2]; a Script on varObj[0] or varObj[1] replaces it in the
			// checks below.
			if(varBool != null && varBool.Length > 0 && varBool[0]) {
				alertOption1 = Global.alertScreenManager.GetHideScript((AlertScreenManager.AnimationMode)varFloat[1]);
			}
			if(varBool != null && varBool.Length > 1 && varBool[1]) {
				alertOption2 = Global.alertScreenManager.GetHideScript((AlertScreenManager.AnimationMode)varFloat[2]);
			}
			if(varObj != null && varObj.Length > 0 && varObj[0] != null && varObj[0].GetComponent<Script>() != null) {
				alertOption1 = varObj[0].GetComponent<Script>();
			}
			if(varObj != null && varObj.Length > 1 && varObj[1] != null && varObj[1].GetComponent<Script>() != null) {
				alertOption2 = varObj[1].GetComponent<Script>();
			}
			if(varObj != null && varObj.Length > 2 && varObj[2] != null && varObj[2].GetComponent<Script>() != null) {
				alertCustomScript = varObj[2].GetComponent<Script>();
			}
			if(varObj != null && varObj.Length > 3) {
				alertCustomGameObjects = new GameObject[varObj.Length-3];
				Array.Copy(varObj,3,alertCustomGameObjects,0,varObj.Length - 3);
			}

			Global.alertScreenManager.ShowAlertScreen(
				alertStyle,
				string.Empty,
				alertText1,
				new string[] { alertOptionText1, alertOptionText2 },
				new Script[] { alertOption1, alertOption2 },
				alertCustomScript);
			break;
		case eScriptCmd.ESC_HIDE_ALERT_SCREEN:								// Hides the modal dialog box that is def. screen in front
			Global.alertScreenManager.HideAlertScreen((AlertScreenManager.AnimationMode)varFloat[0]);
			break;
		case eScriptCmd.ESC_SHOW_BUSY_SCREEN:								// Shows a busy that is in front of everything else
			// Without text only the animation mode is sent; with text the whole varObj array is
			// forwarded too, and the mode defaults to FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT
			// whenever no float is given.
			if(varString == null || varString.Length < 1 || varString[0] == null) {
				if(varFloat == null || varFloat.Length < 1) {
					Global.busyScreenManager.ShowBusyScreen(BusyScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT);
				} else {
					Global.busyScreenManager.ShowBusyScreen((BusyScreenManager.AnimationMode)varFloat[0]);
				}
			} else {
				if(varFloat == null || varFloat.Length < 1) {
					Global.busyScreenManager.ShowBusyScreen(varString[0],BusyScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT, varObj);
				} else {
					Global.busyScreenManager.ShowBusyScreen(varString[0],(BusyScreenManager.AnimationMode)varFloat[0], varObj);
				}
			}
			break;
		case eScriptCmd.ESC_HIDE_BUSY_SCREEN:								// Hides the busy screen that is def. screen in front
			if(varFloat == null || varFloat.Length < 1) {
				Global.busyScreenManager.HideBusyScreen(BusyScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT);
			} else {
				Global.busyScreenManager.HideBusyScreen((BusyScreenManager.AnimationMode)varFloat[0]);
			}
			break;
		case eScriptCmd.ESC_INIT_PAYMENT:									// Initiales what payment types are available to the user and what amounts are available
			COMRepository.GetPaymentCOMInstance().InitPaymentOptions();
			break;
		case eScriptCmd.ESC_ENABLE_CAMERA_TRACKER:							// Enable/Disable any camera tracker script
			// Snapping after the enable change passes false to the tracker's Snap.
			Global.mainCamera.GetComponent<DualPointTracker>().enabled = varBool[0];
			Global.mainCamera.GetComponent<DualPointTracker>().Snap(false); 
			break;
		case eScriptCmd.ESC_PAY:											// Do the actual stripe call for a payment
			// varFloat[0] is truncated to a PaymentType and the whole varObj array is forwarded.
			COMRepository.GetPaymentCOMInstance().Pay((PaymentType)varFloat[0], varObj);
			break;
		case eScriptCmd.ESC_TOPUP:											// Do the actual stripe call for a wallet topup
			TopupScreenManager tsm = Global.topupScreenManager;
			// The topup type and both text values are read from the topup screen at the moment the
			// command runs.
			COMRepository.GetPaymentCOMInstance().Topup(tsm.TopupType, tsm.GetText1, tsm.GetText2, varObj);
			break;
		case eScriptCmd.ESC_RESET_TOPUP:									// Reset text entries on the topup screen
			Global.topupScreenManager.ResetTextEntries();
			break;
		case eScriptCmd.ESC_SWITCH:											// Picks from a number of game objects (scripts only) and runs the script. If not supplied it looks up a string
			{
				// The global float is truncated to pick a case; 2.9 selects slot 2, and negative
				// values fall through to the warning.
				int switchIndex = (int)(LocalGlobal.data.GetGlobalFloat(varGFloats[0]).Value);
				
				// An object in the slot takes precedence over a script name at the same index in
				// varString.
				if(switchIndex >= 0 && switchIndex < varObj.Length && varObj[switchIndex] != null) {
					CoreLogger.LogDebug(this,"Running script for case index: " + switchIndex + "   [" + GetComp<Script>(switchIndex).name + "]");
					GetComp<Script>(switchIndex).Run();
				} else if (switchIndex >= 0 && switchIndex < varString.Length && varString[switchIndex].Length>0) {
					CoreLogger.LogDebug(this,"Running script by name for case index: " + switchIndex + "   [" + varString[switchIndex] + "]");
					RunScriptByName(varString[switchIndex]);
				} else {
					CoreLogger.LogWarning(this,"Failed to find case for index: " + switchIndex);
				}
			}
			break;
		case eScriptCmd.ESC_ENABLE_BUTTONSET_RECURSIVE:
			// Same as ESC_ENABLE_BUTTONSET with the third argument forced to true.
			Button.EnableSet(varObj[0], varBool[0], true);
			break;
		case eScriptCmd.ESC_PERSIST_SETTINGS:								// Saves any settings volume changes to the game
			if(varObj[0].GetComponent<SettingsScreenManager>() != null) {
				varObj[0].GetComponent<SettingsScreenManager>().PersistSettingsIfChanged();
			} else {
				CoreLogger.LogError(this,"Script Persist setting needs a SettingsScreenManager on " + varObj[0].name);
			}
			break;
		case eScriptCmd.ESC_TOGGLE_BUTTON:
			if(varObj[0].GetComponent<StateButton>() != null) {
				varObj[0].GetComponent<StateButton>().ToggleState();
			} else {
				CoreLogger.LogError(this,"Script SetButtonState needs a StateButton on " + varObj[0].name);
			}
			break;
		case eScriptCmd.ESC_SEND_ACTIVATION:
			COMRepository.GetActivationCOMInstance().Activate();
			break;
		case eScriptCmd.ESC_FULL_GAME_RESET:
			break;
		case eScriptCmd.ESC_IF_ANDROID:
			// The return value decides whether the children run, so they form the
			// platform-specific body; Global.iPhoneTest suppresses the Android branch and enables
			// the iOS one.
			if(Global.iPhoneTest) return false;
			return Application.platform == RuntimePlatform.Android;
		case eScriptCmd.ESC_IF_IOS:
			return Global.iPhoneTest || Application.platform == RuntimePlatform.IPhonePlayer;
		case eScriptCmd.ESC_SHOW_SINGLE:
			if(varObj[0].GetComponent<ShowSystem>() != null) {
				// The optional second bool defaults to false.
				varObj[0].GetComponent<ShowSystem>().ShowSingle(varBool[0], varBool.Length>1 ? varBool[1] : false);
			} else {
				varObj[0].SetActive(varBool[0]);							// ;;;; BYPASS????;;;;;;;;
				if(!varBool[0]) {
					CoreLogger.LogDebug(this,"SCRIPT_SHOW_SINGLE: active off on object " + name);
				}
			}
			break;
		case eScriptCmd.ESC_SET_TEXT_SCREEN:
			// Objects take priority and are paired with the varString array; otherwise two literal
			// strings are needed, then two global-string keys, and an error is logged when none
			// are given.
			if(varObj.Length > 0) {
				if(varBool.Length>0 && varBool[0]) {
					Global.textScreen.SetTextEx(varObj, varString, TextAlignment.Center);
				} else {
					Global.textScreen.SetTextEx(varObj, varString);
				}
			} else if(varString.Length > 0) {
				Global.textScreen.SetText(varString[0],varString[1]);
			} else if(varGStrings.Length > 0  ) {
				Global.textScreen.SetText(LocalGlobal.data.GetGlobalString(varGStrings[0]),LocalGlobal.data.GetGlobalString(varGStrings[1]));
			} else {
				CoreLogger.LogError(this,"No text for SET_TEXT_SCREEN");
			}
			break;
		case eScriptCmd.ESC_ENABLE_TRIGGER_PROCESSING:
			// The implicit bool conversion of a UnityEngine.Object is false both for null and for
			// a destroyed manager.
			if(Global.triggerManager) {
				Global.triggerManager.ProcessTriggers(varBool[0]);
			}
			break;
		case eScriptCmd.ESC_CLEAR_TRIGGERS_AND_POPUP:
			Global.triggerManager.ClearTriggersAndPopup();
			break;
		case eScriptCmd.ESC_CANCEL:
			// The target comes from varObj[0] or, failing that, from a name lookup; disabling its
			// Script stops its Update, so a pending wait never releases its children.
			GameObject gom = varObj.Length>0 ? varObj[0] : Global.FindObjectAlways(varString[0]);
			if(varBool.Length>0 && varBool[0]) {
				CancelRecursive(gom);
			} else if(gom.GetComponent<Script>().enabled) {
				gom.GetComponent<Script>().enabled = false;
			} else {
				CoreLogger.LogWarning(this,"Cancelling a script (" + gom.name + ") when its not enabled.");
			}
			break;
		case eScriptCmd.ESC_ANIMATE_TINT_RGBA:
			// Expects nine floats: the leading one, then RGBA for the first colour in slots 1 to 4
			// and RGBA for the second in slots 5 to 8.
			Global.Assert(varFloat.Length == 9, "Animate Tint needs a time and 2 rgba values in the float array.");
			Color[] cols = new Color[2];
			cols[0] = new Color(varFloat[1],varFloat[2],varFloat[3],varFloat[4]);
			cols[1] = new Color(varFloat[5],varFloat[6],varFloat[7],varFloat[8]);
			GetComp<Tint>(0).SetTintAnim((Tint.eTintAnimMode)Enum.Parse(typeof(Tint.eTintAnimMode),varString[0]), cols, varFloat[0]);
			break;
		case eScriptCmd.ESC_SET_GLOBAL_TINT:
			// The theme index is truncated from varFloat[0], and the second float defaults to 0.
			Global.globalTintManager.ChangeTheme((int)varFloat[0],varFloat.Length>1 ? varFloat[1] : 0f);
			break;
		case eScriptCmd.ESC_UPDATE_APP:
			if(varGStrings.Length>0) {
				COMRepository.GetActivationCOMInstance().Update(LocalGlobal.data.GetGlobalString(varGStrings[0]));				
			}
			break;
		case eScriptCmd.ESC_BASKET_BUTTON_RELEASED:
			Global.basketManager.BasketButtonPressed((int)varFloat[0]);
			break;
		case eScriptCmd.ESC_HIDE_TOUCHSCREENKEYBOARD:
			Global.controlCOM.HideTouchScreen();
			break;
		case eScriptCmd.ESC_WAIT_FOR_STARTUP:
			gameObject.GetComponent<Script>().enabled = true;							// Enable us so that we only proceed when ready
			startTime = DateTime.Now;
			return false;																// Dont run the child just yet
		case eScriptCmd.ESC_WAIT_FOR_ACTIVE:											// Wait until the specified object is active and enables this script (disabled)
			gameObject.GetComponent<Script>().enabled = true;							// Enable us so that we only proceed when ready
			startTime = DateTime.Now;
			return false;																// Dont run the child just yet
		case eScriptCmd.ESC_ENABLE_FLICK:
			if(GetComp<Flick>(0) != null) {
				GetComp<Flick>(0).EnableFlick(varBool[0]);
			}
			break;
		case eScriptCmd.ESC_SHOW_CAROUSEL:
			if(GetComp<CarouselManager>(0) != null) {
				GetComp<CarouselManager>(0).Show(varBool[0],varFloat.Length>0 ? varFloat[0] : 0f);
			} else {
				CoreLogger.LogWarning(this,"Tried a ShowCarousel on an object without a carousel manager: " + varObj[0].name);
			}
			break;
		case eScriptCmd.ESC_SHOW_POPUP:
			// Slots 0 to 2 hold the alert type, the title and the text, and each higher index is
			// an option label; with five strings, indices 3 and 4 give two options, and the count
			// is clamped at zero.
			string[] option_text = new string[Mathf.Max(0, Mathf.Max(varString.Length,varGStrings.Length)-3)];
			for(int i=3 ; i < Mathf.Max(varString.Length,varGStrings.Length) ; i++) {
				option_text[i-3] = GetString(i);
			}
			// Every varObj entry supplies an option script, which is null if the object has no
			// Script.
			Script[] option_scripts = new Script[varObj.Length];
			for(int i=0 ; i<varObj.Length ; i++) {
				option_scripts[i] = varObj[i].GetComponent<Script>();
			}
			UnityEngine.Texture texture = null;
			// The popup shows this object's own main texture when it has one; otherwise a warning
			// is logged and null is passed.
			if(gameObject.renderer != null && gameObject.renderer.material.GetTexture("_MainTex") != null) {
				texture = gameObject.renderer.material.GetTexture("_MainTex");
			} else {
				CoreLogger.LogWarning (this,"Renderer: " + (renderer != null));
			}
			AlertScreenManager.AlertType alert_type = (AlertScreenManager.AlertType)Enum.Parse(typeof(AlertScreenManager.AlertType), GetString(0));
			Global.alertScreenManager.ShowAlertScreen(alert_type,GetString(1),GetString(2),option_text,option_scripts,null, texture);
			break;
		case eScriptCmd.ESC_HIDE_POPUP:
			Global.alertScreenManager.HideAlertScreen(AlertScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT);
			break;
		case eScriptCmd.ESC_SET_FRAME:
			GetComp<AnimatedTextureExtendedUV>(0).SetFrame((int)varFloat[0]);
			break;
		case eScriptCmd.ESC_SET_TEXT:
			GetComp<TextBox>(0).SetText(varString[0]);
			break;
		case eScriptCmd.ESC_BE_INIT_GAME_COMMAND_SCRIPTS:
			// Each of these BE_INIT cases collects the Script from every varObj slot, asserts it
			// exists and hands the array to the matching COM; some then start a sync step.
			Script[] initGetCommandScripts = new Script[varObj.Length];
			for(int i=0 ; i<initGetCommandScripts.Length ; i++) {
				initGetCommandScripts[i] = GetComp<Script>(i);
				Global.Assert(initGetCommandScripts[i] != null, "ESC_BE_INIT_GAME_COMMAND_SCRIPTS: No script on the object list (" + i + ")");
			}
			COMRepository.GetGameInstanceCOMInstance().InitScripts(initGetCommandScripts);
			break;
		case eScriptCmd.ESC_BE_INIT_CAMPAIGN_COMMAND_SCRIPTS:
			Script[] initGetCampaignCommandScripts = new Script[varObj.Length];
			for(int i=0 ; i<initGetCampaignCommandScripts.Length ; i++) {
				initGetCampaignCommandScripts[i] = GetComp<Script>(i);
				Global.Assert(initGetCampaignCommandScripts[i] != null, "ESC_BE_INIT_GAME_COMMAND_SCRIPTS: No script on the object list (" + i + ")");
			}
			CoreLogger.LogDebug(this,"Initialising Campaign scripts: " + initGetCampaignCommandScripts.Length);
			COMRepository.GetCampaignCOMInstance().InitScripts(initGetCampaignCommandScripts);
			COMRepository.GetCampaignCOMInstance().InitCampaignsSynch();
			break;
		case eScriptCmd.ESC_BE_INITIALISE_GAME_RESULT_COMMAND_SCRIPTS:
			Script[] initGetGameResultScripts = new Script[varObj.Length];
			for(int i=0 ; i<initGetGameResultScripts.Length ; i++) {
				initGetGameResultScripts[i] = GetComp<Script>(i);
				Global.Assert(initGetGameResultScripts[i] != null, "ESC_BE_INITIALISE_GAME_RESULT_COMMAND_SCRIPTS: No script on the object list (" + i + ")");
			}
			CoreLogger.LogDebug(this,"Initialising Game Result scripts: " + initGetGameResultScripts.Length);
			COMRepository.GetGameResultInstanceCOMInstance().InitScripts(initGetGameResultScripts);
			break;
		case eScriptCmd.ESC_BE_INITIALISE_MAINMENU_CAROUSEL:
			// Registers the carousel scripts with the campaign COM, the same service the campaign
			// case uses, and then starts its sync.
			Script[] initGetCarouselScripts = new Script[varObj.Length];
			for(int i=0 ; i<initGetCarouselScripts.Length ; i++) {
				initGetCarouselScripts[i] = GetComp<Script>(i);
				Global.Assert(initGetCarouselScripts[i] != null, "ESC_BE_INIT_GAME_COMMAND_SCRIPTS: No script on the object list (" + i + ")");
			}
			COMRepository.GetCampaignCOMInstance().InitScripts(initGetCarouselScripts);
			COMRepository.GetCampaignCOMInstance().InitCampaignsSynch();
			break;
		case eScriptCmd.ESC_BE_INITIALISE_BASKET:
			CoreLogger.LogDebug(this,"Initialise Campaigns: " + name);
			Script[] initGetBasketScripts = new Script[varObj.Length];
			for(int i=0 ; i<initGetBasketScripts.Length ; i++) {
				initGetBasketScripts[i] = GetComp<Script>(i);
				Global.Assert(initGetBasketScripts[i] != null, "ESC_BE_INIT_GAME_COMMAND_SCRIPTS: No script on the object list (" + i + ")");
			}
			COMRepository.GetBasketCOMInstance().InitScripts(initGetBasketScripts);
			COMRepository.GetBasketCOMInstance().InitBasketSynch();
			break;
		case eScriptCmd.ESC_BE_IS_UPDATED:
			TaldeVex.Core.Controller.UpdateMessage um =
				COMRepository.GetActivationCOMInstance().GetUpdateMessage();
			if(um != null) {
				// The update URL is stored before branching, so the update option script can read
				// it from the global string.
				LocalGlobal.data.SetGlobalString(GlobalData.eGStrings.EGSTRING_URL_ADDRESS,um.ClientUpdateUrl);
				switch(um.ClientUpdateState) {
				case ClientUpdateState.UPDATE:
					CoreLogger.LogWarning(this,"<<<<                           ||||||      ACTIVATED EXCEPTION: UPDATE");
					string[] options_text_update = new string[] {"#UPDATE_ERROR_PROCEED","#UPDATE_ERROR_UPDATE"};
					// For an optional update, slot 0 proceeds and slot 1 updates; a forced update
					// offers only slot 1, and any other state, or no message, runs slot 0 at once.
					Script[] options_link_update = new Script[] {GetComp<Script>(0), GetComp<Script>(1)};
					Global.alertScreenManager.ShowAlertScreen(AlertScreenManager.AlertType.TWO_BUTTON,"#UPDATE_ERROR_TITLE",um.ClientUpdateMessage,options_text_update,options_link_update,null);
					break;
				case ClientUpdateState.FORCE_UPDATE:
					CoreLogger.LogWarning(this,"<<<<                           ||||||      ACTIVATED EXCEPTION: FORCE UPDATE");
					string[] options_text_force = new string[] {"#UPDATE_ERROR_UPDATE"};
					Script[] options_link_force = new Script[] {GetComp<Script>(1)};
					Global.alertScreenManager.ShowAlertScreen(AlertScreenManager.AlertType.SINGLE_BUTTON,"#UPDATE_ERROR_TITLE",um.ClientUpdateMessage,options_text_force,options_link_force,null);
					break;
				default:					
					GetComp<Script>(0).Run();
					break;
				}
			} else {
				GetComp<Script>(0).Run();
			}
			break;
		case eScriptCmd.ESC_BE_IS_ACTIVATED:
			// Runs slot 0 when activated and slot 1 otherwise; the children still run afterwards.
			if(COMRepository.GetActivationCOMInstance().IsActivated()){
				CoreLogger.LogWarning(this,"<<<<                           ||||||      ACTIVATED: TRUE");
				GetComp<Script>(0).Run();
			} else {
				CoreLogger.LogWarning(this,"<<<<                           ||||||      ACTIVATED: FALSE");
				GetComp<Script>(1).Run();
			}
			break;
		default:
			CoreLogger.LogError(this,"Unwritten script command: " + cmd + " [" + gameObject.name + "]");
			break;
		}
		// Every case that breaks, including unhandled commands that were only logged, lets the
		// children run.
		return true;
	}

	/// <summary>
	/// Runs only while a waiting command keeps the component enabled; each branch runs the children
	/// exactly once and then disables the component to stop polling.
	/// </summary>
	public void Update()
	{
		scriptTime += Time.deltaTime;
		if(cmd == Script.eScriptCmd.ESC_NULL && lcmd != LocalScript.eLocalScriptCmd.ELSC_NULL) {
			LocalScript.LocalUpdate(this);
			return;
		}
		switch(cmd) {
		case eScriptCmd.ESC_DELAY: 
			if(scriptTime >= delayTime) {
				RunChildren();
				gameObject.GetComponent<Script>().enabled=false;
			}
			break;
		case eScriptCmd.ESC_SHOW:
			// Finishes the delayed part of ESC_SHOW by running postScript; this script's children
			// are not run here.
			if(scriptTime >= delayTime) {
				postScript.GetComponent<Script>().Run();
				gameObject.GetComponent<Script>().enabled=false;
			}
			break;
		case eScriptCmd.ESC_WAIT_ON_LOAD:
			// Uses wall-clock seconds since startTime rather than scriptTime, so this wait does
			// not depend on Time.timeScale.
			float elapsedTime = (float)(DateTime.Now.Subtract(startTime).TotalSeconds);
			bool allGlobalBoolsComplete = true;
			foreach(GlobalData.eGBools b in varGBools) {
				if(!(bool )LocalGlobal.data.globalBools[(int)b]) allGlobalBoolsComplete = false;
                Global.AddDebugText(".............WAITING on LOAD..." + LocalGlobal.data.globalBools[(int)b] + "   " + b);
			}

			if(elapsedTime >= varFloat[0] && allGlobalBoolsComplete) {
				RunChildren();
				gameObject.GetComponent<Script>().enabled=false;
			}
			break;
		case eScriptCmd.ESC_IF_WAIT_BOOL: 
			if(IfTestBool()) {
				CoreLogger.LogDebug(this,"IF_WAIT_BOOL: TRUE [" + name + "]");
				RunChildren();
				gameObject.GetComponent<Script>().enabled=false;
			}
			break;
		case eScriptCmd.ESC_WAIT_FOR_STARTUP:
			Global.AddDebugText("Waiting for startup on: " + varObj[0].name + "  [" + name + "]");
			// Polls the ShowSystem on varObj[0] until it reports that it is initialised.
			if(GetComp<ShowSystem>(0).Initialised) {
				RunChildren();
				gameObject.GetComponent<Script>().enabled=false;
			}                                                                           
			break;
		case eScriptCmd.ESC_WAIT_FOR_ACTIVE:
			Global.AddDebugText("Waiting for active:  [" + name + "]");
			{
				// Releases only when every object's activeSelf equals varBool[0]; with varBool[0]
				// true and three objects, all three must be active.
				bool anyDiffers = false;
				foreach(GameObject o in varObj) {
					if(o.activeSelf != varBool[0]) {
						anyDiffers = true;
					}
				}
				if(!anyDiffers) {
					RunChildren();
					gameObject.GetComponent<Script>().enabled=false;
				}
			}
			break;
		default:
			// Commands with no polling logic land here, so a stray enabled component switches
			// itself off after one frame.
			CoreLogger.LogWarning(this,"No handling for script Update [" + name + "]");
			gameObject.GetComponent<Script>().enabled = false;
			break;
		}
	}

	// Helper function to search for an object then run the script it contains
	public static void RunScriptByName(String str)
	{
		// Static so that it can run any scene script by name, as ESC_RUN_SCRIPT_BY_NAME and
		// ESC_SWITCH do; a missing object or a missing Script is logged and nothing runs.
		GameObject g = Global.FindObjectAlways(str);
		if(g != null) {
			if(g.GetComponent<Script>() != null) {
				g.GetComponent<Script>().Run();
			} else {
				CoreLogger.LogError("Script RunScriptByName needs a Script on " + g.name);
			}
		} else {
			CoreLogger.LogError("Script RunScriptByName failed to find " + str);
		}
	}

	/// <summary>
	/// ANDs each varGBools[i] against varBool[i] and stops at the first mismatch; an empty list
	/// yields true, while a null LocalGlobal.data fails every entry.
	/// </summary>
	bool IfTestBool()
	{
		bool test = true;
		for(int i=0; i<varGBools.Length && test; i++) {
			if(LocalGlobal.data != null && LocalGlobal.data.GetGlobalBool(varGBools[i]) == varBool[i]) {
				continue;
			}
			test = false;
		}
		return test;
	}
	/// <summary>
	/// Float version of IfTestBool, pairing varGFloats[i] with varFloat[i] by exact equality, so
	/// 0.5 only matches a stored 0.5.
	/// </summary>
	bool IfTestFloat()
	{
		bool test = true;
		for(int i=0; i<varGFloats.Length && test; i++) {
			if(LocalGlobal.data != null && LocalGlobal.data.GetGlobalFloat(varGFloats[i]) == varFloat[i]) {
				continue;
			}
			test = false;
		}
		return test;
	}

	void OnEnable()
	{
	}
	void OnDisable()
	{
	}
	/// <summary>
	/// Returns null for an index past the end of varObj or for an empty slot, which lets callers
	/// treat optional object arguments as absent.
	/// </summary>
	public T GetComp<T>(int idx) where T:Component
	{
		if(idx < varObj.Length && varObj[idx] != null) {
			return varObj[idx].GetComponent<T>();
		}
		return null;
	}

	/// <summary>
	/// Disables the Script on obj and on every descendant; each object in the subtree is expected
	/// to carry a Script.
	/// </summary>
	public void CancelRecursive(GameObject obj)
	{
		obj.GetComponent<Script>().enabled = false;
		foreach(Transform t in obj.transform) {
			CancelRecursive(t.gameObject);
		}
	}

	/// <summary>
	/// A set global-string key at idx wins over the literal string at the same index, and an empty
	/// string is returned when neither exists.
	/// </summary>
	string GetString(int idx)
	{
		if(varGStrings.Length > idx && varGStrings[idx] != GlobalData.eGStrings.EGSTRING_UNSET) {
			return LocalGlobal.data.GetGlobalString(varGStrings[idx]);
		}
		if(varString.Length > idx) {
			return varString[idx];
		}
		return string.Empty;
	}
}
