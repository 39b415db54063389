// Payment options, pay, top-up and SMS payment from the start: ESC_INIT_PAYMENT, ESC_PAY and ESC_TOPUP through
// PaymentCOM, PaymentCOMHelper and PaymentController against the backend stand-in. The app boots on the ClientStatus
// sync, the mode in which it learns the scheduled game that is paid for.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Backend;
using TaldeVex.Backend.Com;
using TaldeVex.Core.Controller;
using TaldeVex.Core.Native.Sms;
using TaldeVex.Domain.Model;
using UnityEngine;
using Xunit;

[Collection("App")]
public class PaymentTests : IDisposable
{
	readonly RuntimePlatform platform = Application.platform;

	public void Dispose() { Application.platform = platform; }

	/// <summary>A phone that can send SMS in the background; the SMS goes to the phone stand-in.</summary>
	class BackgroundSms : IOSSmsManager { public override bool CanSendSmsInBackground() { return true; } }

	/// <summary>Boots on the shipped config with ClientStatus sync and these "key=value" lines, and waits for the game.</summary>
	void Boot(RuntimePlatform platform = RuntimePlatform.IPhonePlayer, bool backgroundSms = false, params string[] config)
	{
		App.Boot(beforeLoad: () =>
		{
			Application.platform = platform;
			if (backgroundSms) typeof(SmsManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new BackgroundSms());
		}, config: config.Append("PlayerController.ClientSyncAPI=ClientStatus").ToArray());
		Global.triggerManager.ProcessTriggers(false);	// no trigger popup in the alert the payment answers go to
		App.Until(() => ControllerRepository.GetGameControllerInstance().GetNextGameInstance() != null, "the scheduled game");
	}

	static Script Node(Script.eScriptCmd cmd = Script.eScriptCmd.ESC_NULL, params float[] f)
	{
		Script s = null;
		Global.FillScript(ref s, cmd, LocalScript.eLocalScriptCmd.ELSC_NULL, cmd.ToString());
		s.varFloat = f;
		return s;
	}

	static int Count(string text) { return App.Log().Count(l => l.Contains(text)); }
	static int Requests(string path) { return BackendServer.Requests().Count(r => r.Contains(path)); }

	/// <summary>ESC_INIT_PAYMENT, then the options page shown.</summary>
	static void Options()
	{
		int shown = Count("[/_ShowPaymentOptions]");
		Node(Script.eScriptCmd.ESC_INIT_PAYMENT).Run();
		App.Until(() => Count("[/_ShowPaymentOptions]") > shown, "the payment options page");
	}

	/// <summary>The entries shown, in order coupon, card, SMS, e-wallet, in-app: T or F each.</summary>
	static string Shown()
	{
		return string.Concat(Global.paymentOptionsManager.entries.Select(e => e.GetComponent<ShowSystem>().useLocalShow ? "F" : "T"));
	}

	/// <summary>Runs the script command and returns the text of the alert it ends in, dismissing it.</summary>
	static string Alert(Script.eScriptCmd cmd, params float[] f)
	{
		Node(cmd, f).Run();
		App.Until(() => Global.alertScreenManager.IsShowing(), "the alert after " + cmd);
		string text = Global.alertScreenManager.alertDialogText.TbText;
		Global.alertScreenManager.HideAlertScreen(AlertScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT);
		return text;
	}

	static bool? Flag(GlobalData.eGBools flag) { return LocalGlobal.data.GetGlobalBool(flag); }

	[Fact]
	public void OptionsFromTheStartReachThePaymentPage()
	{
		Boot();
		Options();

		Assert.Equal("TTFTT", Shown());
		Assert.Equal("Pay by card ($1.00)", Global.paymentOptionsManager.entries[1].GetComponentInChildren<TextBox>().TbText);
		long game = ControllerRepository.GetGameControllerInstance().GetNextGameInstance().GameInstanceId.GameId;
		Assert.Contains(BackendServer.Requests(), r => r.Contains("gameclient/getPaymentOptions.html?") && r.Contains("gameId=" + game + "&gameType=SCHEDULED"));
		Assert.False(Global.alertScreenManager.IsShowing());
	}

	[Fact]
	public void PayRefusedReachesItsAlert()
	{
		Boot();
		Options();

		Assert.Equal("Not enough balance.", Alert(Script.eScriptCmd.ESC_PAY, (float)PaymentType.UleCard));
		Assert.Contains(BackendServer.Requests(), r => r.Contains("gameclient/pay.html?") && r.Contains("payType=ULECARD"));
		Assert.Equal(0, ControllerRepository.GetPlayerControllerInstance().PlayerBalance);
		Assert.False(Flag(GlobalData.eGBools.EGBOOL_GAME_PAID_FOR));
	}

