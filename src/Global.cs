/*
 * Holds app-wide static state (manager and camera references, pending command objects, schedule
 * times, counters and debug flags) along with a set of stateless helpers: easing curves,
 * frame-time-based lerps, scene-hierarchy traversal and search, bounds gathering, screen-percent
 * layout, wrap arithmetic, flag-gated logging and localized countdown text. The reference fields
 * start null and are assigned elsewhere, so helpers that dereference them, such as GetNumQuestions
 * through gameManager or GenerateTimeText through textManager, need that assignment to have
 * happened first. The practiceGame flag picks between the practice and regular schedule times,
 * while GetNumQuestions reads gameManager.currentPracticeGame instead.
 */
using UnityEngine;
using System.Collections.Generic;
using TaldeVex.Domain.Command;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;
using TaldeVex.Core.Tools;

public static class Global {

	public const int MIN_PASSWORD_LENGTH = 6;

	/// <summary>
	/// Gates DebugLog, DebugLogWarning and DebugLogError; while false they drop every message.
	/// </summary>
	public static bool debugLogging = false;

    public static bool debugDrawing = true;
	/// <summary>
	/// AddDebugText appends only when both this and debugMode are true.
	/// </summary>
	public static bool drawDebugText = false;
    public static bool debugMode = true;

	public const int MAX_NUM_LANGUAGES = 32;

	public const string DEFAULT_LANGUAGE = "EN";
	public const string LANGUAGE_DEF_FILENAME 			= "LFTG000";
	public const string TEXT_DATABASE_FILENAME			= "TDB000";
	public const string LOCAL_TEXT_DATABASE_FILENAME	= "LTDB000";

	public const int DEFAULT_LAYER = 0;
	public const int DEFAULT_STARTUP_LAYER = 10;
	
	public const int HUD_LAYER = 8;
	public const int HUD_STARTUP_LAYER = 9;

    public static bool practiceGame = true;

    public static int GetNumQuestions
    {
        // Reads the flag on gameManager rather than practiceGame below, so it throws
        // NullReferenceException if gameManager has not been assigned yet.
        get { return gameManager.currentPracticeGame ? numPracticeQuestions : numQuestions; }
    }

	public static int currentLanguage = 0;

    public static bool testRun = true;

	public static GUIText debugText;
	public static BackendCOM backendCOM;
	public static ControlCOM controlCOM;
	public static AudioCOM audioCOM;
	
	public static Camera hudCameraObj;	
	public static HudCamera hudCamera;
	
	public static Camera mainCamera;
	public static CameraControl mainCameraControl;
	
	public static GameObject timeLines;

	public static TextManager textManager;
	public static MessageManager messageManager;
    public static TriggerManager triggerManager;
    public static PaymentOptionsManager paymentOptionsManager;
	public static PaymentCOMHelper paymentCOMHelper;

	public static TopupScreenManager topupScreenManager;
	public static AlertScreenManager alertScreenManager;
	public static BusyScreenManager busyScreenManager;
	public static TextScreen textScreen;
	public static SystemGlobal systemGlobal;
	public static DropScreenManager dropScreenManager;
	public static GlobalTintManager globalTintManager;
	public static VisualManager visualManager;
	public static GameManager gameManager;
    public static QuestionManager questionManager;
    public static BasketManager basketManager;
	public static BasketEntryManager basketEntryManager;
	public static SettingsScreenManager settingsScreenManager;


    public static CampaignCommand campaignCommand = null;
	public static BasketCommand basketCommand = null;
    public static ActivationCommand activationCommand = null;

    /// <summary>
    /// These four times stay at DateTime.MinValue until assigned; AnyNextGameStartTime and
    /// AnyNextGameEndTime read them.
    /// </summary>
    public static System.DateTime nextGameStartTime = System.DateTime.MinValue;
	public static System.DateTime nextGameEndTime = System.DateTime.MinValue;
	public static System.DateTime nextPracticeGameStartTime = System.DateTime.MinValue;
	public static System.DateTime nextPracticeGameEndTime = System.DateTime.MinValue;
    public static int numPracticeQuestions = 0;
    public static int numQuestions = 0;
	public static BaseQuestionCommand currQuestionCommand = null;
	public static List<AssetItem> carouselList = null;
	public static List<AssetItem> carouselListPractice = null;
	
