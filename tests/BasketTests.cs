using System;
using System.Linq;
using Backend;
using TaldeVex.Backend.Com;
using TaldeVex.Backend.Domain.Entities;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Command;
using TaldeVex.Domain.Exception;
using TaldeVex.Domain.Model;
using TaldeVex.Domain.Request;
using UnityEngine;
using Xunit;
using ZXing;

[Collection("App")]
public class BasketTests
{
	/// <summary>Lets the boot's worker threads finish (the core's log quiet for half a second, at most 10 s), so none
	/// of them runs on into the next boot once App.Boot has put the statics back.</summary>
	static void Settle()
	{
		// The activity count starts at -1, so the first poll always counts as a change and starts
		// the quiet interval.
		int seen = -1;
		DateTime quietSince = DateTime.Now;
		UnityHost.RunUntil(() =>
		{
			int now = App.Log().Count(l => l.Contains("[Untagged]") && !l.Contains("TRIGGER")) + BackendServer.Requests().Length;
			if (now != seen) { seen = now; quietSince = DateTime.Now; }
			// The result of RunUntil is not asserted, so a boot that never goes quiet ends the
			// wait after 10 s without failing the test.
			return (DateTime.Now - quietSince).TotalMilliseconds > 500;
		}, 10);
	}

	/// <summary>
	/// Null until BasketCOM has set its command, which is why Item checks it before use.
	/// </summary>
	static BasketCommand Basket { get { return Global.basketCommand; } }
	static BasketController Controller { get { return ControllerRepository.GetBasketControllerInstance(); } }

	/// <summary>The basket's listed item of that content, as BasketCOM's command lists it.</summary>
	static BasketItemCacheId Item(long contentId)
	{
		// The item list is copied before the search, and null entries are skipped; the result is
		// null when the command or the item is missing.
		return Basket == null ? null : Basket.GetBasketItemsList().ToArray().FirstOrDefault(i => i != null && i.ContentId == contentId);
	}

	static bool Synced(long contentId)
	{
		BasketItemCacheId id = Item(contentId);
		// A ServerId above zero is read as the server having assigned the item; items made only on
		// the device fail this check.
		return id != null && id.ServerId > 0;
	}

	/// <summary>Boots, waits for the boot unlocks (7206, 7207), hears cue 4711 (7201-7205), syncs them if asked.</summary>
	static BasketItemCacheId BootAndHearTheCue(bool sync = true)
	{
		App.Boot();
		// Content 7206 and 7207 are unlocked at boot, so waiting for both means the boot's basket
		// work has reached the command before the cue is sent.
		App.Until(() => Item(7206) != null && Item(7207) != null, "the timed and welcome items");
		// The event string carries the cue id and the current time in Unix milliseconds, as the
		// listener object receives it from the decoder.
		UnityHost.SendMessage("IntrasonicsListener", "onIntrasonicsDecoderEvent", "ID_EVENT:4711:" + DateTimeOffset.Now.ToUnixTimeMilliseconds());
		App.Until(() => Item(7201) != null && Item(7205) != null, "the cue's items");
		// With sync false the item is left unsynced, which the redeem test checks as NOTSYNCHED.
		Assert.True(!sync || Controller.SynchBasket());
		return Item(7201);
	}

	static string Decode(Asset barcode)
	{
		Texture2D t = barcode.AsTexture2D();
		Color32[] pixels = t.GetPixels32();
		byte[] rows = new byte[pixels.Length];
		// GetPixels32 gives rows bottom first, so each pixel is written to the mirrored row,
		// keeping only its green channel as grey. For a 4 by 3 texture, pixel 0 (bottom left) goes
		// to index (3-1-0)*4+0 = 8, the start of the top-down last row.
		for (int i = 0; i < pixels.Length; i++) rows[(t.height - 1 - i / t.width) * t.width + i % t.width] = pixels[i].g;
		Result r = new BarcodeReaderGeneric().Decode(new RGBLuminanceSource(rows, t.width, t.height, RGBLuminanceSource.BitmapFormat.Gray8));
		// A null result means ZXing found no barcode, and Decode returns null rather than
		// throwing.
		return r == null ? null : r.Text;
	}

