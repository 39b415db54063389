/*
 * Drives a single modal alert dialog. Callers choose a layout, title, message, optional image,
 * button labels and button scripts. ShowAlertScreen lays these out through CreateAlertScreen and
 * then runs the show script for defaultAnimationMode. A static showing flag blocks a second alert
 * while one is up; HideAlertScreen, the static EnableParents, and the renderer visibility
 * callbacks also change it. Show and hide scripts are found by casting AnimationMode to an array
 * index. Awake keeps the first instance as Global.alertScreenManager and destroys any later one.
 */
using UnityEngine;
using TaldeVex.Core.Tools;

public class AlertScreenManager : MonoBehaviour
{
	/// <summary>
	/// Each layout maps onto the buttons array: index 2 is the lone button, 0 and 1 are the pair,
	/// and 3 is the cancel button. NO_BUTTON hides all four.
	/// </summary>
	public enum AlertType
	{
		SINGLE_BUTTON = 0,
		TWO_BUTTON = 1,
		SINGLE_AND_CANCEL_BUTTON = 2,
		TWO_AND_CANCEL_BUTTON = 3,
		NO_BUTTON = 4,
	}

	public string alertText = "Alert Message";
	public string alertTitle = "Alert Message";
	public string button1Text = "Yes";
	public string button2Text = "No";

	public AlertType defaultAlertType = AlertType.TWO_BUTTON;
	public AnimationMode defaultAnimationMode;

	/// <summary>
	/// Both arrays are indexed by (int)AnimationMode, so each needs one entry per mode.
	/// </summary>
	public Script[] showScript = new Script[2];
	public Script[] hideScript = new Script[2];
	public GameObject[] buttons;
	public Script button1Script;
	public Script button2Script;
	public Script enableParentsScript;

	public TextBox alertDialogText;
	public TextBox alertDialogTextRight;
	public TextBox alertDialogTitle;
	public GameObject alertDialogImage;


	public enum AnimationMode
	{
		FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT,
		FADE_CONTENT
	}

	/// <summary>
	/// The flag is static, so one value covers all instances.
	/// </summary>
	private static bool showing = false;

	public bool IsShowing()
	{
		return showing;
	}

	public bool Initialised
	{
		get
		{
			return GetComponent<ShowSystem>().Initialised;
		}
	}

	public static GameObject[] parents;

	private bool initialised = false;

	void Awake()
	{ 
		if (Global.alertScreenManager != null)
		{
			DestroyObject(gameObject);
		}else{
			Global.alertScreenManager = this;
		}
	}

	void Start ()
	{
	}

	void Update ()
	{
	}

	/// <summary>
	/// Lays out the dialog without animating it. A button's releasedScript is replaced only when a
	/// non-null script is supplied; otherwise the button keeps its earlier action. In two-button
	/// layouts with no second script, hideScript becomes the second button's action.
	/// </summary>
	void CreateAlertScreen(AlertType alertType, string alertTitle, string alertText, string[] buttonTexts, Script[] buttonScripts, Script hideScript, Texture image)
	{
		// Only a null argument falls back to the field of the same name.
		if (alertTitle != null)
			alertDialogTitle.TbText = alertTitle;
		else if (this.alertTitle != null)
			alertDialogTitle.TbText = this.alertTitle;

		// With an image, the right-hand text box beside it is shown and the full-width box is
		// hidden. The message goes to whichever box is visible.
		if(image != null)
		{
			alertDialogImage.renderer.material.SetTexture("_MainTex", image);
			ShowButton(alertDialogImage);
			ShowButton(alertDialogTextRight.gameObject);
			HideButton(alertDialogText.gameObject);

			if (alertText != null)
				alertDialogTextRight.TbText = alertText;
			else if (this.alertText != null)
				alertDialogTextRight.TbText = this.alertText;
		}
		else
		{
			HideButton(alertDialogImage);
			HideButton(alertDialogTextRight.gameObject);

			ShowButton(alertDialogText.gameObject);
			if (alertText != null)
				alertDialogText.TbText = alertText;
			else if (this.alertText != null)
				alertDialogText.TbText = this.alertText;
		}

		if (alertType == AlertType.SINGLE_BUTTON || alertType == AlertType.SINGLE_AND_CANCEL_BUTTON)
		{
			if (buttonTexts != null && buttonTexts.Length > 0 && buttonTexts[0] != null)
				Global.FindFirst<TextBox>(buttons[2]).TbText = buttonTexts[0];
			else if (button1Text != null)
				Global.FindFirst<TextBox>(buttons[2]).TbText = button1Text;

			if (buttonScripts != null && buttonScripts.Length > 0 && buttonScripts[0] != null)
				buttons[2].GetComponent<Button>().releasedScript = buttonScripts[0];

            HideButton(buttons[0]);
            HideButton(buttons[1]);
            ShowButton(buttons[2]);
		}
		else if (alertType == AlertType.TWO_BUTTON  || alertType == AlertType.TWO_AND_CANCEL_BUTTON)
		{
			if (buttonTexts != null && buttonTexts.Length > 0 && buttonTexts[0] != null)
				Global.FindFirst<TextBox>(buttons[0]).TbText = buttonTexts[0];
			else if (button1Text != null)
				Global.FindFirst<TextBox>(buttons[0]).TbText = button1Text;

			if (buttonTexts != null && buttonTexts.Length > 1 && buttonTexts[1] != null)
				Global.FindFirst<TextBox>(buttons[1]).TbText = buttonTexts[1];
			else if (button2Text != null)
				Global.FindFirst<TextBox>(buttons[1]).TbText = button2Text;

			CoreLogger.LogDebug(this, "Popup buttons scripts: " + (buttonScripts != null) + "   " + (buttonScripts != null ? buttonScripts.Length : -1));
			if (buttonScripts != null && buttonScripts.Length > 0 && buttonScripts[0] != null)
				buttons[0].GetComponent<Button>().releasedScript = buttonScripts[0];

			if (buttonScripts != null && buttonScripts.Length > 1 && buttonScripts[1] != null)
				buttons[1].GetComponent<Button>().releasedScript = buttonScripts[1];
			else
				buttons[1].GetComponent<Button>().releasedScript = hideScript;

            ShowButton(buttons[0]);
            ShowButton(buttons[1]);
            HideButton(buttons[2]);
		}
		else
		{
			CoreLogger.LogDebug(this, "Popup with no buttons");
            HideButton(buttons[0]);
			HideButton(buttons[1]);
			HideButton(buttons[2]);
		}
		if (alertType == AlertType.SINGLE_AND_CANCEL_BUTTON  || alertType == AlertType.TWO_AND_CANCEL_BUTTON)
		{
			// The cancel script follows the primary scripts: index 1 after one button, index 2
			// after two. For example, {ok, cancel} with SINGLE_AND_CANCEL_BUTTON puts cancel on
			// buttons[3].
			int index = (alertType == AlertType.SINGLE_AND_CANCEL_BUTTON) ? 1 : 2;

			if (buttonScripts != null && buttonScripts.Length > index && buttonScripts[index] != null)
				buttons[3].GetComponent<Button>().releasedScript = buttonScripts[index];

			ShowButton(buttons[3]);
		}
		else
		{
			HideButton(buttons[3]);

		}
	}