    public static bool waitingForGameCommand = false;

	public static bool iPhoneTest = false;
	
	public static bool continueMsg = false;
	public static System.DateTime continueTime;
	
	public static int credits = 0;

    public static System.DateTime AnyNextGameStartTime()
    {
        return practiceGame ? nextPracticeGameStartTime : nextGameStartTime;
    }

    public static System.DateTime AnyNextGameEndTime()
    {
        return practiceGame ? nextPracticeGameEndTime : nextGameEndTime;
    }

	public static void AddDebugText( string text )
	{
        // All four checks must pass; Unity's implicit bool makes a null or destroyed debugText
        // count as false, and the DebugText component is looked up on every call.
        if (debugMode && drawDebugText && debugText && debugText.GetComponent<DebugText>())
        {
		    debugText.GetComponent<DebugText>().newText += text + "\n";
        }
	}

	/// <summary>
	/// obj must have its own renderer. GetComponentsInChildren returns obj's renderer too, so that
	/// one is skipped; it also returns every active descendant, so deeper renderers are reached
	/// again through their ancestors' calls, which only sets the same flag again.
	/// </summary>
	public static void ShowRendererAndChildren( GameObject obj, bool show )
	{
		obj.renderer.enabled = show;
		
		Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
		foreach( Renderer childRenderer in renderers)
		{
			if (childRenderer != obj.renderer)
			{
				ShowRendererAndChildren(childRenderer.gameObject, show);
			}
		}		
	}

	public static void ActivateWithChildren( GameObject obj, bool activate )
	{
		// Sets every descendant's own flag, not just the root's, so each object's activeSelf
		// matches afterwards.
		obj.SetActive(activate);
		
		foreach(Transform child in obj.transform)
		{
			ActivateWithChildren(child.gameObject, activate);
		}
	}

	public static bool AreAnyChildrenActive( GameObject obj )
	{
		return AreAnyChildrenActiveChildren(obj, true);
	}


	/// <summary>
	/// Returns true if any descendant below the starting object has activeSelf set; isParent keeps
	/// the root's own flag out of the result. For example, an inactive root with an active
	/// grandchild gives true.
	/// </summary>
	public static bool AreAnyChildrenActiveChildren( GameObject obj, bool isParent )
	{
		foreach(Transform child in obj.transform)
		{
			if (AreAnyChildrenActiveChildren(child.gameObject, false))
			{
				return true;
			}
		}
		
		if (isParent)
		{
			return false;
		}
		return obj.activeSelf;		
	}

	public static float FramerateLerp( float src, float target, float lerp )
	{
		// The exponent makes t equal lerp at 30 fps; at 60 fps, lerp 0.9 becomes 0.9^0.5 ≈ 0.949.
		// Mathf.Lerp clamps t to [0,1].
		return Mathf.Lerp(src, target, Mathf.Pow(lerp, Time.deltaTime * 30f));
	}

	public static float Lerp( float src, float target, float lerp )
	{
		// Unclamped, unlike Mathf.Lerp: src 2, target 4, lerp 1.5 gives 5.
		return src + (target-src) * lerp;
	}
	
	public static float ScaleLerp( float src, float target, float lerp )
	{
		// Interpolates geometrically: src 2, target 8, lerp 0.5 gives 2·4^0.5 = 4. A src of zero
		// divides by zero, and a negative ratio with a fractional lerp gives NaN.
		return src * Mathf.Pow(target / src, lerp);
	}

	public static float FramerateScaleLerp( float src, float target, float lerp )
	{
		// Unlike FramerateLerp, the exponent is lerp^deltaTime with no 30× factor: lerp 0.5 at
		// 1/30 s gives ≈0.977, so the result lands close to target.
		return src * Mathf.Pow(target / src, Mathf.Pow(lerp, Time.deltaTime));
	}

