/*
 * Holds shared static state: tuning constants, references to scene managers and the shared
 * GlobalData store, and helpers that work through that store. UpdateMainMenuGameStatus reads game
 * flags from data, derives one eMMGameStatus and writes it back as a float. The popup helpers also
 * go through data, so SetGenericPopupText must run before ShowGenericPopup, which reads the stored
 * strings. data must be assigned before any helper here runs.
 */
using UnityEngine;
using TaldeVex.Core.Tools;


public static class LocalGlobal {

	public static int currentLanguage = 0;

	public const int NUM_CAROUSEL_SCREENS = 4;
	public const int MAX_ELIMINATOR_QUESTION_LENGTH = 9;
	public const float QUESTION_TIMEOUT_TIME = 5f;
	
	public const float WAIT_FOR_GAME_TIMEOUT = 10f;

	public static GUIText debugText;
	
	public static GameObject systemGlobal;
	public static GlobalData data;
	public static LocalData localData;
	
	public static MainMenuManager mainMenuManager;
	public static DOBEntryManager dobEntryManager;
	public static BasicFormManager basicFormManager;
	public static CouponVerifyManager couponVerifyManager;
	public static QuizOverlayManager quizOverlayManager;
	public static AnimCamManager animCamManager;
	public static CouponManager couponManager;
	public static ARManager aRManager;

	static float towerTopOffsetY = 0.0f;
	/// <summary>
	/// Setting this also moves the main camera's parent to (0, value, 0), resetting its X and Z;
	/// the getter only returns the cached field.
	/// </summary>
	public static float TowerTopOffsetY {
		get {
			return towerTopOffsetY;
		}
		
		set {
			towerTopOffsetY = value;
			Global.mainCamera.transform.parent.transform.position = new Vector3( 0.0f, towerTopOffsetY, 0.0f );
		}
	}

	/// <summary>
	/// Indexed by eMMGameStatus: both have seven entries, and index 0, MMGS_UNSET, maps to the
	/// empty label.
	/// </summary>
	public static string[] mainMenuGameStatusLabels = new string[]{ "", "#MMB1_NO_GAME", "#MMB1_FREE_GAME", "#MMB1_FREE_GAME_NOT_REGISTERED", "#MMB1_PAID_NOT_PAID", "#MMB1_PAID_PAID", "#MMB1_GAME_IN_PROGRESS" };
	
	public enum eMMGameStatus 
	{ 
		MMGS_UNSET = 0,
		MMGS_NO_GAME,
		MMGS_FREE_GAME,
		MMGS_FREE_GAME_NOT_REGISTERED,
		MMGS_PAID_NOT_PAID,
		MMGS_PAID_PAID,
		MMGS_GAME_IN_PROGRESS 
	};
	
	
	
	/// <summary>
	/// Passes -1 as resultMode, which the overload only writes to the debug log.
	/// </summary>
	public static void UpdateMainMenuGameStatus()
	{
		UpdateMainMenuGameStatus( -1 );
	}
	
