/*
 * Checks that each kind of trigger unlocks campaign contents into the basket, from app start. Each
 * test boots, waits for the first campaign sync through Synced, then sends a sound cue, an AR
 * result or migration data placed in the environment, and reads the basket through Item. Migration
 * tests set UNLOCKED_ASSETS before the boot and remove it in a finally, after Migrated has let the
 * migration finish. Game-cue tests can first activate the install through BootActivated, which
 * needs a first boot to obtain the application id.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Backend;
using TaldeVex.Core.Controller;
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Model;
using UnityEngine;
using Xunit;

/// <summary>Triggers (sound cue, AR, timed and on-download, migration) unlocking campaign contents from the start.</summary>
[Collection("App")]
public class TriggersTests
{
	// The native stand-in reads UNLOCKED_ASSETS with getenv; Environment.SetEnvironmentVariable does not reach it.
	[DllImport("libc")] static extern int setenv(string name, string value, int overwrite);
	/// <summary>
	/// Called in a finally so that later boots in the collection do not migrate the same entries.
	/// </summary>
	[DllImport("libc")] static extern int unsetenv(string name);

	/// <summary>Runs frames until the first campaign sync has registered the triggers (Migrate runs right after).</summary>
	static void Synced() { App.Until(() => App.Logged("Migrating the data"), "the first campaign sync", 30); }

	/// <summary>Waits for Migrate to end (it clears the data, then stores the player once more), so no thread of this run outlives the test.</summary>
	static void Migrated()
	{
		// MigrationData becoming null marks the end of Migrate; the frames after it let the store
		// that follows finish before the test returns.
		App.Until(() => ControllerRepository.GetPlayerControllerInstance().MigrationData == null, "the end of the migration");
		UnityHost.Frames(10);
	}

	static BasketItem Item(long contentId)
	{
		BasketController basket = ControllerRepository.GetBasketControllerInstance();
		// Returns null until the item is unlocked, which the App.Until waits in this file rely on.
		BasketItemCacheId id = basket.GetOrderedBasketItemsList().ToArray().FirstOrDefault(i => i.ContentId == contentId);
		return id == null ? null : basket.GetBasketItemById(id);
	}

	static string Cue(string cueId, int millisAgo = 0)
	{
		// Builds the decoder event string, stamped millisAgo milliseconds before now; Cue("4712",
		// 3000) is old enough to be refused as too late.
		return "ID_EVENT:" + cueId + ":" + DateTimeUtils.GetEpochTime(DateTime.Now.AddMilliseconds(-millisAgo));
	}

	/// <summary>Waits for the first campaign and basket syncs.</summary>
	static void Settled()
	{
		Synced();
		// LastSynchTime keeps its default value until the first basket sync has completed.
		App.Until(() => ControllerRepository.GetBasketControllerInstance().LastSynchTime != default(DateTime), "the first basket sync");
	}

	static void BootActivated()
	{
		App.Boot();
		Settled();
		// The application id exists only after the first boot, so activation on the backend comes
		// between the two boots and the restart picks it up.
		BackendServer.Activate(ControllerRepository.GetPlayerControllerInstance().GetApplicationId());
		App.Boot(restart: true);
		App.Until(() => ControllerRepository.GetPlayerControllerInstance().IsActivatedOnClient(), "activation");
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void SoundCueUnlocksItsCampaignIntoTheBasket(bool testTrigger)
	{
		App.Boot();
		Synced();
		// TestTrigger skips the listener and must end in the same unlock as a decoded cue.
		if (testTrigger) ControllerRepository.GetSoundCueControllerInstance().TestTrigger(TriggerType.AUDIOCUE, "4711", 0);
		else Assert.True(UnityHost.SendMessage("IntrasonicsListener", "onIntrasonicsDecoderEvent", Cue("4711")));

		App.Until(() => Item(7201) != null && App.Logged("New trigger: Stand-in Coupon"), "the coupon unlocked and handed to the trigger manager");
		// The sound cue reaches coupon 7201 through trigger 7101, and the AR test below reaches
		// the same item through 7102.
		Assert.Equal(7101, Item(7201).Trigger.TriggerId);
		Assert.Equal(RedeemStatus.ABSENT, Item(7201).Coupon.RedeemStatus);
		Assert.All(new long[] { 7202, 7203, 7204, 7205 }, c => Assert.NotNull(Item(c)));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ArTargetOrCloudResultUnlocksItsCampaign(bool cloud)
	{
		App.Boot();
		Synced();
		// The AR entry point is opened and given one frame before any target event is sent.
		Assert.True(UnityHost.SendMessage("_OpenAR", "Run", null));
		UnityHost.Frame();
		if (cloud) Assert.Equal(1, ArStandIn.CloudResult("StandInTarget"));
		else Assert.True(ArStandIn.Show("StandInTarget"));

		App.Until(() => Item(7201) != null && App.Logged("New trigger: Stand-in Coupon"), "the coupon unlocked by the target");
		Assert.Equal(7102, Item(7201).Trigger.TriggerId);
	}

	[Fact]
	public void TimedAndOnDownloadCampaignsUnlockOnlyOnTheFirstSync()
	{
		App.Boot();
		Synced();
		App.Until(() => Item(7206) != null && Item(7207) != null && App.Logged("New trigger: Stand-in Welcome"), "timed and welcome items");
		Settled();

		// The restart keeps storage, so the second sync must not log the welcome or timed triggers
		// again.
		App.Boot(restart: true);
		Synced();
		UnityHost.Frames(5);
		Assert.False(App.Logged("New trigger: Stand-in Welcome") || App.Logged("New trigger: Stand-in Timed Item"));
	}

	[Fact]
	public void MigrationRestoresTheOlderInstallsCouponQuietly()
	{
		long expiry = DateTimeOffset.UtcNow.AddDays(10).ToUnixTimeSeconds();
		// Fields are separated by "|"; the expiry is in Unix seconds ten days ahead, and the test
		// expects coupon code MIG42 from the last field.
		setenv("UNLOCKED_ASSETS", "0008_t1|a|b|" + expiry + "|MIG42_recycled", 1);
		try
		{
			App.Boot();
			Synced();
			App.Until(() => new long[] { 7201, 7202, 7203, 7204, 7205 }.All(c => Item(c) != null), "the migrated campaign");
			Migrated();
		}
		finally { unsetenv("UNLOCKED_ASSETS"); }
		BasketItem coupon = Item(7201);
		Assert.Equal(RedeemStatus.DELIVERED, coupon.Coupon.RedeemStatus);
		Assert.Equal("MIG42", coupon.Coupon.CouponCode);
		Assert.True(coupon.Read);
		// The expiry is compared in local time with one minute of slack either way.
		Assert.InRange(coupon.ExpiryDate, DateTimeOffset.FromUnixTimeSeconds(expiry).LocalDateTime.AddMinutes(-1), DateTimeOffset.FromUnixTimeSeconds(expiry).LocalDateTime.AddMinutes(1));
		// No popup for migrated items, and a migrated install is no new player: no welcome or timed item.
		UnityHost.Frames(5);
		Assert.False(App.Logged("New trigger: Stand-in Coupon"));
		Assert.Null(Item(7207));
		Assert.Null(Item(7206));
	}

	/// <summary>0004_t1 stands for two questions right, 0005_t1 for three; prize 7208 is for question 3.</summary>
	[Theory]
	[InlineData("0004_t1", false)]
	[InlineData("0005_t1", true)]
	public void MigratedGameAnswersAwardOnlyTheQuestionsTheyCover(string entry, bool prize)
	{
		setenv("UNLOCKED_ASSETS", entry + "|a|b|NULL|NULL", 1);
		try
		{
			App.Boot();
			Synced();
			// The award for campaign 7004 is logged with either entry; only 0005_t1 must also
			// unlock prize 7208.
			App.Until(() => App.Logged("Basket Unlocked Item for Game Campaign Called for campaign with Id [7004]"), "the migrated game award");
			Migrated();
		}
		finally { unsetenv("UNLOCKED_ASSETS"); }
		// A bounded RunUntil rather than App.Until, because with 0004_t1 the item must stay absent
		// and the wait has to end without it.
		UnityHost.RunUntil(() => Item(7208) != null, 2);
		Assert.Equal(prize, Item(7208) != null);
	}

	[Theory]
	[InlineData(false, 0, "Player not activated")]
	[InlineData(true, 3000, "Too late to start the game")]
	[InlineData(true, 0, null)]
	public void GameCueJoinsItsGameOnlyWhenActivatedAndFresh(bool activated, int millisAgo, string refusal)
	{
		if (activated) BootActivated(); else App.Boot();
		Synced();
		UnityHost.SendMessage("IntrasonicsListener", "onIntrasonicsDecoderEvent", Cue("4712", millisAgo));

		// A join ends with the game's command reaching BackendCOM; a refusal is the unlock's last word.
		App.Until(() => App.Logged("Command [[GameCommand: gameInstanceId=[GameInstanceId: gameId=6001") || (refusal != null && App.Logged(refusal)), "the game campaign's answer to the cue");
		// The join request reaches the backend only in the case with no refusal: activated and
		// stamped now.
		Assert.Equal(refusal == null, App.Requested("ondemandgame/join/"));
	}

	[Theory]
	[InlineData("ID_EVENT:4799")]
	[InlineData("AR:4711")]
	public void CuesMatchByCueIdAndType(string cue)
	{
		App.Boot();
		Synced();
		string[] kind = cue.Split(':');
		// 4799 matches no cue id, and "AR:4711" uses a known cue id with the wrong trigger type,
		// so neither should match a campaign.
		if (kind[0] == "AR") { UnityHost.SendMessage("_OpenAR", "Run", null); UnityHost.Frame(); ArStandIn.CloudResult(kind[1]); }
		else UnityHost.SendMessage("IntrasonicsListener", "onIntrasonicsDecoderEvent", Cue(kind[1]));

		// Both cases reach the unlock without a campaign id, so coupon 7201 stays out of the
		// basket.
		App.Until(() => App.Logged("A trigger is recieved without a campaignId"), "the unmatched cue to reach the unlock");
		Assert.Null(Item(7201));
	}
}
