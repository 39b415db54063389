// Player bootstrap, client sync/status, time sync, the update flag and activation, from the start's
// ESC_BE_INIT_ACTIVATION (ActivationCOM) against the backend stand-in.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Backend;
using TaldeVex.Backend.Com;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;
using UnityEngine;
using Xunit;

[Collection("App")]
public class ActivationTests
{
	/// <summary>
	/// Config lines given to App.Boot by the SMS tests; with them the tests expect
	/// gameclient/getClientStatus.html and sync.html to be requested, and player/clientSync not.
	/// </summary>
	static readonly string[] Sms = { "PlayerController.ActivationType=Sms", "PlayerController.ClientSyncAPI=ClientStatus" };

	/// <summary>Runs frames until no worker thread of the app has logged for a second (15 seconds at most).</summary>
	static void Settle()
	{
		// main is the test thread's id, so only lines from other threads count; seen starts at -1,
		// unlike lines at 0, so the first check always resets since.
		int main = Environment.CurrentManagedThreadId, lines = 0, seen = -1;
		DateTime since = DateTime.Now;
		Action<LogType, string> count = (type, line) => { if (Environment.CurrentManagedThreadId != main) Interlocked.Increment(ref lines); };
		Debug.Logged += count;
		// The result of RunUntil is ignored: after 15 seconds Settle returns even if worker
		// threads are still logging.
		UnityHost.RunUntil(() =>
		{
			if (lines != seen) { seen = lines; since = DateTime.Now; }
			return DateTime.Now - since > TimeSpan.FromSeconds(1);
		}, 15);
		// The handler is removed so later tests do not keep counting into these locals.
		Debug.Logged -= count;
	}

	/// <summary>
	/// A substring match, so any recorded request whose text contains the path counts, query string
	/// included.
	/// </summary>
	static int Count(string path) { return BackendServer.Requests().Count(r => r.Contains(path)); }

	[Fact]
	public void AgeBasedActivationIsStoredAndTheApplicationIdFetchedOnce()
	{
		App.Boot();
		App.Until(() => App.Ran("ActivationFail") && App.Requested("player/clientSync?"), "not activated, client sync");
		// Without the Sms config the client sync goes through player/clientSync, so
		// getClientStatus must not be asked for.
		Assert.False(App.Requested("getClientStatus"));

		// Twenty years old today; the request is then checked for the date in yyyy-MM-dd form and
		// the gender name.
		DateTime dob = DateTime.Today.AddYears(-20);
		Assert.True(COMRepository.GetPlayerComInstance().UpdatePersonalData(new PlayerCom.UpdatePersonalDataArgs(dob, Player.GenderChoice.FEMALE, true)));
		App.Until(() => App.Requested("dob=" + dob.ToString("yyyy-MM-dd") + "&gender=Female"), "the personal details sent");

		App.Boot(restart: true);
		// Two clientSync requests means one per boot; getApplicationId must have been fetched only
		// on the first boot.
		App.Until(() => App.Ran("ActivationSuccess") && Count("player/clientSync?") == 2, "activated on restart, client sync");
		Assert.Equal(1, Count("gameclient/getApplicationId.html"));
	}

	[Fact]
	public void SmsActivationSendsTheServersShortCodeAndTakesTheServersFlag()
	{
		App.Boot(config: Sms);
		App.Until(() => App.Ran("ActivationFail"), "not activated");
		PlayerController player = ControllerRepository.GetPlayerControllerInstance();
		App.Until(() => player.GetServerOffset() != null, "time sync from the server's headers");
		Assert.True(App.Requested("gameclient/getClientStatus.html") && App.Requested("gameclient/sync.html"));
		Assert.False(App.Requested("player/clientSync"));

		COMRepository.GetActivationCOMInstance().Activate();
		string body = player.GetActivationSmsInfo().SmsMessageBody;
		Assert.StartsWith("JOIN ", body);
		// The native call joins the short code 60007, the SMS body and an empty last field with
		// bars.
		App.Until(() => App.NativeCalls.Contains("sendSms 60007|" + body + "|"), "the activation SMS");

		// The server marks this application id as activated, so the next boot finds it activated.
		BackendServer.Activate(player.GetApplicationId());
		App.Boot(restart: true, config: Sms);
		App.Until(() => App.Ran("ActivationSuccess"), "activated by the server");
	}

