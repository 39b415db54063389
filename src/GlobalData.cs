using UnityEngine;
using System.Collections;
using TaldeVex.Core.Tools;
using TaldeVex.Core.Controller;
using System;

/// <summary>
/// Scene-persistent store of shared flags, numbers, texts and theme colours, addressed by the enum
/// values below.
/// </summary>
public class GlobalData : MonoBehaviour
{
	public const int NUM_FONTS = 2;
	

	public Hashtable globalBools = new Hashtable ();
    public Hashtable globalFloats = new Hashtable ();
    public Hashtable globalStrings = new Hashtable ();

    public Color[] colours;
    public GameObject[] refTextItem;

    public Shader textShader;

    public int loadingSpinnerRows;
    public int loadingSpinnerColumns;
    public int loadingSpinnerFrames;


	public static GUIText debugText;

	//=============================================================================//
    //														    ENUMS AND STRUCTURES   //
    //=============================================================================//

	public enum eColours 
	{
		ECOLOURS_WHITE_TEXT = 0,
		ECOLOURS_BLACK_TEXT,
		ECOLOURS_MAIN_THEME_COLOUR,
        ECOLOURS_TOP_LINE_TEXT,
        ECOLOURS_TIME_LINE_TEXT,

        ECOLOURS_DROPSCREEN_TITLE,
        ECOLOURS_DROPSCREEN_TEXT,

        ECOLOURS_BUTTON_NORMAL_TEXT,
        ECOLOURS_BUTTON_SELECTED_TEXT,

        ECOLOURS_QBUTTON_NORMAL,
        ECOLOURS_QBUTTON_NORMAL_TEXT,
        ECOLOURS_QBUTTON_SELECTED,
        ECOLOURS_QBUTTON_SELECTED_TEXT,
        ECOLOURS_QBUTTON_CORRECT,
        ECOLOURS_QBUTTON_CORRECT_TEXT,
        ECOLOURS_QBUTTON_WRONG,
        ECOLOURS_QBUTTON_WRONG_TEXT,

        ECOLOURS_OPTION_BUTTON_SELECTED_TEXT,
        ECOLOURS_OPTION_BUTTON_UNSELECTED_TEXT,
        ECOLOURS_SCREEN_FILL,
      
        ECOLOURS_BIG_DIGIT,

        ECOLOURS_QUESTION_TEXT,

        ECOLOURS_BIG_LETTER,

		ECOLOURS_GAME_BUTTON_TEXT,

		ECOLOURS_PANEL_CHALLENGE_PLAYING_00,
		ECOLOURS_PANEL_CHALLENGE_PLAYING_01,
		ECOLOURS_PANEL_CHALLENGE_PLAYING_02,

		ECOLOURS_PANEL_CHALLENGE_PLAYED_00,
		ECOLOURS_PANEL_CHALLENGE_PLAYED_01,
		ECOLOURS_PANEL_CHALLENGE_PLAYED_02,

		ECOLOURS_PANEL_CHALLENGE_FINISHED_UNSEEN_00,
		ECOLOURS_PANEL_CHALLENGE_FINISHED_UNSEEN_01,
		ECOLOURS_PANEL_CHALLENGE_FINISHED_UNSEEN_02,

		ECOLOURS_PANEL_CHALLENGE_FINISHED_SEEN_00,
		ECOLOURS_PANEL_CHALLENGE_FINISHED_SEEN_01,
		ECOLOURS_PANEL_CHALLENGE_FINISHED_SEEN_02,

		ECOLOURS_PANEL_CHALLENGE_EXTRA_00,
		ECOLOURS_PANEL_CHALLENGE_EXTRA_01,
		ECOLOURS_PANEL_CHALLENGE_EXTRA_02,

        ECOLOURS_CS_CREDITS_TEXT,

        ECOLOURS_BASKET_TITLE_TEXT,
        ECOLOURS_BASKET_BODY_TEXT,

        ECOLOURS_MAIN_TITLE_TEXT,
        ECOLOURS_MAIN_BODY_TEXT,