	public static Vector3 FramerateLerp( Vector3 src, Vector3 target, float lerp )
	{
		return Vector3.Lerp(src, target, Mathf.Pow(lerp, Time.deltaTime * 30f));
	}

	public static Quaternion FramerateLerp( Quaternion src, Quaternion target, float lerp )
	{
		return Quaternion.Lerp(src, target, Mathf.Pow(lerp, Time.deltaTime * 30f));
	}

	public static float SmoothLerp( float lerpIn )
	{
		// Cosine ease: 0→0, 0.5→0.5, 1→1, with zero slope at both ends.
		return -Mathf.Cos(lerpIn * Mathf.PI) * 0.5f + 0.5f;
	}

	public static float BounceLerp( float lerpIn )
	{
		// Rises and returns: 0→0, 0.5→1, 1→0. FastOutInLerp uses the same formula.
		return Mathf.Sin(lerpIn * Mathf.PI);
	}

	public static float SmoothUpDownLerp( float lerpIn )
	{
		// Also 0→0, 0.5→1, 1→0, but with zero slope at both ends.
		return (1-Mathf.Cos(lerpIn * Mathf.PI * 2f)) * 0.5f;
	}

	public static float FastOutInLerp( float lerpIn )
	{
		return Mathf.Sin(lerpIn * Mathf.PI);
	}

	public static float SmoothLerpRound( float lerpIn )
	{
		// Built from two quarter-circle arcs: 0→0, 0.25→0.5−0.866·0.5≈0.067, 0.5→0.5, 1→1, with a
		// vertical tangent at 0.5. Input outside [0,1] makes Curve take a square root of a
		// negative, which gives NaN.
		if (lerpIn < 0.5f)
		{
			return 0.5f - Curve(lerpIn * 2f) * 0.5f;
		}
		else
		{
			return 0.5f + Curve((1-lerpIn) * 2f) * 0.5f;
		}
	}

	static private float Curve( float val )
	{
		return Mathf.Sqrt(1 - val * val);
	}

	public static float SmoothLerpOut( float lerpIn )
	{
		// Equals 1−cos(x·π/2): 0→0, 1→1, slow at the start and fast at the end.
		return -Mathf.Cos(lerpIn * Mathf.PI * 0.5f) + 1;
	}
	
	public static float SmoothLerpIn( float lerpIn )
	{
		// Equals sin(x·π/2): 0→0, 1→1, fast at the start and slow at the end.
		return -Mathf.Cos(Mathf.PI * 0.5f + lerpIn * Mathf.PI * 0.5f);
	}

	public static Vector3 VectorScale( Vector3 vec, float scale )
	{
		return new Vector3(vec.x * scale, vec.y * scale, vec.z * scale);
	}

	public static void DebugLog( string text )
	{
		if (debugLogging)
		{
			CoreLogger.LogDebug(text, 1, CoreLogger.LogTag.FrontEnd);
		}
	}

	public static void DebugLogWarning( string text )
	{
		if (debugLogging)
		{
            CoreLogger.LogWarning(text, 1, CoreLogger.LogTag.FrontEnd);
		}
	}

	public static void DebugLogError( string text )
	{
		if (debugLogging)
		{
			CoreLogger.LogError(text, 1, CoreLogger.LogTag.FrontEnd);
		}
	}

	public static void InitArray<T>( T[] arr, T defaultValue ) 
	{
		InitArray(arr, arr.Length, defaultValue);
	}
	
	public static void InitArray<T>( T[] arr, int size, T defaultValue ) 
	{
		// size may be less than the length to fill only a prefix; a larger size throws
		// IndexOutOfRangeException.
		for (int i = 0; i < size; i++)
		{
			arr[i] = defaultValue;
		}
	}

	public static void DestroyArray( ref GameObject[] arr ) 
	{
		foreach (GameObject gameObject in arr)
		{
			GameObject.DestroyObject(gameObject);
		}
		
		// Clears the caller's reference through ref, so it no longer points at the array of
		// destroyed objects.
		arr = null;
	}