	/// <summary>
	/// With no game on, the start's activation answers no game. Each other answer is given to the activation run again
	/// (ESC_BE_INIT_ACTIVATION) on a new bootstrap (ResetPlayer) once the start has settled: BootStrap throws only to
	/// the first thread that asks for the player, so the activation must be the only one asking.
	/// </summary>
	[Theory]
	[InlineData(null, "ActivationNoGame")]
	[InlineData("Blackout", "ActivationGeneralError")]
	[InlineData("UPDATE", "ActivationUpdate")]
	[InlineData("FailCalls", "ActivationServerError")]
	public void SmsActivationRunsTheScriptOfTheServersAnswer(string answer, string outcome)
	{
		App.Boot(beforeLoad: () => BackendServer.NoGame = true, config: Sms);
		App.Until(() => App.Ran("ActivationNoGame"), "no game");
		// The null case only checks the no-game answer.
		if (answer == null) return;

		Settle();
		BackendServer.NoGame = false;
		// Each answer sets at most one of Blackout and FailCalls, and ClientUpdate takes the
		// answer string in every case.
		BackendServer.Blackout = answer == "Blackout";
		BackendServer.FailCalls = answer == "FailCalls";
		BackendServer.ClientUpdate = answer;
		ControllerRepository.GetCoreControllerInstance().ResetPlayer();
		// Runs the start's activation Script directly, the one whose cmd is
		// ESC_BE_INIT_ACTIVATION, rather than booting again.
		StartScene.Boot.GetComponentsInChildren<Script>().First(s => s.cmd == Script.eScriptCmd.ESC_BE_INIT_ACTIVATION).Run();
		App.Until(() => App.Ran(outcome), outcome);
	}

	[Theory]
	[InlineData("UPDATE", ClientUpdateState.UPDATE)]
	[InlineData("FORCE_UPDATE", ClientUpdateState.FORCE_UPDATE)]
	public void UpdateAnswerRaisesTheUpdateFlagAndUpdateOpensItsUrl(string answer, ClientUpdateState state)
	{
		App.Boot(beforeLoad: () => BackendServer.ClientUpdate = answer);
		ActivationCOM activation = COMRepository.GetActivationCOMInstance();
		App.Until(() => activation.GetUpdateMessage() != null, "the update flag");
		UpdateMessage message = activation.GetUpdateMessage();
		Assert.Equal(state, message.ClientUpdateState);

		activation.Update(message.ClientUpdateUrl);
		// OpenedUrls is filled by the Application.OpenURL stub, so this shows the update URL was
		// opened.
		Assert.Contains(BackendServer.BaseUrl + "/document/pages/update.html", Application.OpenedUrls);
		// Calling Update clears the update message.
		Assert.Null(activation.GetUpdateMessage());
	}

	[Fact]
	public void UnderAgeDateIsRefusedByTheConfiguredMinimumAge()
	{
		App.Boot(config: "PlayerController.MinAgeLimit=16");
		App.Until(() => App.Ran("ActivationFail"), "not activated");
		PlayerCom player = COMRepository.GetPlayerComInstance();
		// With a minimum age of 16, under is 14 years old and old is 16 years and 7 days old, just
		// past the limit.
		DateTime under = DateTime.Today.AddYears(-14), old = DateTime.Today.AddYears(-16).AddDays(-7);

		Assert.False(player.ValidateDateOfBirth(under));
		Assert.True(player.ValidateDateOfBirth(old));
		Assert.False(player.ValidateGender(Player.GenderChoice.UNSET));
		// Personal data is refused here: the date is under age and the gender is null.
		Assert.False(player.UpdatePersonalData(new PlayerCom.UpdatePersonalDataArgs(under, null, true)));
		Assert.False(COMRepository.GetActivationCOMInstance().IsActivated());
	}
}