	/// <summary>Entries: coupon, card, SMS, e-wallet, in-app.</summary>
	[Theory]
	[InlineData(RuntimePlatform.Android, false, "", "TTFTF")]
	[InlineData(RuntimePlatform.OSXPlayer, true, "", "TTTTT")]
	[InlineData(RuntimePlatform.IPhonePlayer, true, "PaymentController.PsmsEnabled=false|PaymentController.UleCardEnabled=false|PaymentController.EWalletEnabled=false", "TFFFT")]
	[InlineData(RuntimePlatform.IPhonePlayer, false, "PaymentController.CouponEnabled=false|PaymentController.InAppEnabled=false", "FTFTF")]
	public void OptionsFollowPlatformPhoneAndConfig(RuntimePlatform platform, bool backgroundSms, string config, string shown)
	{
		Boot(platform, backgroundSms, config.Split('|', StringSplitOptions.RemoveEmptyEntries));
		Options();

		Assert.Equal(shown, Shown());
	}

	[Fact]
	public void OptionsAreCachedForTheConfiguredTime()
	{
		Boot(config: "PaymentController.CacheTimeOutInMillis=4000");
		Stopwatch clock = Stopwatch.StartNew();
		Options();
		Options();
		Assert.Equal(1, Requests("gameclient/getPaymentOptions.html"));

		App.Until(() => clock.ElapsedMilliseconds > 4400, "the cache time");
		Options();
		Assert.Equal(2, Requests("gameclient/getPaymentOptions.html"));
	}

	/// <summary>code: what the billing stand-in refuses with; "500" a failing server; null its own answer.</summary>
	[Theory]
	[InlineData(PaymentType.EWallet, "MAX_ALLOWED_UNCONFIRMED_PAYMENT_REACHED", "Too many payments are awaiting confirmation.")]
	[InlineData(PaymentType.EWallet, "REACHED_MAX_PAYMENT_ALLOWED", "You have reached the payment limit.")]
	[InlineData(PaymentType.Coupon, "TOO_LATE_TO_PAY", "It is too late to pay for this game.")]
	[InlineData(PaymentType.UleCard, "500", "Could not reach the server. Check your connection.")]
	[InlineData(PaymentType.FreeGame, null, "Please contact support.")]
	[InlineData(PaymentType.Sms, null, "This payment method is not supported.")]
	[InlineData(PaymentType.InApp, null, "Please contact support.")]
	public void PayAnswersReachTheirAlert(PaymentType type, string code, string text)
	{
		Boot();
		Options();
		BackendServer.BillingRefusal = code;
		BackendServer.FailCalls = code == "500";

		Assert.Equal(text, Alert(Script.eScriptCmd.ESC_PAY, (float)type));
		Assert.False(Flag(GlobalData.eGBools.EGBOOL_GAME_PAID_FOR));
		Assert.Equal(0, Requests("gameclient/getPaymentInfo.html"));
	}

	[Fact]
	public void PaidPathSetByTheTest()
	{
		Boot();
		BackendServer.BillingAccepts = true;
		Options();
		PlayerController player = ControllerRepository.GetPlayerControllerInstance();

		Assert.Equal("Card payment successful.", Alert(Script.eScriptCmd.ESC_PAY, (float)PaymentType.UleCard));
		Assert.Equal(1, player.PlayerBalance);
		Assert.True(player.GetPlayerActivated());
		Assert.True(Flag(GlobalData.eGBools.EGBOOL_GAME_PAID_FOR));

		Assert.Equal("Please check the card number and PIN.", Alert(Script.eScriptCmd.ESC_TOPUP));
		Global.topupScreenManager.textEntry1.GetComponentInChildren<TextBox>().TbText = "60012345";
		Global.topupScreenManager.textEntry2.GetComponentInChildren<TextBox>().TbText = "4321";
		Assert.Equal("Card payment successful.", Alert(Script.eScriptCmd.ESC_TOPUP));
		Assert.Contains(BackendServer.Requests(), r => r.Contains("gameclient/topUp.html?") && r.Contains("topUpType=ULECARD&cardNumber=60012345&cardPin=4321"));
		Assert.Equal(2, player.PlayerBalance);

		// The next game command: a paid game, which is not free, so not registered for a free game.
		LocalGlobal.data.SetGlobalBool(GlobalData.eGBools.EGBOOL_GAME_PAID_FOR, false);
		LocalGlobal.data.SetGlobalBool(GlobalData.eGBools.EGBOOL_FREE_GAME_REGISTERED, true);
		COMRepository.GetGameInstanceCOMInstance().InitNextGame();
		App.Until(() => Flag(GlobalData.eGBools.EGBOOL_GAME_PAID_FOR) == true, "the next game command");
		Assert.False(Flag(GlobalData.eGBools.EGBOOL_FREE_GAME_REGISTERED));
	}

	[Fact]
	public void SmsPaymentTextsTheServersShortCode()
	{
		Boot(backgroundSms: true);
		Options();

		Assert.Equal("SMS payment successful.", Alert(Script.eScriptCmd.ESC_PAY, (float)PaymentType.Sms));
		Assert.Matches(@"sendSms 60006\|PLAY \d{6}\|", App.NativeCalls);
		Assert.Equal(1, Requests("gameclient/getPaymentInfo.html"));
		Assert.Equal(0, Requests("gameclient/pay.html"));
	}
}