	[Fact]
	public void StoredItemsAreReadBackAfterARestartAndSentWhenTheNetworkComesBack()
	{
		App.Boot();
		App.Until(() => Item(7206) != null && Item(7207) != null, "the timed and welcome items");
		Settle();
		// Boot sets the network reachable before it runs beforeLoad, so setting NotReachable here
		// makes the restarted app load offline.
		App.Boot(restart: true, beforeLoad: () => Application.internetReachability = NetworkReachability.NotReachable);
		App.Until(() => App.Ran("BasketDefault") && Item(7206) != null && Item(7207) != null, "the stored items");
		Settle();
		// No request carries clientItems while offline, so the stored items are read from the
		// device without being sent.
		Assert.False(App.Requested("clientItems="));

		// Making the network reachable again is the only change, so the sync that follows is
		// started by the app itself.
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		App.Until(() => Synced(7206) && Synced(7207), "the stored items synced");
		Assert.Equal("Stand-in Timed Item", Basket.GetContent(Item(7206)).Title);
		Assert.Equal(BasketItemStatus.ACTIVE, Basket.GetStatus(Item(7207)));
		Assert.Equal(2099, Basket.GetExpiryDate(Item(7207)).Year);
		Assert.Equal(SynchStatus.SYNCHED, Controller.GetSyncStatus(Item(7207)));
	}

	[Fact]
	public void CouponHeardOnTheCueIsRedeemedWithItsKey()
	{
		BasketItemCacheId id = BootAndHearTheCue(false);
		// The item has not been synced yet, so the redeem request below has to work with an item
		// the server has not acknowledged.
		Assert.Equal(SynchStatus.NOTSYNCHED, Controller.GetSyncStatus(id));
		IBasketCOM com = COMRepository.GetBasketCOMInstance();
		DeliverAndRedeemCouponRequest request = com.RequestDeliverAndRedeemCoupon(id, "4321");
		App.Until(() => request.Status != DeliverAndRedeemCouponRequest.EStatus.WAITING_FOR_SERVER, "the redeem answer");

		Assert.Equal(DeliverAndRedeemCouponRequest.EStatus.SUCCESS, request.Status);
		Coupon coupon = Basket.GetBasketItemCoupon(id);
		Assert.Equal(RedeemStatus.REDEEMED, coupon.RedeemStatus);
		Assert.True(Basket.IsConsumed(id));
		Assert.Equal("SI7201COUPON", Decode(coupon.Barcode));

		// The same key is sent again for an item that is already redeemed, and the answer is
		// expected to be ALREADY_REDEEMED.
		request = com.RequestDeliverAndRedeemCoupon(id, "4321");
		App.Until(() => request.Status != DeliverAndRedeemCouponRequest.EStatus.WAITING_FOR_SERVER, "the second answer");
		Assert.Equal(DeliverAndRedeemCouponRequest.EStatus.ALREADY_REDEEMED, request.Status);
	}

	/// <summary>key null: RequestDeliverCoupon, as TriggerManager starts it; else RequestDeliverAndRedeemCoupon.</summary>
	[Theory]
	[InlineData(null, null, "SUCCESS", RedeemStatus.DELIVERED)]
	[InlineData("1234", null, "BAD_CODE", RedeemStatus.ABSENT)]
	[InlineData(null, "exhausted", "COUPONS_EXHAUSTED", RedeemStatus.ABSENT)]
	[InlineData("4321", "exhausted", "COUPONS_EXHAUSTED", RedeemStatus.ABSENT)]
	[InlineData(null, "fail", "CONNECTION_FAILURE", RedeemStatus.ABSENT)]
	[InlineData("4321", "fail", "CONNECTION_FAILURE", RedeemStatus.ABSENT)]
	public void CouponRequestAnswers(string key, string server, string status, RedeemStatus after)
	{
		BasketItemCacheId id = BootAndHearTheCue();
		// The flags are set after BootAndHearTheCue has synced, so only the coupon request sees
		// the exhausted or failing server.
		BackendServer.CouponsExhausted = server == "exhausted";
		BackendServer.FailCalls = server == "fail";
		Func<string> ask = Ask(id, key);
		App.Until(() => ask() != "WAITING_FOR_SERVER", "the coupon answer");

		Assert.Equal(status, ask());
		Assert.Equal(after, Basket.GetBasketItemCoupon(id).RedeemStatus);
		// Only a delivered coupon has a barcode and a second delivery to check.
		if (after != RedeemStatus.DELIVERED) return;
		Assert.Equal("SI7201COUPON", Decode(Basket.GetBasketItemCoupon(id).Barcode));
		// Requests containing redeemcoupon are counted before the second delivery, and the count
		// must not change, so ALREADY_DELIVERED is answered without asking the server again.
		int asked = BackendServer.Requests().Count(r => r.Contains("redeemcoupon"));
		ask = Ask(id, null);
		App.Until(() => ask() != "WAITING_FOR_SERVER", "the second answer");
		Assert.Equal("ALREADY_DELIVERED", ask());
		Assert.Equal(asked, BackendServer.Requests().Count(r => r.Contains("redeemcoupon")));
	}

	/// <summary>
	/// Returns a reader of the request's live status, because the request object is updated after
	/// it is returned; it reads WAITING_FOR_SERVER until the answer comes.
	/// </summary>
	static Func<string> Ask(BasketItemCacheId id, string key)
	{
		if (key == null)
		{
			DeliverCouponRequest d = COMRepository.GetBasketCOMInstance().RequestDeliverCoupon(id);
			return () => d.Status.ToString();
		}
		DeliverAndRedeemCouponRequest r = COMRepository.GetBasketCOMInstance().RequestDeliverAndRedeemCoupon(id, key);
		return () => r.Status.ToString();
	}

