// Campaigns from the start: ESC_BE_INIT_CAMPAIGN_COMMAND_SCRIPTS (CampaignCOM -> CoreController.InitCampaignsSynch) against
// the backend stand-in; the delta, the age and gender rules, the stored campaigns and asset cache, AR data sets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Backend;
using TaldeVex.Backend.Com;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;
using UnityEngine;
using Xunit;

[Collection("App")]
public class CampaignsTests
{
	/// <summary>
	/// Looked up on each use, so after a restart it returns the controller of the current boot.
	/// </summary>
	static CampaignsController Campaigns { get { return ControllerRepository.GetCampaignsControllerInstance(); } }

	static long[] Featured()
	{
		// Answers an empty array until the campaign command and its featured list exist, so
		// conditions polled from the start of a boot can call Contains safely.
		return Global.campaignCommand == null || Global.campaignCommand.GetFeaturedCampaigns() == null ? new long[0]
			: Global.campaignCommand.GetFeaturedCampaigns().Select(c => c.CampaignId).ToArray();
	}

	/// <summary>
	/// DataPath changes with each fresh boot, so these paths point into the current install's
	/// storage only.
	/// </summary>
	static string Stored(string key) { return Path.Combine(App.DataPath, "CTDataStorage", key); }

	static long Id(XElement campaign) { return (long)campaign.Element("campaignId"); }

	/// <summary>Waits for the first sync to end: triggers registered, AR data set stored, the game campaign's game asked for.</summary>
	static void Synced()
	{
		// All three conditions are needed: the featured campaign appears before the AR data set is
		// stored and before the game campaign's game is requested.
		App.Until(() => Featured().Contains(7001L) && File.Exists(Stored("StandInDataSet.dat")) && App.Requested("gameType=ONDEMAND"), "the campaign sync");
	}

	/// <summary>The date of birth screen's call: a male player of that age, activated.</summary>
	static void Activate(int age)
	{
		// One extra day makes the player's birthday yesterday: with age 15, the player turned 15
		// the day before.
		DateTime dob = DateTime.Now.AddYears(-age).AddDays(-1);
		Assert.True(COMRepository.GetPlayerComInstance().UpdatePersonalData(new PlayerCom.UpdatePersonalDataArgs(dob, Player.GenderChoice.MALE, true)));
		// Waits for the date of birth to reach the server in yyyy-MM-dd form, so the player data
		// has been sent before the test goes on.
		App.Until(() => App.Requested("dob=" + dob.ToString("yyyy-MM-dd")), "the personal details sent");
	}

	[Fact]
	public void SyncFromTheStartSendsTheDefaultPromoThenTheServersCampaignsToCampaignCOM()
	{
		// The carousel pages are sampled on every frame of the wait, and each new page array is
		// recorded once. List.Contains compares arrays by reference, so only newly assigned sets
		// are added.
		App.Boot();
		// The main menu carousel's pages as each campaign outcome sets them.
		var pages = new List<CarouselManager.CarouselPage[]>();
		App.Until(() =>
		{
			CarouselManager.CarouselPage[] set = LocalGlobal.mainMenuManager.pageEntries;
			if (set.Length > 0 && !pages.Contains(set)) pages.Add(set);
			return Featured().Contains(7001L);
		}, "the featured campaign");
		Synced();

		// At least two runs of the default script are required: one for the default promo and one
		// for the synced campaigns.
		Assert.True(App.Log().Count(l => l.Contains(">>>: CampaignDefault")) >= 2, "CampaignCOM ran its default script for the promo and for the sync");
		// One page each, promo title and body: the default promo 9001's, then the featured campaign 7001's.
		Assert.Equal(new[] { new[] { "Welcome", "Try the practice quiz while you wait for the next live game." },
			new[] { "Stand-in Promotion", "Hear the cue or point the camera at the poster." } }, pages.Select(p => p.Single().textFields).ToArray());
		Assert.True(LocalGlobal.mainMenuManager.IsCarouselInitialised());
		Campaign promo = CampaignsController.defaultPromoCampaigns.Single();
		Assert.Equal(9001, promo.CampaignId);
		Assert.NotNull(promo.HeaderImage.Data);
		Campaign featured = Global.campaignCommand.GetFeaturedCampaigns().Single();
		// The logo is downloaded after the campaign is featured, so its data is waited for.
		App.Until(() => featured.Logo.Data != null, "the featured campaign's logo");
		Assert.Equal(BackendServer.BaseUrl + "/document/images/campaign-7001-logo.png", featured.Logo.Name);
		Assert.All(new long[] { 7002, 7003, 7004 }, id => Assert.NotNull(Campaigns.GetCampaignById(id)));
		Assert.True(File.Exists(Stored("CampaignsController.Campaigns")));
		Assert.Contains("StandInDataSet.xml", ControllerRepository.GetARControllerInstance().VuforiaDataSets);

		AssetItem[] carousel = ControllerRepository.GetCoreControllerInstance().GetMainMenuCarousel(null).GetCarouselItemsArray();
		Assert.Equal(new[] { "Play the practice quiz", "Win prizes in live games" }, carousel.Select(i => i.Description));
		Assert.All(carousel, i => Assert.NotNull(i.Asset.Data));
	}

