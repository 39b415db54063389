// Settings, options, messages, analytics, utilities, storage and the built-in self-tests, from the start.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using com.clickthrough.thanksapp.level1.analytics;
using TaldeVex.Backend.Com;
using TaldeVex.Core.Controller;
using TaldeVex.Core.Native.Utils;
using TaldeVex.Domain.Command;
using TaldeVex.Domain.Model;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test boots the app through App.Boot, then drives a COM object or controller and checks what
/// reaches the message list, the analytics record, the device call log or storage. The App
/// collection keeps these tests from running in parallel with the other boot tests.
/// </summary>
[Collection("App")]
public class ServicesTests
{
	/// <summary>Boots a fresh install with config lines set ("key=value") or removed ("key"), then puts the shipped config back.</summary>
	static void BootWith(params string[] lines)
	{
		App.Boot(config: lines);
		// Waits for the ActivationFail, CampaignDefault and BasketDefault scripts, so every test
		// starts only after activation, campaign and basket have each reached an outcome.
		App.Until(() => App.Ran("ActivationFail") && App.Ran("CampaignDefault") && App.Ran("BasketDefault"), "the boot scripts' outcomes");
	}

	/// <summary>The messages MessageCOM has handed to the scene's MessageManager.</summary>
	static MessageCommand[] Messages()
	{
		// Reads the private messages field by reflection, so renaming that field or changing its
		// List<MessageCommand> type breaks this helper; ToArray takes a copy, so later additions
		// do not disturb callers that enumerate it.
		FieldInfo f = typeof(MessageManager).GetField("messages", BindingFlags.NonPublic | BindingFlags.Instance);
		return ((List<MessageCommand>)f.GetValue(Global.messageManager)).ToArray();
	}

	/// <summary>
	/// Polls with a limit of 120 and returns the first message in the list whose text contains the
	/// given part, so with several matches the earliest wins.
	/// </summary>
	static MessageCommand WaitForMessage(string text)
	{
		App.Until(() => Messages().Any(m => m.Message.Contains(text)), "message " + text, 120);
		return Messages().First(m => m.Message.Contains(text));
	}

	/// <summary>
	/// Scans under a lock on the Sent list and matches by prefix, so an expected string only has to
	/// give the leading part of a recorded call.
	/// </summary>
	static bool Sent(string call) { lock (EasyAnalytics.Sent) return EasyAnalytics.Sent.Any(s => s.StartsWith(call)); }

	[Fact]
	public void SettingsComeFromConfigAndAreKeptAcrossARestartUntilStorageIsReset()
	{
		// VibrateOn=false turns vibration off while VibrateEnabled stays true, which is why the
		// assertion expects true, false, true, true, false in that order.
		BootWith("SettingsController.VibrateOn=false", "Settings.AppWakeupEnabled=false", "Options.HelpEnabled=false");
		SettingsCOM settings = COMRepository.GetSettingsCOMInstance();
		OptionsCOM options = COMRepository.GetOptionsCOMInstance();
		Assert.Equal(new[] { true, false, true, true, false }, new[] { settings.SoundOn, settings.VibrateOn, settings.SoundEnabled, settings.VibrateEnabled, settings.AppWakeupEnabled });
		Assert.Equal(new[] { true, false }, new[] { options.SettingsEnabled, options.HelpEnabled });
		Settings changed = settings.GetSettings();
		changed.SoundOn = false;
		settings.SetSettings(changed);

		// The restart keeps storage, so SoundOn false comes from the SetSettings call above and
		// VibrateOn false from what was stored under the first boot's config.
		App.Boot(restart: true);
		App.Until(() => App.Ran("BasketDefault"), "the basket outcome");
		settings = COMRepository.GetSettingsCOMInstance();
		Assert.Equal(new[] { false, false, true }, new[] { settings.SoundOn, settings.VibrateOn, settings.AppWakeupOn });

		// Clearing storage also resets the settings object read before it, so SoundOn and
		// VibrateOn read true again without another lookup.
		ControllerRepository.GetCoreControllerInstance().ResetStorage();
		MessageCommand reset = WaitForMessage("Storage has been cleared");
		Assert.True(reset.ForceExit);
		Assert.Equal(MessageType.INFO, reset.MessageType);
		Assert.True(settings.SoundOn && settings.VibrateOn);
	}