	[Fact]
	public void SyncSendsReadAndDeletedItemsAndDropsWhatTheServerNoLongerHolds()
	{
		BootAndHearTheCue();
		BasketItemCacheId read = Item(7206), deleted = Item(7207), untouched = Item(7202);
		Assert.True(Basket.SetRead(read));
		Assert.True(Basket.DeleteBasketItem(deleted));
		// The deleted item leaves the listed items at once, before any sync.
		Assert.Null(Item(7207));
		BackendServer.Reset();

		Assert.True(Controller.SynchBasket());
		string sent = BackendServer.Requests().Single(r => r.Contains("basket/sync"));
		// The sync lines start with the item's client id and content id, followed by the fields
		// the server compares.
		Assert.Matches(deleted.ClientId + ":7207:7104:\\d+:True:", sent);
		Assert.Matches(read.ClientId + ":7206:7103:\\d+:False:False:True", sent);
		// After the sync only the read item 7206 is listed: the deleted 7207 and the untouched cue
		// items such as 7202 are dropped.
		Assert.Equal(new long[] { 7206 }, Basket.GetBasketItemsList().Select(i => i.ContentId));
		Assert.True(Basket.IsRead(Item(7206)));
		Assert.Null(Controller.GetBasketItemById(deleted));
		Assert.Null(Controller.GetBasketItemById(untouched));

		Settle();
		// The restart reads the stored basket, which must hold the single read item.
		App.Boot(restart: true);
		App.Until(() => App.Ran("BasketDefault") && Item(7206) != null, "the stored basket");
		Assert.Single(Basket.GetBasketItemsList());
		Assert.True(Basket.IsRead(Item(7206)));
	}

	[Fact]
	public void RegistrationErrorsAndCompetitionEntry()
	{
		BootAndHearTheCue();
		BasketItemCacheId competition = Item(7205);
		// With the third argument null and the fourth true, the call fails while no account
		// exists.
		Assert.False(Basket.RegisterWithEmail("jo@example.com", "secret1", null, true));
		BackendServer.FailCalls = true;
		// A failing server surfaces as ServerErrorException and leaves the player unregistered.
		Assert.Throws<ServerErrorException>(() => Basket.RegisterWithEmail("jo@example.com", "secret1", true, false));
		BackendServer.FailCalls = false;
		Assert.False(Basket.IsRegistered());

		Assert.True(Basket.RegisterWithEmail("jo@example.com", "secret1", true, false));
		Assert.True(Basket.IsRegistered());
		Assert.Equal("jo@example.com", Basket.GetEmailAddress());
		// With a wrong password the call fails and with the right one it succeeds, once the
		// account exists.
		Assert.False(Basket.RegisterWithEmail("jo@example.com", "wrong12", null, true));
		Assert.True(Basket.RegisterWithEmail("jo@example.com", "secret1", null, true));

		Assert.True(Basket.EnterCompetition(competition, "jo@example.com"));
		Assert.True(Basket.IsConsumed(competition));
		// A second entry fails because the competition item was consumed by the first.
		Assert.False(Basket.EnterCompetition(competition, "jo@example.com"));
		Assert.Single(BackendServer.DrawEntries(), e => e.EndsWith(" 7001 7205 jo@example.com"));
	}

	[Theory]
	[InlineData(RepresentationFormat.QR_CODE, "SI7201COUPON", "SI7201COUPON")]
	[InlineData(RepresentationFormat.CODE_128, "SI7201COUPON", "SI7201COUPON")]
	[InlineData(RepresentationFormat.CODE_39, "SI7201", "SI7201")]
	[InlineData(RepresentationFormat.EAN_8, "7201720", "72017203")]
	[InlineData(RepresentationFormat.EAN_13, "590123412345", "5901234123457")]
	[InlineData(RepresentationFormat.UPC_A, "72017201720", "720172017209")]
	[InlineData(RepresentationFormat.CODABAR, "A7201B", "7201")]
	public void CouponBarcodeDecodesToItsCode(RepresentationFormat format, string code, string read)
	{
		Coupon coupon = new Coupon { CouponCode = code, RepresentationFormat = format };
		// The barcode is built from the code and format alone. The reader returns EAN-8 and EAN-13
		// and UPC-A codes with their check digit: for 7201720 the weights 3,1,3,1,3,1,3 give
		// 21+2+0+1+21+2+0 = 47, so the check digit is 3. Codabar comes back without its A and B
		// start and stop characters.
		Assert.Equal(read, Decode(coupon.Barcode));
	}
}