	public static string GetGameObjectPath( this GameObject obj )
	{
		if (obj == null)
		{
			return "<NULL>";
		}
		
		// Walks up the parents, prepending each name, so the result reads root first, e.g.
		// "/Root/Panel/Button".
		string path = "/" + obj.name;
		while (obj.transform.parent != null)
		{
			obj = obj.transform.parent.gameObject;
			path = "/" + obj.name + path;
		}
		return path;
	}
	
	public static void StartAllFXLocally( GameObject targetObj, GameObject fxRoot )
	{
		// Gathers only active particle systems, before any move; a null or destroyed targetObj
		// leaves fxRoot where it is, and a given one must have a renderer.
		ParticleSystem[] psList = fxRoot.GetComponentsInChildren<ParticleSystem>();
		
		if (targetObj)
		{
			fxRoot.transform.position = targetObj.renderer.bounds.center;
			fxRoot.transform.rotation = targetObj.transform.rotation;			
		}
		
		foreach (ParticleSystem ps in psList)
		{
			ps.Play();
		}
	}

	public static float XPerc( float x )
	{
		// Converts a percent of screen width to pixels: 50 on a 1920-wide screen gives 960.
		return x * Screen.width / 100;
	}

	public static float YPerc( float y )
	{
		return y * Screen.height / 100;
	}

	public static Rect RectFromPercents( float baseXPerc, float baseYPerc, float widthPerc, float heightPerc )
	{
		return new Rect( XPerc(baseXPerc), YPerc(baseYPerc), XPerc(widthPerc), YPerc(heightPerc));
	}

	public static int LoopingOffset( int src, int offset, int upperBound )
	{
		// One upperBound is added, so with a non-negative src the result stays in [0, upperBound)
		// only for offset ≥ −upperBound. src 0, offset −1, bound 5 gives 4; src 1, offset −7,
		// bound 5 gives −1, since C# % keeps the dividend's sign. A bound of 0 throws
		// DivideByZeroException.
		if (offset < 0)
		{
			offset += upperBound;
		}
		
		return (src + offset) % upperBound;
	}

	public static GameObject FindObjectAlways( string objName  )
	{
		// FindObjectsOfType returns only active objects, so only active roots are collected; the
		// walk below also visits inactive children through their transforms.
		List<GameObject> sceneRoots = new List<GameObject>();
		foreach (var root in Object.FindObjectsOfType( typeof(GameObject) ))
		{
			if (((GameObject)root).transform.parent == null)
			{
				sceneRoots.Add((GameObject)root);
			}
		}
		
		foreach (var sceneRoot in sceneRoots)
		{
			var obj = FindObjectFromRootAlways(sceneRoot, objName);
			if (obj)
			{
				return obj;
			}
		}
		
		return null;
	}

	public static GameObject FindObjectFromRootAlways( GameObject rootObj, string objName  )
	{
		// Exact, case-sensitive name match, searched depth-first; the first match wins when
		// several objects share a name.
		if (rootObj.name == objName)
		{
			return rootObj;
		}

		foreach(Transform child in rootObj.transform)
		{
			var res = FindObjectFromRootAlways(child.gameObject, objName);
			if (res)
			{
				return res;
			}
		}
		
		return null;
	}


	public static void GetObjectsBounds( ref Bounds bound, GameObject objs )
	{
		GetObjectsBounds(ref bound, objs, true);
	}

	public static void GetObjectsBounds( ref Bounds bound, GameObject objs, bool includeSelf )
	{
		if (objs == null)
		{
			CoreLogger.LogError("Null obj");
		}
		
		Renderer[] renderers = objs.GetComponentsInChildren<Renderer>(true);
		bool init = true;
		// An object with a PatchGenerator takes only its own renderer's bounds, and its children
		// are ignored.
		if (objs.GetComponent<PatchGenerator>())
		{
			bound = objs.renderer.bounds;
			return;
		}

		foreach( Renderer curr in renderers)
		{
			if (curr.gameObject != objs || includeSelf)
			{
				// The first renderer whose bounds are not a zero box at the origin seeds the
				// result, and any earlier zero boxes are overwritten rather than merged. For
				// example, boxes zero, centre (5,0,0) size 2, then centre (10,0,0) size 2 give
				// centre (7.5,0,0), size (7,2,2). With no renderers the caller's bound is left
				// unchanged.
				if (init)
				{
					bound = curr.bounds;
					if (bound != new Bounds(Vector3.zero, Vector3.zero))
					{
						init = false;
					}
				}
				else
				{
					bound.Encapsulate(curr.bounds);
				}
			}
		}
	}

