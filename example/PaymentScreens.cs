// The first scene's payment objects, made in code (no scene file exists): PaymentCOMHelper (the worker that hands pay
// and top-up results back to PaymentCOM on the main thread), the payment options page (five entries: coupon, card,
// SMS, e-wallet, in-app) and the top-up page (card number and PIN entries), with the scripts their managers are
// wired to in the inspector. Nothing is drawn; the show scripts switch the pages' ShowSystems.
using UnityEngine;

public static class PaymentScreens
{
	/// <summary>Creates the helper and both pages; called from StartScene.Load.</summary>
	public static void Load()
	{
		new GameObject("PaymentCOMHelper").AddComponent<PaymentCOMHelper>();

		GameObject options = Page("PaymentOptions");
		PaymentOptionsManager pom = options.AddComponent<PaymentOptionsManager>();
		for (int i = 0; i < pom.entries.Length; i++) pom.entries[i] = Entry(options, "Entry" + i);
		pom.showScript = pom.fadeInScript = Show(options, true);
		pom.hideScript = pom.fadeOutScript = Show(options, false);
		pom.playerActivationScript = Node(Script.eScriptCmd.ESC_NULL, "PlayerActivation");

		// Inactive while its fields are filled in, so Awake finds the entries as a loaded scene has them.
		GameObject topup = Page("Topup");
		topup.SetActive(false);
		TopupScreenManager tsm = topup.AddComponent<TopupScreenManager>();
		tsm.textEntry1 = Entry(topup, "CardNumber");
		tsm.textEntry2 = Entry(topup, "CardPin");
		tsm.infoTextItem = new GameObject("Info");
		tsm.infoTextItem.transform.parent = topup.transform;
		tsm.infoTextItem.AddComponent<TextBox>();
		tsm.showScript = tsm.fadeInScript = Show(topup, true);
		tsm.hideScript = tsm.fadeOutScript = Show(topup, false);
		topup.SetActive(true);
	}

	static GameObject Page(string name)
	{
		GameObject page = new GameObject(name);
		page.AddComponent<ShowSystem>();
		return page;
	}

	/// <summary>An entry under the page, with its text in a child named ButtonText.</summary>
	static GameObject Entry(GameObject page, string name)
	{
		GameObject entry = new GameObject(name), text = new GameObject("ButtonText");
		entry.transform.parent = page.transform;
		entry.AddComponent<ShowSystem>();
		text.transform.parent = entry.transform;
		text.AddComponent<TextBox>();
		return entry;
	}

	/// <summary>An ESC_SHOW script that shows or hides the page.</summary>
	static Script Show(GameObject page, bool show)
	{
		Script s = Node(Script.eScriptCmd.ESC_SHOW, page.name + (show ? "Show" : "Hide"));
		s.varObj = new GameObject[] { page };
		s.varBool = new bool[] { show };
		return s;
	}

	static Script Node(Script.eScriptCmd cmd, string name)
	{
		Script s = null;
		Global.FillScript(ref s, cmd, LocalScript.eLocalScriptCmd.ELSC_NULL, name);
		s.varObj = new GameObject[0]; s.varBool = new bool[0]; s.varFloat = new float[0]; s.varString = new string[0];
		s.varGBools = new GlobalData.eGBools[0]; s.varGFloats = new GlobalData.eGFloats[0]; s.varGStrings = new GlobalData.eGStrings[0];
		return s;
	}
}
