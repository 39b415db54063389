// The start scene's screens: the tint, alert, busy, payment-options and top-up screens that the app's first scene
// would hold, and the scripts the trigger and message managers are handed, made in code and wired as the inspector
// wires them. No art exists: each visible part is a blank renderer, each screen a ShowSystem hidden at start.
using UnityEngine;
using TaldeVex.Domain.Model;

public static class Screens
{
	/// <summary>Creates the screens; GlobalData, TriggerManager and MessageManager must exist already.</summary>
	public static void Load()
	{
		// The colour table that GlobalTintManager writes and TextBox reads, one entry per eColours; a tint row per
		// colour with one colour per theme index that GlobalData picks (0 to 2).
		int colours = (int)GlobalData.eColours.ECOLOURS_NUM;
		LocalGlobal.data.colours = new Color[colours];
		GlobalTintManager tint = new GameObject("GlobalTintManager").AddComponent<GlobalTintManager>();
		tint.globalTintTable = new GlobalTintManager.GlobalTintTable[colours];
		for (int i = 0; i < colours; i++)
			tint.globalTintTable[i] = new GlobalTintManager.GlobalTintTable { baseColour = (GlobalData.eColours)i, themeColour = new Color[] { Color.white, Color.white, Color.white } };
		// The text prefab TextBox instantiates, at 2 * language + font style: four slots cover language 0's styles.
		GameObject textItem = new GameObject("TextItem", typeof(TextMesh), typeof(MeshRenderer), typeof(ShowSystem));
		textItem.SetActive(false);
		LocalGlobal.data.refTextItem = new GameObject[] { textItem, textItem, textItem, textItem };

		Script hideAlert = StartScene.Node(Script.eScriptCmd.ESC_HIDE_ALERT_SCREEN, "HideAlertScreen", null);
		hideAlert.varFloat = new float[] { (float)AlertScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT };
		GameObject alert = Part("AlertScreen", null, true);
		AlertScreenManager alerts = alert.AddComponent<AlertScreenManager>();
		alerts.alertDialogTitle = Text("AlertTitle", alert.transform, false);
		alerts.alertDialogText = Text("AlertText", alert.transform, true);
		alerts.alertDialogTextRight = Text("AlertTextRight", alert.transform, true);
		alerts.alertDialogImage = Part("AlertImage", alert.transform, false);
		alerts.buttons = new GameObject[4];		// the pair, the single button, cancel
		for (int i = 0; i < alerts.buttons.Length; i++) alerts.buttons[i] = NewButton("AlertButton" + i, alert.transform, hideAlert);
		alerts.button1Script = alerts.button2Script = hideAlert;
		alerts.showScript = Modes("ShowAlert", alert, true, true);
		alerts.hideScript = Modes("HideAlert", alert, false, true);

		GameObject busy = Part("BusyScreen", null, true);
		GameObject dialog = new GameObject("BusyDialog");
		dialog.transform.parent = busy.transform;
		Text("ProgressText", dialog.transform, false);
		BusyScreenManager busyScreen = busy.AddComponent<BusyScreenManager>();
		busyScreen.showScript = Modes("ShowBusy", busy, true, false);
		busyScreen.hideScript = Modes("HideBusy", busy, false, false);

		// Entries in PaymentType order (coupon, ULE card, SMS, e-wallet, in-app), each paying by its type.
		GameObject pay = Part("PaymentOptions", null, true);
		PaymentOptionsManager options = pay.AddComponent<PaymentOptionsManager>();
		for (int i = 0; i < options.entries.Length; i++)
		{
			Script payBy = StartScene.Node(Script.eScriptCmd.ESC_PAY, "Pay" + (PaymentType)i, null);
			payBy.varFloat = new float[] { i };
			options.entries[i] = NewButton("PaymentEntry" + i, pay.transform, payBy);
		}
		options.showScript = Show("ShowPaymentOptions", pay, true, 0.5f);
		options.hideScript = Show("HidePaymentOptions", pay, false, 0.5f);
		options.fadeInScript = Show("FadeInPaymentOptions", pay, true, 0.25f);
		options.fadeOutScript = Show("FadeOutPaymentOptions", pay, false, 0.25f);
		options.playerActivationScript = Log("PlayerActivationForm");
		new GameObject("PaymentCOMHelper").AddComponent<PaymentCOMHelper>();

		// Inactive while wired: TopupScreenManager.Awake reads its text entries, as a scene object's Awake would.
		GameObject topup = Part("TopupScreen", null, true);
		topup.SetActive(false);
		TopupScreenManager topups = topup.AddComponent<TopupScreenManager>();
		topups.textEntry1 = Text("CardNumber", topup.transform, true).gameObject;
		topups.textEntry2 = Text("CardPin", topup.transform, true).gameObject;
		topups.infoTextItem = Text("TopupInfo", topup.transform, false).gameObject;
		topups.showScript = Show("ShowTopup", topup, true, 0.5f);
		topups.hideScript = Show("HideTopup", topup, false, 0.5f);
		topups.fadeInScript = Show("FadeInTopup", topup, true, 0.25f);
		topups.fadeOutScript = Show("FadeOutTopup", topup, false, 0.25f);
		topup.SetActive(true);

		// The trigger popup's buttons hand the choice to TriggerManager; the basket and coupon screens are not in
		// this scene and the main menu holds only its carousel, so their scripts only log.
		TriggerManager triggers = Global.triggerManager;
		triggers.popupSelect = TriggerButton("PopupSelect", true);
		triggers.popupCancel = TriggerButton("PopupCancel", false);
		triggers.prePopup = Log("PrePopup");
		triggers.gotoRefreshedBasket = Log("GotoRefreshedBasket");
		triggers.gotoMainMenu = Log("GotoMainMenu");
		triggers.couponRequestSubmit = Log("CouponRequestSubmit");
		triggers.couponSuccess = Log("CouponSuccess");
		triggers.couponError = Log("CouponError");
		triggers.couponException = Log("CouponException");
		triggers.couponInvalid = Log("CouponInvalid");
		triggers.couponVerifyStart = Log("CouponVerifyStart");
		// A one-button popup of the texts LocalGlobal.SetGenericPopupText stores.
		Script generic = StartScene.Node(Script.eScriptCmd.ESC_SHOW_POPUP, "GenericErrorPopup", null);
		generic.varString = new string[] { AlertScreenManager.AlertType.SINGLE_BUTTON.ToString() };
		generic.varGStrings = new GlobalData.eGStrings[] { GlobalData.eGStrings.EGSTRING_UNSET, GlobalData.eGStrings.EGSTRING_GENERIC_POPUP_TITLE,
			GlobalData.eGStrings.EGSTRING_GENERIC_POPUP_BODY, GlobalData.eGStrings.EGSTRING_GENERIC_POPUP_BUTTON_1 };
		generic.varObj = new GameObject[] { hideAlert.gameObject };
		triggers.genericErrorPopup = generic;

		Global.messageManager.errorExitScript = StartScene.Node(Script.eScriptCmd.ESC_QUIT_APPLICATION, "ErrorExit", null);
	}