	public static float PercToHudY( float perc )
	{
		// Linear map: 0→100, 50→0, 100→−100.
		return 100f - perc * 2f;
	}

	public static float AngleWrap( float ang )
	{
		// C# % keeps the sign, hence the correction: −30→330, 725→5.
		ang %= 360;
		if (ang < 0)
		{
			ang += 360;
		}
		
		return ang;
	}
	
	public static float AnyWrap( float v, float wrap )
	{
		// Same rule for any period; a wrap of 0 gives NaN.
		v %= wrap;
		if (v < 0)
		{
			v += wrap;
		}
		return v;
	}

	public static void Assert( bool cond, string err )
	{
		if (!cond)
		{
			// Only logs, and execution continues.
			CoreLogger.LogError("ASSERT: " + err);
		}
	}

	public static void RunScriptArray( Script[] arr )
	{
		foreach (Script curr in arr)
		{
			curr.Run();
		}
	}

	/// <summary>
	/// Same "/Root/.../Name" format as GetGameObjectPath but built recursively, with no null check.
	/// </summary>
	public static string GetPath( this Transform current )
	{
		if (current.parent == null)
		{
			return "/" + current.name;
		}
		
		return current.parent.GetPath() + "/" + current.name;
	}

	public static bool FillScript( ref Script targetScript, Script.eScriptCmd scrCmd, LocalScript.eLocalScriptCmd lscrCmd, string scrName )
	{		
		// Creates a new root GameObject with a Script only when targetScript is null, prefixing
		// "_" when missing ("Intro"→"_Intro"). It returns true only then; an existing script keeps
		// its cmd and lcmd.
		if (targetScript == null)
		{
			if (scrName.StartsWith("_") == false)
			{
				scrName = "_" + scrName;
			}

			GameObject newObj = new GameObject(scrName);
			newObj.AddComponent<Script>();
			targetScript = newObj.GetComponent<Script>();
			targetScript.cmd = scrCmd;
			targetScript.lcmd = lscrCmd;
			return true;
		}
		
		return false;
	}

	public static string GenerateTimeText( long duration ){
		// duration is in milliseconds, converted via TicksPerMillisecond; anything under one
		// second yields null.
		if (duration < 1000){
			return null;
		}
		
		System.TimeSpan timeUntilStart = new System.TimeSpan(duration * System.TimeSpan.TicksPerMillisecond);
		
		if (timeUntilStart.TotalMinutes < 60){
			
			// 200,000 ms is 3.33 minutes, which gives 3 and the plural text; 59.6 minutes rounds
			// to 60 yet stays in this branch.
			int minutesToGo = Mathf.RoundToInt((float)timeUntilStart.TotalMinutes);
			
			if (minutesToGo <= 1){
				return textManager.GetText("#TIMESPAN_1_MINUTE_TO_GO");
			}else{
				return string.Format(textManager.GetText("#TIMESPAN_X_MINUTES_TO_GO"), minutesToGo);
			}
			
		}else if (timeUntilStart.TotalHours < 24){
			
			int hoursToGo = Mathf.RoundToInt((float)timeUntilStart.TotalHours);
			
			if (hoursToGo == 1){
				return textManager.GetText("#TIMESPAN_1_HOUR_TO_GO");
			}else{
				return string.Format(textManager.GetText("#TIMESPAN_X_HOURS_TO_GO"), hoursToGo);
			}
			
		}else{
			
			int daysToGo = Mathf.RoundToInt((float)timeUntilStart.TotalDays);
			
			// The singular check truncates while the count rounds, so 1.6 days shows the one-day
			// text and 2.6 days shows 3.
			if ((int)timeUntilStart.TotalDays == 1){
				return textManager.GetText("#TIMESPAN_1_DAY_TO_GO");
			}else{				
				return string.Format(textManager.GetText("#TIMESPAN_X_DAYS_TO_GO"), daysToGo);
			}
			
		}
	}

