// Stand-in for the app's backend server, written for this project: the player, payment, campaign
// and basket calls, answered from the data set and from what each application id has sent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Backend
{
	public static partial class BackendServer
	{
		static string UpdateState()
		{
			string u = (ClientUpdate ?? string.Empty).ToUpperInvariant();
			return u == "UPDATE" || u == "FORCE_UPDATE" ? u : "OK";
		}

		static XAttribute UpdateText(string name)
		{
			return data.Service.Element("clientUpdate").Attribute(name);
		}

		/// <summary>Whole years since the date of birth sent in personal details, or -1 (none known).</summary>
		static int Age(AppState app)
		{
			DateTime dob, today = DateTime.Today;
			if (!DateTime.TryParseExact(app.Dob, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dob)) return -1;
			int age = today.Year - dob.Year;
			return dob.AddYears(age) > today ? age - 1 : age;
		}

		/// <summary>player/clientSync: activation, age, gender, the server's offset from clientTime (ms), update state.</summary>
		static XElement ClientSync(Call c, AppState app)
		{
			long clientTime = ParseLong(c.Get("clientTime"), -1);
			string update = UpdateState();
			return Response("SUCCESS", new XElement("details",
				E("activated", app.Activated), E("age", Age(app)), app.Gender == null ? null : E("gender", app.Gender),
				E("serverTimeOffset", clientTime < 0 ? 0 : DateTimeOffset.Now.ToUnixTimeMilliseconds() - clientTime),
				E("update", update),
				update == "OK" ? null : E("updateUrl", (string)UpdateText("url")),
				update == "OK" ? null : E("updateMessage", (string)UpdateText("message"))));
		}

		/// <summary>gameclient/getClientStatus.html: balance, activation, the activation SMS, the next scheduled game.</summary>
		static XElement ClientStatus(Call c, AppState app)
		{
			GameInstance g = NoGame ? null : CurrentScheduled();
			bool update = UpdateState() != "OK";
			return Response("SUCCESS",
				E("balance", app.Balance), E("registeredForFreeGame", app.RegisteredForFreeGame), E("activated", app.Activated),
				ServiceItems("activationSms", app),
				E("nextGameAvailable", g != null),
				E("gameConfigId", g == null ? 0 : (long)g.Game.Config.Attribute("gameConfigId")),
				E("currentGameId", g == null ? 0 : g.GameId),
				g == null ? null : E("joinGameEnd", Iso(g.JoinEnd)),
				E("timeSyncRequired", true), E("syncHttpTimeoutInMillis", 5000), E("maxNetworkLatencyInMillis", 2000),
				E("gameClientUpdated", update),
				update ? E("gameClientUrl", (string)UpdateText("url")) : null,
				update ? E("gameClientUpdateMessage", (string)UpdateText("message")) : null,
				E("applicationUrl", data.Service.Element("applicationUrl").Value),
				E("checkSuccessPercent", 100), E("postAnswerPercent", 100), E("randomValue", "0.5"), E("inSample", true),
				E("age", Age(app)));
		}

		static XElement PaymentOptions(Call c, AppState app)
		{
			return PaymentGame(c) == null ? Response("GAME_ID_NOT_FOUND") : Response("SUCCESS", ServiceItems("paymentOptions", app));
		}

		static XElement PaymentInfo(Call c, AppState app)
		{
			return Response("SUCCESS", ServiceItems("paymentInfo", app));
		}

		/// <summary>gameclient/pay.html: FREEGAME for a free game always; the other pay types only while BillingAccepts.</summary>
		static XElement Pay(Call c, AppState app)
		{
			GameInstance g = PaymentGame(c);
			if (g == null) return Response("GAME_ID_NOT_FOUND");
			switch (c.Get("payType"))
			{
				case "FREEGAME":
					if (!((bool?)g.Game.Config.Attribute("freeGame") ?? false)) return Response("FREE_PAYMENT_FOR_PAID_GAME");
					app.RegisteredForFreeGame = true;
					return Paid(c, app);
				case "COUPON":
				case "ULECARD":
				case "E-WALLET":
				case "SMS":
				case "INAPP":
					return BillingAccepts ? Paid(c, app) : Refusal();
				default:
					return Response("PAYMENT_TYPE_NOT_SUPPORTED");
			}
		}

		static XElement TopUp(Call c, AppState app)
		{
			if (PaymentGame(c) == null) return Response("GAME_ID_NOT_FOUND");
			if (string.IsNullOrEmpty(c.Get("topUpType"))) return Response("TOP_UP_TYPE_MISSING");
			return BillingAccepts ? Paid(c, app) : Refusal();
		}

		static XElement Refusal()
		{
			string code = BillingRefusal;
			return Response(string.IsNullOrEmpty(code) || code == "SUCCESS" ? "LACK_OF_CARD_BALANCE" : code);
		}

		static XElement Paid(Call c, AppState app)
		{
			app.Balance += (int)ParseLong(c.Get("numGames"), 1);
			app.Activated = true;
			return Response("SUCCESS", E("balance", app.Balance), E("registeredForFreeGame", app.RegisteredForFreeGame));
		}

		/// <summary>player/updatePersonalDetails?dob=yyyy-MM-dd&amp;gender=Male|Female: kept; a date of birth activates the app.
		/// 0001-01-01 (the app's date before one is entered, sent on every start) counts as none.</summary>
		static XElement PersonalDetails(Call c, AppState app)
		{
			string dob = c.Get("dob") == "0001-01-01" ? null : c.Get("dob"), gender = c.Get("gender");
			DateTime d;
			if (dob != null && !DateTime.TryParseExact(dob, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
				|| gender != null && gender != "Male" && gender != "Female")
			{
				return Refused("INVALID_REQUEST_PARAMETERS", "dob is yyyy-MM-dd, gender Male or Female");
			}
			app.Dob = dob ?? app.Dob;
			app.Gender = gender ?? app.Gender;
			app.Activated |= dob != null;
			return Response("SUCCESS");
		}

		/// <summary>
		/// player/activate?netId=e-mail&amp;netUID=password&amp;regType=EMAIL&amp;isLogin=True|False: registering keeps
		/// the account (again with the same password signs in); signing in with an unknown address or a
		/// wrong password is refused with INVALID_REQUEST_PARAMETERS.
		/// </summary>
		static XElement Register(Call c, AppState app)
		{
			string email = c.Get("netId"), password = c.Get("netUID"), known;
			if (c.Get("regType") != "EMAIL" || string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password))
			{
				return Refused("INVALID_REQUEST_PARAMETERS", "regType EMAIL, netId and netUID are needed");
			}
			string key = email.ToLowerInvariant();
			if (accounts.TryGetValue(key, out known))
			{
				if (known != password) return Refused("INVALID_REQUEST_PARAMETERS", "wrong password for this e-mail address");
			}
			else if (string.Equals(c.Get("isLogin"), "true", StringComparison.OrdinalIgnoreCase))
			{
				return Refused("INVALID_REQUEST_PARAMETERS", "unknown e-mail address");
			}
			accounts[key] = password;
			app.Email = email;
			app.Activated = true;
			return Response("SUCCESS");
		}

		/// <summary>campaign/getCampaignsUpdate/{appId}?campaignId=&amp;version=&amp;...: new or changed campaigns, DELETE for unknown ids.</summary>
		static XElement CampaignsUpdate(Call c, AppState app)
		{
			List<string> ids = c.All("campaignId").ToList(), versions = c.All("version").ToList();
			var have = new Dictionary<long, string>();
			for (int i = 0; i < ids.Count; i++) have[ParseLong(ids[i], 0)] = i < versions.Count ? versions[i] : null;
			var infos = new List<XElement>();
			foreach (CampaignData campaign in data.Campaigns)
			{
				string version;
				if (have.TryGetValue(campaign.Id, out version) && version == campaign.Version) continue;
				infos.Add(new XElement("campaignInfo", new XElement("config", E("campaignId", campaign.Id), E("state", "ACTIVE")), new XElement(campaign.Wire)));
			}
			foreach (long id in have.Keys.Where(id => data.Campaign(id) == null))
			{
				infos.Add(new XElement("campaignInfo", new XElement("config", E("campaignId", id), E("state", "DELETE"))));
			}
			return Response("SUCCESS", new XElement("campaignsUpdate", infos));
		}

		/// <summary>
		/// basket/sync?applicationId=&amp;clientItems=serverId:clientId:contentId:triggerId:entryMillis:deleted:blocked:read...
		/// An item is matched by server id, then client id, then (single-copy content) content id, else gets a
		/// new server id. The answer is the application id's whole basket, deleted items left out.
		/// </summary>
		static XElement BasketSync(Call c, AppState app)
		{
			foreach (string item in c.All("clientItems"))
			{
				string[] f = item.Split(':');
				ContentData content = f.Length < 8 ? null : data.Content(ParseLong(f[2], -1));
				if (content == null) continue;
				long serverId = ParseLong(f[0], -1), trigger = ParseLong(f[3], -1);
				string clientId = f[1];
				BasketEntry e = app.Basket.FirstOrDefault(b => serverId > 0 && b.ServerId == serverId)
					?? app.Basket.FirstOrDefault(b => clientId.Length > 0 && b.ClientId == clientId)
					?? (content.AllowMultiple ? null : app.Basket.FirstOrDefault(b => !b.Deleted && b.ContentId == content.Id));
				if (e == null) app.Basket.Add(e = new BasketEntry { ServerId = nextServerId++, ContentId = content.Id });
				if (clientId.Length > 0) e.ClientId = clientId;
				if (trigger >= 0) e.TriggerId = trigger;
				e.EntryMillis = e.EntryMillis ?? (f[4].Length > 0 ? f[4] : DateTimeOffset.Now.ToUnixTimeMilliseconds().ToString());
				e.Deleted |= IsTrue(f[5]);
				e.Blocked = IsTrue(f[6]);
				e.Read |= IsTrue(f[7]);
			}
			return Response("SUCCESS", app.Basket.Where(b => !b.Deleted).Select(b => BasketItem("basketItems", app, b)));
		}

		static bool IsTrue(string s)
		{
			return string.Equals(s, "true", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>One basket item in the wire form; serialNo echoes the client's id for it.</summary>
		static XElement BasketItem(string name, AppState app, BasketEntry e)
		{
			ContentData content = data.Content(e.ContentId);
			DateTimeOffset entry = DateTimeOffset.FromUnixTimeMilliseconds(ParseLong(e.EntryMillis, 0)).ToLocalTime();
			return new XElement(name,
				new XElement("basketId", E("serialId", e.ServerId), E("basketId", app.Id), E("contentId", e.ContentId)),
				new XElement(content.Wire),
				new XElement("details",
					E("status", "ACTIVE"), E("triggerTime", Iso(entry)), E("triggerId", e.TriggerId),
					E("expiryDate", content.EndDate), E("vStatus", e.Read), E("delStatus", false),
					E("coupon", content.IsCoupon), e.CouponCode == null ? null : E("couponCode", e.CouponCode),
					E("lock", e.Blocked), E("consumed", e.CouponStatus == "REDEEMED"),
					e.ClientId == null ? null : E("serialNo", e.ClientId),
					content.IsCoupon ? E("couponStatus", e.CouponStatus) : null));
		}

		/// <summary>
		/// basket/redeemcoupon/{appId}/{campaignId}/{contentId}/{serverId}[/{key}]: without a key the coupon is
		/// delivered (its code given, once); with the right key it is redeemed. Refusals: CAMPAIGN_NOT_FOUND,
		/// CONTENT_NOT_FOUND, BASKET_ITEM_NOT_FOUND (also for a non-coupon), INVALID_PASSCODE, COUPON_REDEEMED,
		/// COUPONS_EXHAUSTED (CouponsExhausted set, the code not yet given).
		/// </summary>
		static XElement Redeem(Call c, AppState app)
		{
			string[] s = c.Segments;
			CampaignData campaign = data.Campaign(ParseLong(s[3], -1));
			if (campaign == null) return Response("CAMPAIGN_NOT_FOUND");
			long contentId = ParseLong(s[4], -1), serverId = ParseLong(s[5], -1);
			ContentData content = campaign.Contents.FirstOrDefault(x => x.Id == contentId);
			if (content == null) return Response("CONTENT_NOT_FOUND");
			BasketEntry e = app.Basket.FirstOrDefault(b => b.ServerId == serverId && b.ContentId == contentId && !b.Deleted);
			if (e == null || !content.IsCoupon) return Response("BASKET_ITEM_NOT_FOUND");
			string key = s.Length == 7 ? s[6] : null;
			if (e.CouponStatus == "REDEEMED") return Response("COUPON_REDEEMED", BasketItem("basketItem", app, e));
			if (key != null && key != content.RedeemKey) return Response("INVALID_PASSCODE");
			if (CouponsExhausted && e.CouponCode == null) return Response("COUPONS_EXHAUSTED");
			e.CouponCode = content.CouponCode;
			e.CouponStatus = key == null ? "DELIVERED" : "REDEEMED";
			return Response("SUCCESS", BasketItem("basketItem", app, e));
		}

		/// <summary>basket/drawEntry/{appId}/{campaignId}/{contentId}?emailAddress=: kept for an e-mail competition.</summary>
		static XElement DrawEntry(Call c, AppState app)
		{
			CampaignData campaign = data.Campaign(ParseLong(c.Segments[3], -1));
			if (campaign == null) return Response("CAMPAIGN_NOT_FOUND");
			ContentData content = campaign.Contents.FirstOrDefault(x => x.Id == ParseLong(c.Segments[4], -1));
			if (content == null) return Response("CONTENT_NOT_FOUND");
			string email = c.Get("emailAddress");
			if (content.Type != "EMAIL_COMPETITION" || string.IsNullOrEmpty(email))
			{
				return Refused("INVALID_REQUEST_PARAMETERS", "an e-mail competition and an emailAddress are needed");
			}
			string entry = app.Id + " " + campaign.Id + " " + content.Id + " " + email;
			if (!drawEntries.Contains(entry)) drawEntries.Add(entry);
			return Response("SUCCESS");
		}
	}
}