	[Fact]
	public void AfterARestartTheStoredCampaignsGetTheDeltaAndTheStoredAssetCacheKeepsItsSize()
	{
		// The config line overrides the cache size for a single boot only, since Boot writes the
		// shipped config back afterwards, so it is passed again for the restart.
		string cacheOfTwo = "AssetCacheController.Cache.Size=2";
		App.Boot(config: cacheOfTwo);
		Synced();
		BackendServer.EditCampaigns(list =>
		{
			list.RemoveAll(c => Id(c) == 7004);
			XElement changed = list.Single(c => Id(c) == 7001).Element("details");
			changed.Element("version").Value = "4";
			changed.Element("title").Value = "Changed";
			XElement added = new XElement(list.Single(c => Id(c) == 7003));
			added.Element("campaignId").Value = "7015";
			added.Descendants("contentId").Single().Value = "7219";
			list.Add(added);
		});
		App.Boot(restart: true, config: cacheOfTwo);
		// The cached video is looked for last, once every other asset of the delta is in.
		App.Until(() => Campaigns.GetCampaignById(7001).Title == "Changed"
			&& Campaigns.GetCampaignById(7001).Contents.Values.Single(c => c.Id == 7204).ContentData.Name.StartsWith(App.DataPath), "the delta");

		// The request carries 7004's stored version 1, which shows the versions were read back
		// from storage.
		Assert.True(App.Requested("campaignId=7004&version=1"), "the app sends the versions it read back");
		Assert.Null(Campaigns.GetCampaignById(7004));
		Assert.Equal(7219, Campaigns.GetCampaignById(7015).Contents.Values.Single().Id);
		// Cached assets are the storage files named by a GUID, and there may be at most two of
		// them.
		Assert.True(Directory.GetFiles(Stored("")).Count(f => Guid.TryParse(Path.GetFileName(f), out Guid _)) <= 2, "cached assets within the stored cache's size");
	}

	[Theory]
	[InlineData(30, true)]
	[InlineData(15, false)]
	public void ContentsLimitedByAgeOrGenderReachOnlyThePlayersTheyAreFor(int age, bool adult)
	{
		// beforeLoad runs before the app loads, so the first sync already includes the age-limited
		// and female-only contents.
		App.Boot(beforeLoad: () => BackendServer.EditCampaigns(list => list.Add(XElement.Parse(
			"<campaign><campaignId>7015</campaignId><details><version>1</version><title>Adults</title><haspromo>true</haspromo>"
			+ "<startDate>2000-01-01T00:00:00+00:00</startDate><endDate>2099-12-31T23:59:59+00:00</endDate></details>"
			+ "<triggers><trigger><triggerId>7116</triggerId><details><triggerType>ONDOWNLOAD</triggerType></details></trigger></triggers><contents>"
			+ "<content><contentId>7219</contentId><details><title>Adults only</title><ageLimit>18+</ageLimit></details></content>"
			+ "<content><contentId>7210</contentId><details><title>Women only</title><genderGroup>Female</genderGroup></details></content>"
			+ "</contents></campaign>"))));
		Synced();
		// The new campaign is held back until the player has given a date of birth.
		Assert.DoesNotContain(7015L, Featured());

		// The command is kept by reference so that the wait below ends once the filtering has
		// installed a new one.
		var before = Global.campaignCommand;
		Activate(age);
		App.Until(() => Global.campaignCommand != before, "the campaigns filtered by the player's age");
		// Age 30 passes the 18+ limit and age 15 does not.
		Assert.Equal(adult, Featured().Contains(7015L));
		if (adult)
		{
			App.Until(() => Global.basketCommand != null && Global.basketCommand.NewBasketItems != null
				&& Global.basketCommand.NewBasketItems.Any(i => i.ContentId == 7219), "the adult campaign's unlock");
			// Activate sets a male player, so the female-only content 7210 must not be unlocked.
			Assert.DoesNotContain(7210L, ControllerRepository.GetBasketControllerInstance().GetOrderedBasketItemsList().Select(i => i.ContentId));
		}
	}

