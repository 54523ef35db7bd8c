// Stands in for the game's API server (the paths in GenURL): a plain HTTP server on a free loopback
// port. Accounts and their orichalcum live in memory, and in stateFile when one is given, so a device
// can sign in again on its next launch. Billing answers unpaid: package_deal is always refused.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
	public class Server
	{
		// statusCode values: success, refused, consumption refused for a short balance
		const string OK = "200", ERROR = "400", SHORT = "402";
		const string API = "/-/chrysoberyl/";
		static readonly string[] Hosts = { "www.gameapi.example", "stg.gameapi.example", "dev.gameapi.example" };
		static readonly Dictionary<string, int> Prices = new Dictionary<string, int> {
			{ "continue", 1 }, { "trade", 1 }, { "equipment", 10 },
			{ "onetime_filtering", 5 }, { "onetime_hukutsu", 5 }, { "onetime_pandra", 5 },
			{ "onetime_snowman", 5 }, { "onetime_tenkei", 5 }, { "onetime_yarikuri", 5 },
		};
		// item codes whose price is multiplied by item_count
		static readonly string[] Scalable = { "continue", "trade" };
		static readonly int[] PackAmounts = { 10, 30, 60, 120 };

		class Account { public string secret; public int balance; }

		readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
		readonly string stateFile;
		TcpListener listener;

		// What the timing files answer; tests may change them.
		public string Version = "1.0.0";
		public bool Maintenance;

		public int Port { get; private set; }
		// the GAME_HOSTS value that sends the game's API hosts here
		public string HostsSetting { get { return string.Join(",", Hosts.Select(h => h + "=127.0.0.1:" + Port)); } }

		public Server(string stateFile = null)
		{
			this.stateFile = stateFile;
			if (stateFile != null && File.Exists(stateFile)) {
				foreach (string[] f in File.ReadAllLines(stateFile).Select(l => l.Split(' '))) {
					accounts[f[0]] = new Account { secret = f[1], balance = int.Parse(f[2]) };
				}
			}
		}

		// The orichalcum balance of an access code the server has registered.
		public int this[string accessCode] {
			get { lock (accounts) return accounts[accessCode].balance; }
			set { lock (accounts) { accounts[accessCode].balance = value; Save(); } }
		}

		public void Start()
		{
			listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			new Thread(() => {
				try {
					while (true) {
						TcpClient client = listener.AcceptTcpClient();
						ThreadPool.QueueUserWorkItem(_ => Serve(client));
					}
				} catch (SocketException) { } catch (ObjectDisposedException) { }
			}) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			listener.Stop();
		}

		void Serve(TcpClient client)
		{
			try {
				using (client) {
					NetworkStream stream = client.GetStream();
					StreamReader reader = new StreamReader(stream, Encoding.ASCII);
					string[] request = (reader.ReadLine() ?? string.Empty).Split(' ');
					while (!string.IsNullOrEmpty(reader.ReadLine())) { }
					string body = null;
					if (request.Length > 1) lock (accounts) body = Answer(request[1]);
					byte[] bytes = Encoding.UTF8.GetBytes(body ?? "not found");
					string head = (body == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK") +
						"\r\nContent-Type: " + (body != null && body.StartsWith("{") ? "application/json" : "text/plain") +
						"; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n";
					stream.Write(Encoding.ASCII.GetBytes(head));
					stream.Write(bytes);
				}
			} catch (Exception e) {
				// a broken connection must not end the program
				Console.Error.WriteLine("GameServer: " + e.Message);
			}
		}

		// The answer body for a request target, null when the path is unknown.
		string Answer(string target)
		{
			Dictionary<string, string> q = new Dictionary<string, string>();
			int mark = target.IndexOf('?');
			string path = mark < 0 ? target : target.Substring(0, mark);
			if (mark >= 0) {
				foreach (string[] kv in target.Substring(mark + 1).Split('&').Select(p => p.Split('=', 2))) {
					q[Unescape(kv[0])] = kv.Length > 1 ? Unescape(kv[1]) : string.Empty;
				}
			}
			switch (path) {
			case "/":
				switch (Get(q, "name")) {
				case "version": return Json(new { version = Version });
				case "adratio": return Json(new { MovieAd = new { Tapjoy = "1", Adfurikun = "1" }, Interstitial = new { Time = "0", Count = "3" } });
				case "information": return Json(new { maintenance = Maintenance ? "1" : "0", url = "http://127.0.0.1:" + Port + "/news?lang={0}" });
				case "maintenance": return Json(new { ignore = new string[0] });
				case "unlock": return Json(new { character = "1", item = "1", mission = "1" });
				}
				return null;
			case "/news":
				return "Welcome to the mine! (news for " + Get(q, "lang") + ")";
			case "/-/clover/initialize.json":
				return Initialize(Get(q, "access_code"), Get(q, "secret_key"));
			}
			Account a;
			if (!path.StartsWith(API)) return null;
			if (!accounts.TryGetValue(Get(q, "access_code"), out a)) return Json(new { statusCode = ERROR });
			switch (path.Substring(API.Length)) {
			case "possession_list.json":
				return Balance(OK, a);
			case "acquisition.json":
				int add;
				if (Get(q, "point_type") != "orichalcum" || Get(q, "cause_type") != "game" || !int.TryParse(Get(q, "point_value"), out add) || add < 0) {
					return Json(new { statusCode = ERROR });
				}
				a.balance += add;
				Save();
				return Balance(OK, a);
			case "consumption.json":
				int cost = Cost(q);
				if (cost < 0 || Get(q, "point_type") != "orichalcum") return Json(new { statusCode = ERROR });
				if (cost > a.balance) return Balance(SHORT, a);
				a.balance -= cost;
				Save();
				return Balance(OK, a);
			case "package_list.json":
				Dictionary<string, object> packs = new Dictionary<string, object>();
				for (int i = 0; i < PackAmounts.Length; i++) {
					packs["orichalcum.pack" + (i + 1)] = new { onerous = PackAmounts[i].ToString(), free = (PackAmounts[i] * i / 10).ToString(), campaign = "0" };
				}
				return Json(new { statusCode = OK, packages = packs });
			case "package_deal.json":
				return Json(new { statusCode = ERROR, billing = "unpaid" });
			}
			return null;
		}

		// No credentials registers a new device; given ones must match a registered device.
		string Initialize(string code, string key)
		{
			Account a;
			if (code.Length == 0 && key.Length == 0) {
				code = Guid.NewGuid().ToString("N");
				accounts[code] = a = new Account { secret = Guid.NewGuid().ToString("N") };
				Save();
			} else if (!accounts.TryGetValue(code, out a) || a.secret != key) {
				return Json(new { statusCode = ERROR });
			}
			Dictionary<string, object> api = new Dictionary<string, object>();
			foreach (string name in new[] { "possession_list", "acquisition", "consumption", "package_deal", "package_list" }) {
				api[name] = new { url = API + name + ".json" };
			}
			return Json(new { statusCode = OK, deviceName = "device-" + code.Substring(0, 8), accessCode = code, secretKey = a.secret, cacheLimit = "3600", api = api });
		}

		// Price of the comma-joined item codes, item_count times for scalable ones; -1 when unknown.
		static int Cost(Dictionary<string, string> q)
		{
			int count = 1, cost = 0, price;
			if (q.ContainsKey("item_count") && (!int.TryParse(q["item_count"], out count) || count < 1)) return -1;
			foreach (string code in Get(q, "cause_type").Split(',')) {
				if (!Prices.TryGetValue(code, out price)) return -1;
				cost += Scalable.Contains(code) ? price * count : price;
			}
			return cost;
		}

		static string Balance(string status, Account a)
		{
			return Json(new { statusCode = status, orichalcum = a.balance.ToString() });
		}

		void Save()
		{
			if (stateFile != null) File.WriteAllLines(stateFile, accounts.Select(p => p.Key + " " + p.Value.secret + " " + p.Value.balance));
		}

		static string Get(Dictionary<string, string> q, string key)
		{
			string value;
			return q.TryGetValue(key, out value) ? value : string.Empty;
		}

		static string Unescape(string s)
		{
			return Uri.UnescapeDataString(s.Replace('+', ' '));
		}

		static string Json(object value)
		{
			return JsonSerializer.Serialize(value);
		}
	}
}
