// Stand-in for the app's backend server, written for this project: start and stop, the test
// controls, the HTTP loop on 127.0.0.1 and the routing of the app's calls (REFERENCE.md section 4).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace Backend
{
	/// <summary>
	/// The backend stand-in, used by Program and in-process by the tests. Every call is a GET; XML
	/// answers have the root &lt;response&gt; (getNextGame: &lt;ctxml&gt;) holding &lt;status&gt;&lt;returnCode&gt;.
	/// </summary>
	public static partial class BackendServer
	{
		/// <summary>Pay and top-up succeed only when set; otherwise they answer LACK_OF_CARD_BALANCE (or BillingRefusal).</summary>
		public static volatile bool BillingAccepts;
		/// <summary>The code a refused pay or top-up answers instead of LACK_OF_CARD_BALANCE, when set (never SUCCESS).</summary>
		public static volatile string BillingRefusal;
		/// <summary>Every XML call answers RETRY with a retryPeriod of BlackoutRetryPeriod ms.</summary>
		public static volatile bool Blackout;
		public static volatile int BlackoutRetryPeriod = 2000;
		/// <summary>Every XML call and gameclient/sync.html answers HTTP 500 with a plain-text body.</summary>
		public static volatile bool FailCalls;
		/// <summary>null, "" or "none": no update; "UPDATE" or "FORCE_UPDATE" in client sync and client status.</summary>
		public static volatile string ClientUpdate;
		/// <summary>No scheduled game: client status says none, getNextGame answers NEXT_GAME_NOT_AVAILABLE.</summary>
		public static volatile bool NoGame;
		/// <summary>A coupon not yet delivered is refused with COUPONS_EXHAUSTED.</summary>
		public static volatile bool CouponsExhausted;
		/// <summary>getQuestion answers OUTSIDE_TIME_WINDOW.</summary>
		public static volatile bool OutsideTimeWindow;
		/// <summary>When 0 or more: the scheduled game starts this many seconds after it is asked for (else the data's startInSeconds).</summary>
		public static volatile int ScheduledStartInSeconds = -1;
		/// <summary>Each campaigns update is answered this many ms late (a slow network while the first sync runs).</summary>
		public static volatile int CampaignsDelay;
		/// <summary>Gets each handled request line ("GET /path?query -> code"), when set.</summary>
		public static Action<string> Log;

		public static int Port { get; private set; }
		public static bool Running { get { return listener != null; } }
		/// <summary>http://127.0.0.1:PORT, what "{server}" in the data set becomes.</summary>
		public static string BaseUrl { get { return "http://127.0.0.1:" + Port; } }

		static readonly object gate = new object(), state = new object();
		static HttpListener listener;
		static DataSet data;
		static readonly Dictionary<string, AppState> apps = new Dictionary<string, AppState>();
		static readonly Dictionary<string, string> accounts = new Dictionary<string, string>();
		static readonly List<string> requests = new List<string>(), drawEntries = new List<string>();
		static long nextServerId = 9001;

		/// <summary>Listens on 127.0.0.1:port (0: a free port), with the data/ folder beside this assembly.</summary>
		public static void Start(int port)
		{
			lock (gate)
			{
				Stop();
				string dir = Path.GetDirectoryName(typeof(BackendServer).Assembly.Location);
				data = DataSet.Load(Path.Combine(string.IsNullOrEmpty(dir) ? AppContext.BaseDirectory : dir, "data"));
				if (port == 0)
				{
					var probe = new TcpListener(IPAddress.Loopback, 0);
					probe.Start();
					port = ((IPEndPoint)probe.LocalEndpoint).Port;
					probe.Stop();
				}
				var l = new HttpListener();
				l.Prefixes.Add("http://127.0.0.1:" + port + "/");
				l.Start();
				listener = l;
				Port = port;
				new Thread(() => Serve(l)) { IsBackground = true, Name = "BackendServer" }.Start();
			}
		}

		public static void Stop()
		{
			lock (gate)
			{
				if (listener != null) listener.Close();
				listener = null;
			}
		}

		/// <summary>Forgets every app, basket, account, answer, draw entry and game handed out; controls and campaigns back to default.</summary>
		public static void Reset()
		{
			lock (state)
			{
				apps.Clear();
				accounts.Clear();
				requests.Clear();
				drawEntries.Clear();
				instances.Clear();
				current = null;
				if (data != null) data = DataSet.Load(data.Folder);
			}
			BillingAccepts = Blackout = FailCalls = NoGame = CouponsExhausted = OutsideTimeWindow = false;
			BlackoutRetryPeriod = 2000;
			ScheduledStartInSeconds = -1;
			CampaignsDelay = 0;
			ClientUpdate = BillingRefusal = null;
		}

		/// <summary>Marks an application id activated, as an activation SMS would.</summary>
		public static void Activate(string applicationId)
		{
			lock (state)
			{
				AppState app = App(applicationId);
				if (app != null) app.Activated = true;
			}
		}

		/// <summary>
		/// Edits the data set's campaigns, elements as in campaigns.xml: one added is new to the app, one whose
		/// version changed is sent again, one removed is answered DELETE. Reset puts the data set back.
		/// </summary>
		public static void EditCampaigns(Action<List<XElement>> edit)
		{
			lock (state)
			{
				List<XElement> campaigns = data.Campaigns.Select(c => new XElement(c.Source)).ToList();
				edit(campaigns);
				data.Campaigns = campaigns.Select(c => new CampaignData(c)).ToList();
			}
		}

		/// <summary>The request lines seen since the last Reset, oldest first.</summary>
		public static string[] Requests()
		{
			lock (state) return requests.ToArray();
		}

		/// <summary>Draw entries since the last Reset: "applicationId campaignId contentId emailAddress".</summary>
		public static string[] DrawEntries()
		{
			lock (state) return drawEntries.ToArray();
		}

		static void Serve(HttpListener l)
		{
			while (true)
			{
				HttpListenerContext ctx;
				try
				{
					ctx = l.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
			}
		}

		class Reply
		{
			public int Code = 200;
			public string Type = "application/xml; charset=utf-8";
			public byte[] Body;
			public Dictionary<string, string> Headers = new Dictionary<string, string>();
		}

		static void Handle(HttpListenerContext ctx)
		{
			Reply r;
			try
			{
				r = Route(new Call(ctx.Request.RawUrl));
			}
			catch (Exception e)
			{
				r = Text(500, "stand-in backend error: " + e.Message);
			}
			string line = ctx.Request.HttpMethod + " " + ctx.Request.RawUrl + " -> " + r.Code;
			lock (state)
			{
				requests.Add(line);
				if (requests.Count > 2000) requests.RemoveAt(0);
			}
			Action<string> log = Log;
			if (log != null) log(line);
			try
			{
				HttpListenerResponse resp = ctx.Response;
				resp.StatusCode = r.Code;
				resp.ContentType = r.Type;
				foreach (var h in r.Headers) resp.Headers[h.Key] = h.Value;
				resp.ContentLength64 = r.Body.Length;
				resp.OutputStream.Write(r.Body, 0, r.Body.Length);
				resp.Close();
			}
			catch (Exception)
			{
				// The client went away.
			}
		}

		static Reply Text(int code, string text)
		{
			return new Reply { Code = code, Type = "text/plain; charset=utf-8", Body = Encoding.UTF8.GetBytes(text) };
		}

		static Reply Xml(XElement root)
		{
			string text = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" + root.ToString(SaveOptions.DisableFormatting);
			return new Reply { Body = Encoding.UTF8.GetBytes(text.Replace("{server}", BaseUrl)) };
		}

		static Reply Route(Call c)
		{
			if (c.Segments.Length > 1 && c.Segments[0] == "document") return Asset(c);
			bool sync = c.Path == "gameclient/sync.html";
			Func<Call, AppState, XElement> handler = Find(c);
			if (handler == null && !sync) return Text(404, "stand-in backend: no such path");
			if (FailCalls) return Text(500, "stand-in backend: calls fail");
			if (sync) return Sync();
			string root = c.Path == "game/getNextGame.html" ? "ctxml" : "response";
			if (Blackout) return Xml(new XElement(root, Status("RETRY", E("retryPeriod", BlackoutRetryPeriod))));
			if (handler == CampaignsUpdate) Thread.Sleep(CampaignsDelay);
			lock (state)
			{
				AppState app = null;
				if (handler != ApplicationId)
				{
					app = App(c.Get("applicationId") ?? (c.Segments.Length > 2 ? c.Segments[2] : null));
					if (app == null) return Xml(new XElement(root, Status("APPLICATION_ID_NOT_FOUND")));
				}
				return Xml(handler(c, app));
			}
		}

		static Func<Call, AppState, XElement> Find(Call c)
		{
			switch (c.Path)
			{
				case "gameclient/getApplicationId.html": return ApplicationId;
				case "player/clientSync": return ClientSync;
				case "gameclient/getClientStatus.html": return ClientStatus;
				case "game/getNextGame.html": return NextGame;
				case "gameclient/getQuestion.html": return Question;
				case "gameclient/postAnswer.html":
				case "ondemandgame/postAnswer": return PostAnswer;
				case "gameclient/postBulkAnswers.html":
				case "ondemandgame/postBulkAnswers": return BulkAnswers;
				case "gameclient/getPaymentOptions.html": return PaymentOptions;
				case "gameclient/pay.html": return Pay;
				case "gameclient/topUp.html": return TopUp;
				case "gameclient/getPaymentInfo.html": return PaymentInfo;
				case "basket/sync": return BasketSync;
				case "player/updatePersonalDetails": return PersonalDetails;
				case "player/activate": return Register;
			}
			string[] s = c.Segments;
			string first = s.Length > 1 ? s[0] + "/" + s[1] : null;
			if (first == "ondemandgame/join" && s.Length == 5) return Join;
			if (first == "ondemandgame/getQuestion" && s.Length == 5) return Question;
			if (first == "campaign/getCampaignsUpdate" && s.Length == 3) return CampaignsUpdate;
			if (first == "basket/redeemcoupon" && (s.Length == 6 || s.Length == 7)) return Redeem;
			if (first == "basket/drawEntry" && s.Length == 5) return DrawEntry;
			return null;
		}

		/// <summary>Application ids are "SA-" and 16 hex digits (made from the device id); any such id is known.</summary>
		static AppState App(string id)
		{
			if (id == null || !id.StartsWith("SA-") || id.Length != 19) return null;
			AppState app;
			if (!apps.TryGetValue(id, out app))
			{
				ulong n;
				if (!ulong.TryParse(id.Substring(3), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out n)) return null;
				apps[id] = app = new AppState { Id = id, ShortId = (n % 1000000).ToString("D6") };
			}
			return app;
		}

		static XElement ApplicationId(Call c, AppState none)
		{
			string udid = c.Get("udid");
			if (string.IsNullOrEmpty(udid)) return Response("INVALID_REQUEST_PARAMETERS");
			AppState app = App("SA-" + Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(udid)), 0, 8));
			return Response("SUCCESS", E("applicationId", app.Id), E("shortApplicationId", app.ShortId));
		}

		/// <summary>gameclient/sync.html: the server clock in headers. Start and end carry one instant and the
		/// answer is held 2 ms, so the app's latency (round trip less server time) is never 0.</summary>
		static Reply Sync()
		{
			string now = DateTimeOffset.Now.ToString("yyyy-MM-dd'T'HH:mm:ss.fffzzz", CultureInfo.InvariantCulture);
			Thread.Sleep(2);
			Reply r = Xml(new XElement("response", Status("SUCCESS")));
			r.Headers["ct-server-start-time"] = r.Headers["ct-server-end-time"] = now;
			return r;
		}

		/// <summary>An 8x8 white PNG.</summary>
		static readonly byte[] BlankPng = Convert.FromBase64String(
			"iVBORw0KGgoAAAANSUhEUgAAAAgAAAAICAIAAABLbSncAAAAD0lEQVR42mP4jwMwDC0JALoev0GJ6La7AAAAAElFTkSuQmCC");

		/// <summary>Anything under /document: a file of data/assets by name, else a blank PNG for images, else a few bytes.</summary>
		static Reply Asset(Call c)
		{
			string name = Path.GetFileName(c.Segments[c.Segments.Length - 1]);
			string file = Path.Combine(data.Folder, "assets", name), ext = Path.GetExtension(name).ToLowerInvariant();
			if (name.Length > 0 && File.Exists(file))
			{
				return new Reply { Type = ext == ".xml" ? "application/xml" : "application/octet-stream", Body = File.ReadAllBytes(file) };
			}
			if (ext == ".png" || ext == ".jpg" || ext == ".jpeg" || ext == ".gif") return new Reply { Type = "image/png", Body = BlankPng };
			Reply r = Text(200, "stand-in document " + c.Path + "\n");
			r.Type = ext == ".html" ? "text/html; charset=utf-8" : "application/octet-stream";
			return r;
		}

		static XElement E(string name, object value)
		{
			if (value is bool) value = (bool)value ? "true" : "false";
			return new XElement(name, Convert.ToString(value, CultureInfo.InvariantCulture));
		}

		static XElement Status(string code, params object[] more)
		{
			return new XElement("status", E("returnCode", code), more);
		}

		static XElement Response(string code, params object[] content)
		{
			return new XElement("response", Status(code), content);
		}

		static XElement Refused(string code, string description)
		{
			return new XElement("response", Status(code, E("description", description)));
		}

		/// <summary>The children of a service.xml element, "{shortApplicationId}" filled in.</summary>
		static IEnumerable<XElement> ServiceItems(string name, AppState app)
		{
			return data.Service.Element(name).Elements().Select(e => E(e.Name.LocalName, e.Value.Replace("{shortApplicationId}", app.ShortId)));
		}

		static string Iso(DateTimeOffset t)
		{
			return t.ToString("yyyy-MM-dd'T'HH:mm:sszzz", CultureInfo.InvariantCulture);
		}

		static long ParseLong(string s, long fallback)
		{
			long v;
			return long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : fallback;
		}

		/// <summary>A request target: the path split into unescaped segments, and the query pairs in order.</summary>
		class Call
		{
			public string Path;
			public string[] Segments;
			public List<KeyValuePair<string, string>> Query = new List<KeyValuePair<string, string>>();

			public Call(string rawUrl)
			{
				int q = rawUrl.IndexOf('?');
				Segments = (q < 0 ? rawUrl : rawUrl.Substring(0, q)).Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
				Path = string.Join("/", Segments);
				foreach (string pair in q < 0 ? new string[0] : rawUrl.Substring(q + 1).Split('&', StringSplitOptions.RemoveEmptyEntries))
				{
					int eq = pair.IndexOf('=');
					Query.Add(new KeyValuePair<string, string>(Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq)),
						eq < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(eq + 1))));
				}
			}

			public string Get(string key)
			{
				return All(key).FirstOrDefault();
			}

			public IEnumerable<string> All(string key)
			{
				return Query.Where(p => p.Key == key).Select(p => p.Value);
			}
		}
	}
}