        ECOLOURS_MAIN_BUTTON_DROPSHADOW_TEXT,

        ECOLOURS_BASKET_EXPIRY_TEXT,

        ECOLOURS_GOODIES_UNREAD_COUNT,

        ECOLOURS_TEXT_BUTTON,
        ECOLOURS_TEXT_BUTTON_PRESSED,

		/// <summary>
		/// The colours array is indexed by these values, so the inspector order of colours must
		/// follow this list; inserting a member moves every later colour by one slot.
		/// </summary>
		ECOLOURS_NUM
    };

	public enum eGBools
	{
		EGBOOL_UNSET = -1,
		EGBOOL_MAINLOADED = 0,
		EGBOOL_GETPLAYERACTIVATION_DONE,
		EGBOOL_GETPLAYERACTIVATED,
		EGBOOL_GAME_SCHEDULED,
        EGBOOL_SETTINGS_SOUND,
        EGBOOL_SETTINGS_VIBRATE,
        EGBOOL_SETTINGS_WAKEUP,
        EGBOOL_FREE_GAME,
        EGBOOL_GAME_PAID_FOR,
        EGBOOL_GAME_IN_PROGRESS,
		EGBOOL_FREE_GAME_REGISTERED,
		EGBOOL_DISCLAIMER_BACK_SHOWN,
		EGBOOL_DISCLAIMER_SHOWING,
		EGBOOL_DISCLAIMER_SHOWN,    
		EGBOOL_DISCLAIMER_HIDING,
		EGBOOL_REFRESH_CAROUSEL_ON_GAME_COMMAND,
		EGBOOL_ANIM_FULLSCREEN,
		EGBOOL_AGE_VERIFIED,
		EGBOOL_OPTIONS_ACTIVE,
		EGBOOL_PROCESS_TRIGGERS,
        EGBOOL_ALERT_SCREEN_ACTIVE,

        EGBOOL_MAIN_MENU_DUAL_BUTTONS,

        EGBOOL_GENDER_REQUIRED,

        EGBOOL_USE_BRAND_ON_LISTENING,

		EGBOOL_NUM

	};

    public enum eGFloats
    {
        EGFLOAT_UNSET = -1,
        EGFLOAT_TANDC_SCROLL_POS = 0,
        EGFLOAT_TESTFIELDS_SCROLL_POS,
        EGFLOAT_MAIN_MENU_GAME_STATUS,
        EGFLOAT_DROP_SCREEN_INDEX,
        EGFLOAT_PAGE_INDEX,
        EGFLOAT_OPTIONS_BACK_BUTTON_STYLE,
        EGFLOAT_BASIC_FORM_TYPE,
        EGFLOAT_BASKET_BUTTON_RELEASED,
		EGFLOAT_COUPON_VERIFY_MODE,

        /// <summary>
        /// Explicit values leave gaps, but Awake adds keys only for declared members, so the float
        /// table has 14 entries, not 10002.
        /// </summary>
        EGFLOAT_THEME_INDEX = 1000,
        EGFLOAT_GENERAL_EXCEPTION = 9999,

        EGFLOAT_NUM = 10000,
        EGFLOAT_PIXEL_SCALE
    }

    public enum eGStrings
    {
        EGSTRING_UNSET = -1,
        EGSTRING_TEST,
        EGSTRING_TEXT_PAGE_TITLE,
        EGSTRING_TEXT_PAGE_BODY,
        EGSTRING_URL_ADDRESS,
        EGSTRING_GENERIC_POPUP_TITLE,
        EGSTRING_GENERIC_POPUP_BODY,
        EGSTRING_GENERIC_POPUP_BUTTON_1,
        EGSTRING_GENERIC_POPUP_BUTTON_2,

        EGSTRING_NUM
    }

    public enum eVibrationStyle
    {
        EVIB_OFF = 0,
        EVIB_SHORT,
        EVIB_DOUBLE,
    };
    //=============================================================================//
    //													     END ENUMS AND STRUCTURES   //
    //=============================================================================//