	public static void UpdateMainMenuGameStatus( int resultMode )
	{
		// Only these four flags are checked; if any is unset the method logs which are missing
		// (true means unset) and returns, leaving the stored status unchanged.
		if( !data.GetGlobalBool( GlobalData.eGBools.EGBOOL_GAME_IN_PROGRESS ).HasValue ||
			!data.GetGlobalBool( GlobalData.eGBools.EGBOOL_GAME_SCHEDULED ).HasValue || 
			!data.GetGlobalBool( GlobalData.eGBools.EGBOOL_FREE_GAME ).HasValue ||
			!data.GetGlobalBool( GlobalData.eGBools.EGBOOL_GAME_PAID_FOR ).HasValue
		)
		{
			CoreLogger.LogDebug( "Cannot update main menu game status: " + !data.GetGlobalBool( GlobalData.eGBools.EGBOOL_GAME_IN_PROGRESS ).HasValue + ", " + !data.GetGlobalBool( GlobalData.eGBools.EGBOOL_GAME_SCHEDULED ).HasValue + ", " + !data.GetGlobalBool( GlobalData.eGBools.EGBOOL_FREE_GAME ).HasValue + ", " + !data.GetGlobalBool( GlobalData.eGBools.EGBOOL_GAME_PAID_FOR ).HasValue, CoreLogger.LogTag.Untagged );
			return;
		}
		
		eMMGameStatus gameStatus;
		// In progress takes precedence over scheduled: in-progress true gives
		// MMGS_GAME_IN_PROGRESS whatever the other flags hold, while scheduled, not free and paid
		// gives MMGS_PAID_PAID.
		if( data.GetGlobalBool( GlobalData.eGBools.EGBOOL_GAME_IN_PROGRESS ).Value )
		{
			gameStatus = eMMGameStatus.MMGS_GAME_IN_PROGRESS;
		}
		else if( data.GetGlobalBool( GlobalData.eGBools.EGBOOL_GAME_SCHEDULED ).Value )
		{
			if( data.GetGlobalBool( GlobalData.eGBools.EGBOOL_FREE_GAME ).Value )
			{
				if( data.GetGlobalBool( GlobalData.eGBools.EGBOOL_FREE_GAME_REGISTERED ).Value )
				{
					gameStatus = eMMGameStatus.MMGS_FREE_GAME;
				}
				else
				{
					gameStatus = eMMGameStatus.MMGS_FREE_GAME_NOT_REGISTERED;
				}
			}
			else if( data.GetGlobalBool( GlobalData.eGBools.EGBOOL_GAME_PAID_FOR ).Value )
			{
				gameStatus = eMMGameStatus.MMGS_PAID_PAID;
			}
			else
			{
				gameStatus = eMMGameStatus.MMGS_PAID_NOT_PAID;
			}
		}
		else
		{
			gameStatus = eMMGameStatus.MMGS_NO_GAME;
		}	
		
		
		
		
		// The status goes into a float slot through int, so MMGS_PAID_PAID is saved as 5.
		data.SetGlobalFloat( GlobalData.eGFloats.EGFLOAT_MAIN_MENU_GAME_STATUS, (int)gameStatus );
		
		
		
		
		CoreLogger.LogDebug( "UpdateMainMenuGameStatus: " + gameStatus + "   ResultMode= " + resultMode, CoreLogger.LogTag.Untagged );

		// The refresh flag is cleared after each completed status update, so setting it affects
		// only one update.
		if( data.GetGlobalBool( GlobalData.eGBools.EGBOOL_REFRESH_CAROUSEL_ON_GAME_COMMAND ).Value )
		{
			data.SetGlobalBool( GlobalData.eGBools.EGBOOL_REFRESH_CAROUSEL_ON_GAME_COMMAND, false );
		}		
		
	}
	

	
	public static void SetGenericPopupText( string title, string body, string button1 )
	{
		data.SetGlobalString( GlobalData.eGStrings.EGSTRING_GENERIC_POPUP_TITLE, title );
		data.SetGlobalString( GlobalData.eGStrings.EGSTRING_GENERIC_POPUP_BODY, body );
		data.SetGlobalString( GlobalData.eGStrings.EGSTRING_GENERIC_POPUP_BUTTON_1, button1 );
	}
	
	public static bool forceError = false;
	/// <summary>
	/// Shows a single-button alert from the strings last stored by SetGenericPopupText;
	/// buttonScript is paired with that one button and tex is passed on to the alert.
	/// </summary>
	public static void ShowGenericPopup( Script buttonScript, Texture tex )
	{
		Global.alertScreenManager.ShowAlertScreen( AlertScreenManager.AlertType.SINGLE_BUTTON, data.GetGlobalString( GlobalData.eGStrings.EGSTRING_GENERIC_POPUP_TITLE ), data.GetGlobalString( GlobalData.eGStrings.EGSTRING_GENERIC_POPUP_BODY ), new string[]{ data.GetGlobalString( GlobalData.eGStrings.EGSTRING_GENERIC_POPUP_BUTTON_1 ) }, new Script[]{ buttonScript } ,null ,tex );
	}
	
	}