	[Fact]
	public void ADateOfBirthGivenWhileTheFirstSyncIsInFlightLeavesItsTriggersRegistered()
	{
		// Delaying the campaigns answer keeps the first sync in flight while the date of birth is
		// sent.
		App.Boot(beforeLoad: () => BackendServer.CampaignsDelay = 1500);
		App.Until(() => App.Log().Any(l => l.Contains("SERVER_REQUEST|") && l.Contains("getCampaignsUpdate")), "the first sync's request");
		Activate(30);
		Synced();
		UnityHost.SendMessage("IntrasonicsListener", "onIntrasonicsDecoderEvent", "ID_EVENT:4711:" + DateTimeOffset.Now.ToUnixTimeMilliseconds());
		// Cue 4711 still unlocks its items, so the triggers registered by the sync survived the
		// date of birth given during it.
		App.Until(() => ControllerRepository.GetBasketControllerInstance().GetOrderedBasketItemsList().Any(i => i.ContentId == 7201), "the cue's items");
	}

	[Fact]
	public void ArDataSetFilesAreStoredWhateverTheCaseOfTheirExtension()
	{
		App.Boot(beforeLoad: () => BackendServer.EditCampaigns(list =>
		{
			foreach (XElement meta in list.Descendants().Where(e => e.Name == "meta1" || e.Name == "meta2"))
			{
				// Only the extensions in meta1 and meta2 are changed to upper case; the rest of
				// the names stay as they are.
				meta.Value = meta.Value.Replace(".xml", ".XML").Replace(".dat", ".DAT");
			}
		}));
		// The files are stored under their upper-case names, and the AR controller lists the XML
		// by that name.
		App.Until(() => File.Exists(Stored("StandInDataSet.XML")) && File.Exists(Stored("StandInDataSet.DAT")), "the AR data set files");
		Assert.Contains("StandInDataSet.XML", ControllerRepository.GetARControllerInstance().VuforiaDataSets);
	}

	[Fact]
	public void AGameCampaignsCueHeardAgainStillLeadsToItsCampaign()
	{
		// The campaign's game is not on the server: each join ends at once and leaves no game running.
		App.Boot(beforeLoad: () => BackendServer.EditCampaigns(list => list.Single(c => Id(c) == 7004).Element("details").Element("gameId").Value = "6999"));
		// The missing game has to be looked up by the sync, and the player has to be activated,
		// before the cue is sent.
		Synced();
		Activate(30);
		for (int heard = 1; heard <= 2; heard++)
		{
			UnityHost.SendMessage("IntrasonicsListener", "onIntrasonicsDecoderEvent", "ID_EVENT:4712:" + DateTimeOffset.Now.ToUnixTimeMilliseconds());
			// Each cue must add its own log line, so the second pass waits for a second failure
			// rather than reusing the first one.
			App.Until(() => App.Log().Count(l => l.Contains("Could not download game")) >= heard, "the game looked up on cue " + heard);
		}
		// After two failed joins, game 6999 still maps to its campaign 7004.
		Assert.Equal(7004, Campaigns.GetCampaignForGameId(6999).CampaignId);
	}
}