 	//=============================================================================//
    //																		    SETUP   //
    //=============================================================================//	
	void Awake()
	{
		//Make it so that only one copy of this is ever instantiated (and no copies are instantiated upon entering another scene
        if (LocalGlobal.data != null)
			DestroyObject (gameObject);
		else
        {
            // The first instance registers itself and fills the tables; later copies are destroyed
            // before touching them.
            LocalGlobal.data = this;

            CoreLogger.LogDebug(this, "INITIALISING GLOBALS");
            //Global booleans
            foreach (eGBools val in Enum.GetValues(typeof(eGBools)))
            {
                // Every enum member gets a key here, including UNSET (-1) and NUM, so the bool
                // table holds 26 entries, from -1 to 24. Enum.GetValues lists members that share a
                // value more than once, and Add throws on the repeat, so each member needs its own
                // value.
                globalBools.Add((int)val, false);
            }
            //Global floats
            foreach (eGFloats val in Enum.GetValues(typeof(eGFloats)))
                globalFloats.Add((int)val, (float)0);
            //Global strings
            foreach (eGStrings val in Enum.GetValues(typeof(eGStrings)))
                globalStrings.Add((int)val, string.Empty);

        }
	}
    //=============================================================================//
    //																	   END SETUP   //
    //=============================================================================//
	//Called every frame
	//=============================================================================//
    //																		    MAIN   //
    //=============================================================================//
	void Update () 
	{ 
		// Until the core controller exists nothing is copied, and the check repeats every frame.
		if (TaldeVex.Core.Controller.ControllerRepository.GetCoreControllerInstance() != null)
        {
            if(TaldeVex.Core.Controller.ControllerRepository.GetCoreControllerInstance().DebugMode == 0)
            {
                Global.debugDrawing = false;
                Global.debugMode = false;
                Global.drawDebugText = false;
            }
            // Disabling this component stops later Update calls while the rest of this body still
            // runs, so the controller settings are copied once, on the first frame the core
            // controller exists.
            enabled = false;

            LocalGlobal.data.SetGlobalBool(eGBools.EGBOOL_MAIN_MENU_DUAL_BUTTONS, TaldeVex.Core.Controller.ControllerRepository.GetCoreControllerInstance().trayButtons == 2);
            LocalGlobal.data.SetGlobalBool(eGBools.EGBOOL_GENDER_REQUIRED, TaldeVex.Core.Controller.ControllerRepository.GetCoreControllerInstance().genderRequired);
            LocalGlobal.data.SetGlobalBool(eGBools.EGBOOL_USE_BRAND_ON_LISTENING, TaldeVex.Core.Controller.ControllerRepository.GetCoreControllerInstance().useBrandOnListening);


            // Matching is case-insensitive and an empty name selects theme 0. An unknown name only
            // logs, leaving the stored theme index at its current value.
            switch (TaldeVex.Core.Controller.ControllerRepository.GetCoreControllerInstance().themeName.ToLower())
            {
                case "":
                case "elvator":
                    LocalGlobal.data.SetGlobalFloat(eGFloats.EGFLOAT_THEME_INDEX, 0);
                    break;
                case "alderex":
                    LocalGlobal.data.SetGlobalFloat(eGFloats.EGFLOAT_THEME_INDEX, 1);
                    break;
                case "sydano":
                    LocalGlobal.data.SetGlobalFloat(eGFloats.EGFLOAT_THEME_INDEX, 2);
                    break;
                default:
                    CoreLogger.LogError(this, "Unhandled theme name: \"" + TaldeVex.Core.Controller.ControllerRepository.GetCoreControllerInstance().themeName + "\"");
                    break;
            }
            
            // The theme index is kept as a float in the shared table and truncated back to int
            // here.
            Global.globalTintManager.ChangeTheme((int)LocalGlobal.data.GetGlobalFloat(eGFloats.EGFLOAT_THEME_INDEX), 0);
        }
	}
    //=============================================================================//
    //																	   END MAIN   //
    //=============================================================================//
	//=============================================================================//
    //															   PUBLIC INTERFACE   //
    //=============================================================================//