	/// <summary>The main menu: its carousel of LocalGlobal.NUM_CAROUSEL_SCREENS screens, turned by a sideways flick
	/// and made from a blank page held out of the scene (an image part and the title and body texts SetScreen fills).</summary>
	public static void MainMenu()
	{
		GameObject page = new GameObject("CarouselPage");
		page.SetActive(false);
		CarouselScreen screen = page.AddComponent<CarouselScreen>();
		screen.images = new GameObject[] { Part("PageImage", page.transform, false) };
		screen.textFields = new TextBox[] { Text("PageTitle", page.transform, false), Text("PageBody", page.transform, false) };
		GameObject menu = new GameObject("MainMenu");
		GameObject ring = Part("Carousel", menu.transform, false);
		CarouselManager carousel = ring.AddComponent<CarouselManager>();
		carousel.numberOfScreens = LocalGlobal.NUM_CAROUSEL_SCREENS;
		carousel.baseScreen = page;
		carousel.flickController = ring.AddComponent<Flick>();
		carousel.flickController.verticalFlick = false;
		menu.AddComponent<MainMenuManager>().mainMenuCarousel = carousel;
	}

	/// <summary>A blank part with a renderer; a screen's own ShowSystem uses local show so that it starts hidden.</summary>
	internal static GameObject Part(string name, Transform parent, bool screen)
	{
		GameObject go = new GameObject(name, typeof(MeshRenderer), typeof(ShowSystem));
		go.transform.parent = parent;
		go.GetComponent<ShowSystem>().useLocalShow = screen;
		return go;
	}

	internal static TextBox Text(string name, Transform parent, bool shows)
	{
		GameObject go = shows ? new GameObject(name, typeof(ShowSystem)) : new GameObject(name);
		go.transform.parent = parent;
		return go.AddComponent<TextBox>();
	}

	/// <summary>A button whose label is the child "ButtonText" that the managers look up.</summary>
	internal static GameObject NewButton(string name, Transform parent, Script released)
	{
		GameObject go = Part(name, parent, false);
		go.AddComponent<BoxCollider>();
		Button button = go.AddComponent<Button>();
		button.buttonText = Text("ButtonText", go.transform, false);
		button.releasedScript = released;
		return go;
	}

	/// <summary>Show or hide scripts indexed by AnimationMode: the whole screen fades, the background-and-content
	/// mode over 0.5 s, the content mode over 0.25 s; the alert screen's also set EGBOOL_ALERT_SCREEN_ACTIVE.</summary>
	static Script[] Modes(string name, GameObject screen, bool show, bool alert)
	{
		Script[] modes = new Script[2];
		for (int m = 0; m < modes.Length; m++)
		{
			modes[m] = Show(name + (AlertScreenManager.AnimationMode)m, screen, show, m == 0 ? 0.5f : 0.25f);
			if (!alert) continue;
			Script flag = StartScene.Node(Script.eScriptCmd.ESC_SET_GLOBAL_BOOL, name + "Active", modes[m].transform);
			flag.varGBools = new GlobalData.eGBools[] { GlobalData.eGBools.EGBOOL_ALERT_SCREEN_ACTIVE };
			flag.varBool = new bool[] { show };
		}
		return modes;
	}

	/// <summary>ESC_SHOW: fades the screen in or out over the time.</summary>
	static Script Show(string name, GameObject screen, bool show, float time)
	{
		Script s = StartScene.Node(Script.eScriptCmd.ESC_SHOW, name, null);
		s.varObj = new GameObject[] { screen };
		s.varBool = new bool[] { show };
		s.varFloat = new float[] { time };
		return s;
	}

	static Script TriggerButton(string name, bool proceed)
	{
		Script s = StartScene.Node(Script.eScriptCmd.ESC_NULL, name, null);
		s.lcmd = LocalScript.eLocalScriptCmd.ELSC_PROCESS_TRIGGER_BUTTON;
		s.varBool = new bool[] { proceed };
		return s;
	}

	/// <summary>A DEBUG_LOG node that logs its name when run: a boot outcome, or a screen this scene does not hold.</summary>
	public static Script Log(string name)
	{
		Script s = StartScene.Node(Script.eScriptCmd.ESC_DEBUG_LOG, name, null);
		s.varString = new string[] { name };
		return s;
	}
}