	[Fact]
	public void ConfigFractionsReadTheSameInARegionWithADecimalComma()
	{
		// Both the current and the default thread culture are switched, so config parsed on any
		// thread uses a comma as the decimal separator; the finally puts both back for the later
		// tests.
		CultureInfo culture = CultureInfo.CurrentCulture, threads = CultureInfo.DefaultThreadCurrentCulture;
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			// The client status asks for a time sync, which must beat the shipped share of 0.5 of its calls before
			// the next game starts.
			App.Boot(config: "PlayerController.ClientSyncAPI=ClientStatus");
			App.Until(() => App.Log().Any(l => l.Contains("Starting game")), "the next game after the time sync");
			// A fraction misread under the comma culture would make the time sync fail, which this
			// log check would catch.
			Assert.DoesNotContain(App.Log(), l => l.Contains("Server Time Sync Failed"));
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
			CultureInfo.DefaultThreadCurrentCulture = threads;
		}
	}

	[Fact]
	public void AMissingConfigKeyIsAForcedExitErrorReportedToAnalytics()
	{
		// A bare key with no "=" removes it from the config, so CreditsEnabled falls back to false
		// and a forced-exit ERROR message is raised.
		BootWith("Options.CreditsEnabled");
		Assert.False(COMRepository.GetOptionsCOMInstance().CreditsEnabled);
		MessageCommand error = WaitForMessage("No value for key [Options.CreditsEnabled]");
		Assert.True(error.ForceExit);
		Assert.Equal(MessageType.ERROR, error.MessageType);
		Assert.True(Sent("sendException No value for key [Options.CreditsEnabled]. Please re-download application.|True"));
	}

	[Fact]
	public void AppEventsReachTheAnalyticsPlugin()
	{
		BootWith();
		// The unlock event for 7207 is sent at boot without any cue; the cue sent next, stamped
		// with the current time, must add a trigger event and the unlock of 7204.
		App.Until(() => Sent("sendEventWith UNLOCK|UNLOCK|7207|1"), "the on-download unlock event");
		UnityHost.SendMessage("IntrasonicsListener", "onIntrasonicsDecoderEvent", "ID_EVENT:4711:" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
		App.Until(() => Sent("sendEventWith TRIGGER|INSTANTANEOUS|") && Sent("sendEventWith UNLOCK|UNLOCK|7204|1"), "the cue's trigger and unlock events");
		AnalyticsCOM analytics = COMRepository.GetAnalyticsCOMInstance();
		analytics.SendSettingsEvent("/Settings/Sound", false);
		// The video event is sent for basket item 7204, whose name is expected as custom dimension
		// 16.
		analytics.SendPlayVideoEvent("/Goodies/PlayVideo", ControllerRepository.GetBasketControllerInstance().GetOrderedBasketItemsList().First(i => i.ContentId == 7204), "video");
		Assert.True(Sent("setCustomDimension 16|Stand-in Video"));
		Assert.True(Sent("trackerWithTrackingId DEFAULT"));
		Assert.True(Sent("sendEventWith SERVER_RESPONSE|SUCCESS|player/clientSync"));
		Assert.True(Sent("setStartSession True"));
		Assert.True(Sent("sendEventWith BUTTON_PRESS|SETTING|/Settings/Sound|0"));
	}

	[Theory]
	[InlineData("AnalyticsController.Enabled=false")]
	[InlineData("CoreController.ChannelTrackingCode=")]
	public void DisabledAnalyticsSendsNothing(string config)
	{
		// Either switch must silence everything, including the session and server-response events
		// the test above sees at boot.
		BootWith(config);
		// Waiting for clientSync gives the app time to send its startup events before the empty
		// check.
		App.Until(() => App.Requested("player/clientSync"), "client sync");
		COMRepository.GetAnalyticsCOMInstance().SendSettingsEvent("/Settings/Sound", false);
		lock (EasyAnalytics.Sent) Assert.Empty(EasyAnalytics.Sent);
	}

	[Fact]
	public void UtilitiesReachTheDevice()
	{
		BootWith();
		UtilityCOM utility = COMRepository.GetUtilityCOMInstance();
		utility.PlayMovie("http://127.0.0.1/video.mp4", 0, true, ScalingMode.Fill, true, false, true);
		utility.ShowWebView("http://127.0.0.1/page", false);
		utility.ShowEmailComposer("a@example.com", "Subject", "Body", true);
		utility.ScheduleNotification(3600, "Title", "Game soon", "Play");
		// Equal compares the sequence, so the device calls must be recorded in exactly the order
		// the four utility calls were made.
		Assert.Equal(new[] { "playMovie http://127.0.0.1/video.mp4|True|False|True", "showWebPage http://127.0.0.1/page|False",
			"showMailComposer a@example.com|Subject|Body|True", "scheduleLocalNotification 3600|Game soon|Play" }, EtceteraStandIn.Calls);
		Assert.Equal("-1 in 3600s:  / Game soon / Play", EtceteraStandIn.Notifications.Single().ToString());
		Assert.True(utility.IsInternetConnected());
	}

	[Theory]
	[InlineData("stored", NetworkReachability.ReachableViaLocalAreaNetwork, ResourceAvailability.AVIALABLE)]
	[InlineData("missing", NetworkReachability.ReachableViaLocalAreaNetwork, ResourceAvailability.RESOURCE_NOT_FOUND)]
	[InlineData("http://127.0.0.1/video.mp4", NetworkReachability.ReachableViaCarrierDataNetwork, ResourceAvailability.AVIALABLE)]
	[InlineData("http://127.0.0.1/video.mp4", NetworkReachability.NotReachable, ResourceAvailability.NO_INTERNET_ACCESS)]
	[InlineData("ftp://127.0.0.1/video.mp4", NetworkReachability.ReachableViaLocalAreaNetwork, ResourceAvailability.UNSUPPORTED_RESOURCE_TYPE)]
	public void ResourceAvailabilityFollowsStorageAndNetwork(string resource, NetworkReachability network, ResourceAvailability expected)
	{
		BootWith();
		StorageController storage = ControllerRepository.GetStorageControllerInstance();
		storage.WriteRawData("stored", "x");
		// A name without ":" has no URL scheme, so it is turned into a storage path; "missing" was
		// never written and so reports RESOURCE_NOT_FOUND.
		if (!resource.Contains(":")) resource = storage.GetStoragePath(resource);
		// Reachability is set globally, so the finally puts back local-network reachability
		// whatever the assertion does.
		Application.internetReachability = network;
		try { Assert.Equal(expected, COMRepository.GetUtilityCOMInstance().GetResourceAvailability(resource)); }
		finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
	}

	[Fact]
	public void SelfTestsRunToTheirResultMessage()
	{
		BootWith();
		ControllerRepository.GetCoreControllerInstance().InitTesting();
		// The self-test result is the first message beginning with "--- ".
		MessageCommand result = WaitForMessage("--- ");
		// If the storage test's pass was not logged, the result text becomes the assertion's
		// failure message.
		Assert.True(App.Logged("TEST [TaldeVex.Core.Test.StorageControllerTest] PASSED"), result.Message);
		Assert.Equal("--- ALL TESTS PASSED", result.Message);
		Assert.False(result.ForceExit);
	}
}