    /*
	 * This function retrieves one of the global booleans
	 * @param idx the id of the global bool we want to read
	 *            this is simply the value of the enum given above
	 */
	public bool ? GetGlobalBool(eGBools eIndex)
	{
		// Count is 0 until Awake has filled the table, so every read returns null before then.
		// Afterwards the check compares against the entry count, which only lines up with the enum
		// while the bool values stay contiguous from -1.
		if (globalBools.Count <= (int)eIndex)
			return null;

		return (bool)globalBools[(int)eIndex];
	}


    /*
	 * This function retrieves one of the global booleans
	 * @param idx the id of the global bool we want to read
	 *            this is simply the string of the enum given above
	 */
    public bool? GetGlobalBool(string enumStr)
    {
        try
        {
            // Enum.Parse is case-sensitive here and also accepts numeric text such as "3", even
            // for numbers with no member. A null string raises ArgumentNullException, which
            // derives from ArgumentException, so it is caught too.
            Enum e = (Enum)Enum.Parse(typeof(eGBools), enumStr);
            return GetGlobalBool((eGBools)e);
        }
        catch (ArgumentException)
        {
            CoreLogger.LogWarning(this, "Failed to find bool enum: " + enumStr + "  [" + name + "]");
            return null;
        }
    }



    /*
	 * This function writes a new value for one of the global booleans
	 * @param idx the id of the global bool we want to set
	 *            this is simply the value of the enum given above
	 * @param val the new value of this boolean
	 */
	public void	 SetGlobalBool(eGBools eIndex, bool val)
	{
		// The Hashtable indexer adds a key when it is missing, so a cast value outside the enum
		// creates a new entry rather than failing.
		globalBools[(int)eIndex] = val;
        CoreLogger.LogDebug(this, "SetGlobalBool:" + eIndex + ", " + val);
    }




    /*
	 * This function writes a new value for one of the global booleans
	 * @param enumStr the enum string of the global bool we want to set
     * @param val     the new value of this boolean
	 */
    public void SetGlobalBool(string enumStr, bool val)
    {
        try
        {
            Enum e = (Enum)Enum.Parse(typeof(eGBools), enumStr);
            SetGlobalBool((eGBools)e, val);
        }
        catch (ArgumentException)
        {
            CoreLogger.LogWarning(this, "Failed to find global bool enum: " + enumStr + "  [" + name + "]");
        }
    }




    /*
	 * This function retrieves one of the global floats
	 * @param idx the id of the global float we want to read
	 *            this is simply the value of the enum given above
	 */
    public float ? GetGlobalFloat(eGFloats eIndex)
    {
        // The float keys are sparse (1000, 9999 and 10000 sit beside 0 to 8), so presence is
        // tested by key rather than by count as the bool getter does.
        Global.Assert(globalFloats.ContainsKey((int)eIndex), "Key not found");
		return (float)globalFloats[(int)eIndex];
	}


    /*
	 * This function retrieves one of the global floats
	 * @param idx the id of the global bool we want to read
	 *            this is simply the string of the enum given above
	 */
    public float? GetGlobalFloat(string enumStr)
    {
        try
        {
            // Same parsing rules as the bool overload; an unknown name yields null rather than
            // throwing.
            Enum e = (Enum)Enum.Parse(typeof(eGFloats), enumStr);
            return GetGlobalFloat((eGFloats)e);
        }
        catch (ArgumentException)
        {
            CoreLogger.LogWarning(this, "Failed to find float enum: " + enumStr + "  [" + name + "]");
            return null;
        }
    }



    /*
	 * This function writes a new value for one of the global floats
	 * @param idx the id of the global float we want to set
	 *            this is simply the value of the enum given above
	 * @param val the new value of this float
	 */
	public void SetGlobalFloat(eGFloats eIndex, float val)
	{
		globalFloats[(int)eIndex] = val;
        CoreLogger.LogDebug(this, "SetGlobalFloat:" + eIndex + ", " + val);
    }