	public static string GenerateTimeText( System.DateTime startTime, System.DateTime endTime, System.DateTime currentTime ){
		
		System.TimeSpan timeUntilStart = startTime - currentTime;
		
		// Logs a warning on every call.
		CoreLogger.LogWarning("GenerateTimeText: Start: " + startTime.ToString() + "    End: " + endTime.ToString() + "    diff: " + timeUntilStart.ToString());
		
		if (currentTime < startTime){
			if (timeUntilStart.TotalMinutes < 60){
				
				int minutesToGo = Mathf.RoundToInt((float)timeUntilStart.TotalMinutes);
			
				// Less than a minute rounds to 0, which falls under ≤1 and gives the one-minute
				// text.
				if (minutesToGo <= 1){
					return textManager.GetText("#TIMESPAN_1_MINUTE_TO_GO");
				}else{
					return string.Format(textManager.GetText("#TIMESPAN_X_MINUTES_TO_GO"), minutesToGo);
				}
				
			}else if (timeUntilStart.TotalHours < 24){
				
				int hoursToGo = Mathf.RoundToInt((float)timeUntilStart.TotalHours);

				if (hoursToGo == 1){
					return textManager.GetText("#TIMESPAN_1_HOUR_TO_GO");
				}else{
					return string.Format(textManager.GetText("#TIMESPAN_X_HOURS_TO_GO"), hoursToGo);
				}
				
			}else{
				
				int daysToGo = Mathf.RoundToInt((float)timeUntilStart.TotalDays);

				if ((int)timeUntilStart.TotalDays == 1){
					return textManager.GetText("#TIMESPAN_1_DAY_TO_GO");
				}else{
					return string.Format(textManager.GetText("#TIMESPAN_X_DAYS_TO_GO"), daysToGo);
				}
				
			}
		}else if (currentTime >= endTime){
			
			// This is reached only when currentTime is not before startTime, so an endTime at or
			// before startTime still shows a countdown first.
			return textManager.GetText("#TIMESPAN_EXPIRED");
			
		}else {
			
			// Between start and end, the end date is formatted by the core controller's short date
			// format.
			string formattedEndDate = ControllerRepository.GetCoreControllerInstance().ShortDateFormat(endTime);
			return string.Format(textManager.GetText("#TIMESPAN_EXPIRES"), formattedEndDate);
			
		}
	}

	/// Pass the root object to recursively search from down
	public static T FindFirst<T>( GameObject rootObj ) where T : Component
	{
		// Children are searched before rootObj, first child first, so a matching component on a
		// descendant wins over one on rootObj; null means none was found.
		foreach (Transform child in rootObj.transform)
		{
			var result = FindFirst<T>(child.gameObject);
			
			if( result != null)
			{
				return result;
			}
		}
		
		return rootObj.GetComponent<T>() != null ? rootObj.GetComponent<T>() : null;
	}

	public static Rect LerpRect(Rect start, Rect end, float lerp){
		// Mathf.Lerp clamps, so a lerp outside [0,1] returns start or end.
		return new Rect(Mathf.Lerp(start.x, end.x, lerp),Mathf.Lerp(start.y, end.y, lerp),Mathf.Lerp(start.width, end.width, lerp),Mathf.Lerp(start.height, end.height, lerp));
	}

	public static bool IsValidEmail( string str ){
		
		// Splitting on '@' requires exactly one '@' with text on both sides and no space: "a@b"
		// passes, "a@@b" and "a b@c" fail. A null str throws.
		string[] components = str.Split("@"[0]);
		
		if (     components.Length != 2
		 	||   components[0].Length <= 0
			||   components[1].Length <= 0
			||   str.Contains(" ") )
		{
			return false;
		}
		
		return true;
	}
	
	public static bool IsNumeric(string str){
		int result;
		// Accepts only values that fit in an int: "3.5", null and "12345678901" fail, while " 42 "
		// passes because surrounding whitespace is allowed.
		return int.TryParse(str, out result);
	}
}
