// Stand-in for the app's backend server, written for this project: the game calls (next game,
// join, questions, answers and check success), the scheduled game timed from the clock.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace Backend
{
	public static partial class BackendServer
	{
		/// <summary>Games handed out since the last Reset, by game id.</summary>
		static readonly Dictionary<long, GameInstance> instances = new Dictionary<long, GameInstance>();
		/// <summary>The scheduled game open for joining.</summary>
		static GameInstance current;
		/// <summary>Scheduled games made since start; kept by Reset, so no game id is handed out twice.</summary>
		static long scheduledCount;

		/// <summary>Now to the whole second: the app reads times to the second, and the question key depends on the start.</summary>
		static DateTimeOffset Now()
		{
			DateTimeOffset n = DateTimeOffset.Now;
			return n.AddTicks(-(n.Ticks % TimeSpan.TicksPerSecond));
		}

		/// <summary>The scheduled game still open for joining; once its start has passed, a new one under the next id.</summary>
		static GameInstance CurrentScheduled()
		{
			DateTimeOffset now = Now();
			GameData gd = data.Games.FirstOrDefault(x => x.Scheduled);
			if (gd == null || current != null && now < current.JoinEnd) return current;
			DateTimeOffset start = now.AddSeconds(ScheduledStartInSeconds >= 0 ? ScheduledStartInSeconds : gd.StartInSeconds);
			long length = ((long?)gd.Config.Attribute("joinGameDuration") ?? 0) + gd.Questions.Count * gd.QuestionLength + 5000;
			current = new GameInstance
			{
				GameId = gd.Id + scheduledCount++, Game = gd, Start = start, End = start.AddMilliseconds(length),
				JoinStart = now, JoinEnd = start, PayStart = now, PayEnd = start
			};
			return instances[current.GameId] = current;
		}

		/// <summary>An on-demand game, its windows open from a minute ago to an hour on.</summary>
		static GameInstance OnDemand(GameData gd)
		{
			DateTimeOffset now = Now();
			return instances[gd.Id] = new GameInstance
			{
				GameId = gd.Id, Game = gd, Start = now, End = now.AddHours(1),
				JoinStart = now.AddMinutes(-1), JoinEnd = now.AddHours(1), PayStart = now.AddMinutes(-1), PayEnd = now.AddHours(1)
			};
		}

		static GameInstance GameById(long id)
		{
			GameInstance g;
			if (instances.TryGetValue(id, out g)) return g;
			GameData gd = data.Game(id);
			return gd == null ? null : gd.Scheduled ? CurrentScheduled() : OnDemand(gd);
		}

		/// <summary>The game a payment call names (gameId), else the scheduled one.</summary>
		static GameInstance PaymentGame(Call c)
		{
			string id = c.Get("gameId");
			return id == null ? CurrentScheduled() : GameById(ParseLong(id, -1));
		}

		/// <summary>game/getNextGame.html: by gameId, else the on-demand game for gameType=ONDEMAND, else the scheduled one.</summary>
		static XElement NextGame(Call c, AppState app)
		{
			string id = c.Get("gameId");
			GameInstance g = id != null ? GameById(ParseLong(id, -1))
				: c.Get("gameType") == "ONDEMAND" ? data.Games.Where(x => !x.Scheduled).Select(OnDemand).FirstOrDefault()
				: NoGame ? null : CurrentScheduled();
			if (g != null && !g.Game.Scheduled) g = OnDemand(g.Game);
			if (g == null || g.Game.Scheduled && NoGame)
			{
				// A whole body with a code other than SUCCESS is how the app learns that no game is on.
				return new XElement("ctxml", Status("NEXT_GAME_NOT_AVAILABLE"), new XElement("globalGameConfig"), new XElement("questions"));
			}
			GameData gd = g.Game;
			return new XElement("ctxml", Status("SUCCESS"),
				new XElement("globalGameConfig",
					E("gameGroupId", ParseLong(c.Get("gameGroupId"), 1)), E("gameId", g.GameId),
					gd.Scheduled ? null : E("ondemandGameId", g.GameId),
					E("gameType", gd.GameType), E("encrypted", gd.Encrypted), E("symmetric", gd.Symmetric),
					gd.Config.Attributes().Select(a => E(a.Name.LocalName, a.Value)),
					E("gameStart", Iso(g.Start)), E("gameEnd", Iso(g.End)),
					E("joinGameStart", Iso(g.JoinStart)), E("joinGameEnd", Iso(g.JoinEnd)),
					E("payGameStart", Iso(g.PayStart)), E("payGameEnd", Iso(g.PayEnd))),
				new XElement("questions", gd.Questions.Select(q => QuestionXml(g, q, false))));
		}

		/// <summary>
		/// A question: timings and flags always; its text and answers (the encrypted text, when the game
		/// is encrypted) only when full, from getQuestion. The right answers go out only in check success
		/// or inside the encrypted text.
		/// </summary>
		static XElement QuestionXml(GameInstance g, QuestionData q, bool full)
		{
			GameData gd = g.Game;
			var x = new XElement("question",
				E("questionId", q.Id), E("questionSequenceNumber", q.Seq), E("questionType", q.Type),
				E("live", gd.Live), E("safe", q.Safe), E("synchronized", false), E("hasQuestion", full),
				E("prePage", false), E("prizeQuestion", false), E("hasPyramid", false),
				gd.Timing.Attributes().Select(a => E(a.Name.LocalName, a.Value)));
			if (full)
			{
				x.Add(E("questionText", gd.Encrypted ? Encrypt(g, q) : q.Text));
				if (!gd.Encrypted && !q.IsEliminator)
				{
					x.Add(new XElement("possibleAnswers", E("answer1", q.Answers[0]), E("answer2", q.Answers[1]), E("answer3", q.Answers[2])));
				}
			}
			return x;
		}

		/// <summary>The protocol's encoding: Base64 of TripleDES (ECB, PKCS7), key = UTF-8 bytes of the key picked
		/// by the game start epoch (ms), as the app's QuestionDecrypter picks it.</summary>
		static string Encrypt(GameInstance g, QuestionData q)
		{
			string plain = string.Join("|", q.Text, q.Answers[0], q.Answers[1], q.Answers[2], q.Eliminator, q.Correct[0], q.Correct[1], q.Correct[2]);
			long epoch = g.Start.ToUnixTimeMilliseconds();
			int temp = (short)epoch + (short)(epoch >> 16) + (short)(epoch >> 32) + (short)(epoch >> 48);
			using (TripleDES des = TripleDES.Create())
			{
				des.Key = Encoding.UTF8.GetBytes(data.Keys[Math.Abs(temp % data.Keys.Length)]);
				return Convert.ToBase64String(des.EncryptEcb(Encoding.UTF8.GetBytes(plain), PaddingMode.PKCS7));
			}
		}

		/// <summary>ondemandgame/join/{appId}/{gameId}/{gameType}: the start time, and this server in GameEngineUrl form.</summary>
		static XElement Join(Call c, AppState app)
		{
			GameInstance g = GameById(ParseLong(c.Segments[3], -1));
			if (g == null) return Response("GAME_ID_NOT_FOUND");
			return Response("SUCCESS", E("gameStartTime", Iso(g.Game.Scheduled ? g.Start : Now().AddSeconds(2))),
				E("serverAddress", "127.0.0.1:" + Port + "/"));
		}

		static QuestionData FindQuestion(GameInstance g, string seq)
		{
			return g == null ? null : g.Game.Questions.FirstOrDefault(x => x.Seq == ParseLong(seq, -1));
		}

		/// <summary>gameclient/getQuestion.html?...gameId&amp;questionNumber, or ondemandgame/getQuestion/{appId}/{seq}/{gameId}.</summary>
		static XElement Question(Call c, AppState app)
		{
			bool onDemand = c.Segments[0] == "ondemandgame";
			GameInstance g = GameById(ParseLong(onDemand ? c.Segments[4] : c.Get("gameId"), -1));
			QuestionData q = FindQuestion(g, onDemand ? c.Segments[3] : c.Get("questionNumber"));
			if (q != null && OutsideTimeWindow) return Response("OUTSIDE_TIME_WINDOW");
			return q == null ? Response("SYSTEM_ERROR") : Response("SUCCESS", QuestionXml(g, q, true));
		}

		/// <summary>
		/// postAnswer keeps the answer; with checkSuccess=true it also says whether it was right, in
		/// &lt;answerStatus&gt; for a symmetric game and inside &lt;status&gt; for an asymmetric one.
		/// </summary>
		static XElement PostAnswer(Call c, AppState app)
		{
			GameInstance g = GameById(ParseLong(c.Get("gameId"), -1));
			QuestionData q = FindQuestion(g, c.Get("questionNumber"));
			if (q == null) return Response("SYSTEM_ERROR");
			string answer = c.Get("userAnswer");
			app.Answers.Add(g.GameId + "/" + q.Seq + "=" + answer);
			if (c.Get("checkSuccess") != "true") return Response("SUCCESS");
			object[] result =
			{
				E("answerCorrect", q.IsRight(answer)), E("correctAnswer", q.Eliminator),
				E("answer1Correct", q.Correct[0]), E("answer2Correct", q.Correct[1]), E("answer3Correct", q.Correct[2])
			};
			return g.Game.Symmetric ? Response("SUCCESS", new XElement("answerStatus", result)) : new XElement("response", Status("SUCCESS", result));
		}

		static XElement BulkAnswers(Call c, AppState app)
		{
			foreach (string answer in c.All("userAnswer").Concat(c.All("userAnswers")))
			{
				app.Answers.Add(c.Get("gameId") + "/bulk=" + answer);
			}
			return Response("SUCCESS");
		}
	}
}