    /*
	 * This function writes a new value for one of the global floats
	 * @param enumStr the id of the global bool we want to set
     *				  this is simply the string of the enum given above
	 * @param val the new value of this float
	 */
    public void SetGlobalFloat(string enumStr, float val)
    {
        try
        {
            Enum e = (Enum)Enum.Parse(typeof(eGFloats), enumStr);
            SetGlobalFloat((eGFloats)e, val);
        }
        catch (ArgumentException)
        {
            CoreLogger.LogWarning(this, "Failed to find global float enum: " + enumStr + "  [" + name + "]");
        }
    }

    /*
	 * This function sets one of the global strings
	 * @param idx the id of the global string we want to set
	 *            this is simply the value of the enum given above
	 * @param str the new value of the string variable
	 */
    public void SetGlobalString(eGStrings idx, string str)
    {
        globalStrings[(int)idx] = str;
        CoreLogger.LogDebug(this, "SetGlobalString:" + idx + ", " + str);
    }

    /*
     * This function retrieves one of the global strings
     * @param idx the id of the global string we want to read
     *            this is simply the value of the enum given above
     */
	public string GetGlobalString(eGStrings eIndex)
	{
        Global.Assert(globalStrings.ContainsKey((int)eIndex), "Key not found");
        return (string)globalStrings[(int)eIndex];
	}

    /*
	 * This function retrieves one of the global strings
	 * @param enumStr the string of the strindex we want to read
	 */
    public string GetGlobalString(string enumStr)
    {
        try
        {
            Enum e = (Enum)Enum.Parse(typeof(eGStrings), enumStr);
            return GetGlobalString((eGStrings)e);
        }
        catch (ArgumentException)
        {
            CoreLogger.LogWarning(this, "Failed to find string enum: " + enumStr + "  [" + name + "]");
            // Unlike the bool and float overloads, an unknown name yields an empty string, not
            // null.
            return String.Empty;
        }
    }




	public Color GetGlobalColour(eColours col)
    {
        // Throws IndexOutOfRangeException when the colours array is shorter than the requested
        // index.
        return colours[(int)col];
	}
	

    public void Vibrate() 
	{
		Vibrate(eVibrationStyle.EVIB_SHORT);
	}
    
    public void Vibrate(eVibrationStyle vMode)
	{
        // The on/off switch comes from the settings COM; EGBOOL_SETTINGS_VIBRATE is not consulted.
        if (!TaldeVex.Backend.Com.COMRepository.GetSettingsCOMInstance().VibrateOn)
        {

            CoreLogger.LogDebug(this, "<<<<<<<<<<<<<                    no vibrate                                  >>>>>>>>>>>>>>>");
            return;
        }
        // EVIB_OFF has no case, so it leaves the phone still.
        switch (vMode)
        {
            case eVibrationStyle.EVIB_SHORT:
                Handheld.Vibrate();
                CoreLogger.LogDebug(this, "<<<<<<<<<<<<<  /////////////////// V I B R A T E \\\\\\\\\\\\\\\\\\\\\\\\\\  >>>>>>>>>>>>>>>");
                break;
            // Double buzz: one now and one 1.5 seconds later from a coroutine run on this
            // component.
            case eVibrationStyle.EVIB_DOUBLE:
                Handheld.Vibrate();
                CoreLogger.LogDebug(this, "<<<<<<<<<<<<<  /////////////////// V I B R A T E  DOUBLE \\\\\\\\\\\\\\\\\\\\\\\\\\  >>>>>>>>>>>>>>>");
                StartCoroutine(DelayedVibrate(1.5f));
                break;
        }
    }

    static IEnumerator DelayedVibrate(float delayTime)
    {
        yield return new WaitForSeconds(delayTime / 1f);

        Handheld.Vibrate();
        CoreLogger.LogDebug("<<<<<<<<<<<<<  /////////////////// V I B R A T E \\\\\\\\\\\\\\\\\\\\\\\\\\  >>>>>>>>>>>>>>>");
    }
}
