// Stand-in for the app's backend server, written for this project: the data set read from data/
// beside the assembly (campaigns, games, service texts, asset files) and the state kept per app.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Backend
{
	internal class DataSet
	{
		public string Folder;
		public List<CampaignData> Campaigns;
		public List<GameData> Games;
		public string[] Keys;
		public XElement Service;

		public static DataSet Load(string folder)
		{
			XElement games = XDocument.Load(Path.Combine(folder, "games.xml")).Root;
			return new DataSet
			{
				Folder = folder,
				Campaigns = XDocument.Load(Path.Combine(folder, "campaigns.xml")).Root.Elements("campaign").Select(c => new CampaignData(c)).ToList(),
				Games = games.Elements("game").Select(g => new GameData(g)).ToList(),
				Keys = ((string)games.Attribute("decryptionKeys")).Split(','),
				Service = XDocument.Load(Path.Combine(folder, "service.xml")).Root
			};
		}

		public CampaignData Campaign(long id)
		{
			return Campaigns.FirstOrDefault(c => c.Id == id);
		}

		public ContentData Content(long id)
		{
			return Campaigns.SelectMany(c => c.Contents).FirstOrDefault(c => c.Id == id);
		}

		public GameData Game(long id)
		{
			return Games.FirstOrDefault(g => g.Id == id);
		}
	}

	internal class CampaignData
	{
		public long Id;
		public string Version;
		public XElement Wire, Source;
		public List<ContentData> Contents;

		public CampaignData(XElement c)
		{
			Source = c;
			Id = (long)c.Element("campaignId");
			Version = (string)c.Element("details").Element("version");
			Contents = c.Descendants("content").Select(x => new ContentData(x, (string)c.Element("details").Element("endDate"))).ToList();
			// The sv-* attributes (coupon code, redeem key) never leave the server.
			Wire = new XElement(c);
			Wire.Descendants("content").Attributes().Remove();
		}
	}

	internal class ContentData
	{
		public long Id;
		public string Type, CouponCode, RedeemKey, EndDate;
		public bool AllowMultiple;
		public XElement Wire;

		public ContentData(XElement c, string campaignEnd)
		{
			XElement d = c.Element("details");
			Id = (long)c.Element("contentId");
			Type = (string)d.Element("contentType");
			AllowMultiple = (bool?)d.Element("allowMultiple") ?? false;
			EndDate = (string)d.Element("endDate") ?? campaignEnd;
			CouponCode = (string)c.Attribute("sv-couponCode");
			RedeemKey = (string)c.Attribute("sv-redeemKey");
			Wire = new XElement(c);
			Wire.Attributes().Remove();
		}

		public bool IsCoupon { get { return Type == "COUPON"; } }
	}

	internal class GameData
	{
		public long Id;
		public string GameType;
		public bool Encrypted, Symmetric, Live;
		public int StartInSeconds;
		public XElement Config, Timing;
		public List<QuestionData> Questions;

		public GameData(XElement g)
		{
			Id = (long)g.Attribute("gameId");
			GameType = (string)g.Attribute("gameType");
			Encrypted = (bool)g.Attribute("encrypted");
			Symmetric = (bool)g.Attribute("symmetric");
			Live = (bool)g.Attribute("live");
			StartInSeconds = (int?)g.Attribute("startInSeconds") ?? 0;
			Config = g.Element("config");
			Timing = g.Element("timing");
			Questions = g.Elements("question").Select((q, i) => new QuestionData(q, i)).ToList();
		}

		public bool Scheduled { get { return GameType == "SCHEDULED"; } }

		/// <summary>One question, start to next start, as the app adds it up (no pre-page, prize or pyramid).</summary>
		public long QuestionLength
		{
			get { return Timing.Attributes().Where(a => a.Name.LocalName.EndsWith("Duration")).Sum(a => (long)a); }
		}
	}

	internal class QuestionData
	{
		public long Id;
		public int Seq, Eliminator = -1;
		public string Type, Text;
		public bool Safe;
		public string[] Answers;
		public bool[] Correct = new bool[3];

		public QuestionData(XElement q, int seq)
		{
			Seq = seq;
			Id = (long)q.Attribute("id");
			Type = (string)q.Attribute("type");
			Safe = (bool?)q.Attribute("safe") ?? false;
			Text = (string)q.Attribute("text");
			Answers = new[] { "answer1", "answer2", "answer3" }.Select(a => (string)q.Attribute(a) ?? string.Empty).ToArray();
			string correct = (string)q.Attribute("correct");
			if (IsEliminator) Eliminator = int.Parse(correct);
			else foreach (string c in correct.Split(',')) Correct[int.Parse(c) - 1] = true;
		}

		public bool IsEliminator { get { return Type == "eliminator"; } }

		/// <summary>
		/// The app's answer text: "-1" for none, zero-based choices joined by commas ("0,2"), or the
		/// eliminator number, which counts within 1% of the right one, as the app judges it.
		/// </summary>
		public bool IsRight(string userAnswer)
		{
			long v;
			if (IsEliminator)
			{
				if (!long.TryParse(userAnswer, out v) || v == -1) return false;
				return Eliminator == 0 ? v == 0 : Math.Abs(Eliminator - v) / (double)Eliminator < 0.01;
			}
			var chosen = new bool[3];
			foreach (string part in (userAnswer ?? string.Empty).Split(','))
			{
				if (long.TryParse(part, out v) && v >= 0 && v < 3) chosen[v] = true;
			}
			return chosen.SequenceEqual(Correct);
		}
	}

	/// <summary>What the server keeps for one application id.</summary>
	internal class AppState
	{
		public string Id, ShortId, Dob, Gender, Email;
		public bool Activated, RegisteredForFreeGame;
		public int Balance;
		public List<BasketEntry> Basket = new List<BasketEntry>();
		public List<string> Answers = new List<string>();
	}

	internal class BasketEntry
	{
		public long ServerId, ContentId, TriggerId = -1;
		public string ClientId, EntryMillis, CouponStatus = "ABSENT", CouponCode;
		public bool Deleted, Blocked, Read;
	}

	/// <summary>A game as handed out: its data and times.</summary>
	internal class GameInstance
	{
		public long GameId;
		public GameData Game;
		public DateTimeOffset Start, End, JoinStart, JoinEnd, PayStart, PayEnd;
	}
}