	/// <summary>
	/// Re-enables each object in parents, if there are any, and clears showing. It does not run a
	/// hide script or touch the trigger manager.
	/// </summary>
	public static void EnableParents()
	{
		if (parents != null && parents.Length != 0)
		{
			foreach (GameObject parent in parents)
			{
				Button.EnableSet(parent, true);
			}
		}
		showing = false;
	}


	/// <summary>
	/// The mode given here may differ from defaultAnimationMode, which the show path always uses. A
	/// call made while nothing is showing only logs a warning.
	/// </summary>
	public void HideAlertScreen(AnimationMode animationMode)
	{
		if (showing)
		{
            hideScript[(int)animationMode].Run();
			showing = false;
			Global.triggerManager.TriggerPopupShowing = false;
			CoreLogger.LogWarning(this, "ALERT SCREEN: Hiding");
		}
		else
		{
			CoreLogger.LogWarning(this, "ALERT SCREEN: Hiding when already hidden");
		}
	}

	/// <summary>
	/// Ignored while showing is true. finishAppearanceScript runs before the show script, and
	/// showing is set only after both have run.
	/// </summary>
	public void ShowAlertScreen(AlertType alertType, string alertTitle, string alertText, string[] buttonTexts, Script[] buttonScripts, Script finishAppearanceScript, Texture image)
	{
		if (!showing)
		{
			CoreLogger.LogWarning(this, "ALERT SCREEN: Showing");
			CreateAlertScreen(alertType, alertTitle, alertText, buttonTexts, buttonScripts, GetHideScript(defaultAnimationMode), image);
			Script showScriptToRun = showScript[(int)defaultAnimationMode];

			if (finishAppearanceScript != null)
			{
				finishAppearanceScript.Run();
			}

			showScriptToRun.Run();

			showing = true;
		}
		else
		{
			CoreLogger.LogWarning(this, "ALERT SCREEN: Already showing the popup alert screen");
		}
	}

	public void ShowAlertScreen(AlertType alertType, string alertTitle, string alertText, string[] buttonTexts, Script[] buttonScripts, Script finishAppearanceScript)
	{
		ShowAlertScreen(alertType, alertTitle, alertText, buttonTexts, buttonScripts, finishAppearanceScript, null);

	}

	/// <summary>
	/// Uses defaultAlertType, so No appears only when that type has two buttons. Because no scripts
	/// are passed, Yes keeps its existing action and No gets the default hide script.
	/// </summary>
	public void ShowYesNoAlertScreen(string message, Script finishAppearanceScript)
	{
		ShowAlertScreen(defaultAlertType, string.Empty, message, new string[] { "Yes", "No" }, null, finishAppearanceScript);
	}

	public void ShowInfoAlertScreen(string message, string buttonText, Script finishAppearanceScript)
	{
		ShowAlertScreen(AlertType.SINGLE_BUTTON, string.Empty, message, new string[] { buttonText }, null, finishAppearanceScript, null);
	}

	public void ShowAlertScreen()
	{
		ShowAlertScreen(defaultAlertType, alertTitle, alertText, new string[] { button1Text, button2Text }, new Script[] { button1Script, button2Script }, null);
	}

	void HideButton(GameObject button)
	{
        button.GetComponent<ShowSystem>().SetLocalShowRecursive(true);
	}
	void ShowButton(GameObject button)
	{
        button.GetComponent<ShowSystem>().SetLocalShowRecursive(false);
	}

	public Script GetHideScript(AnimationMode animationMode)
	{
		return hideScript[(int)animationMode];
	}

	public Script GetHideScript()
	{
		return GetHideScript(defaultAnimationMode);
	}

	/// <summary>
	/// Renderer visibility also writes the static flag, so showing can change without Show or Hide
	/// being called.
	/// </summary>
	void OnBecameVisible()
	{
		showing = true;
	}

	void OnBecameInvisible()
	{
		showing = false;
	}}
