// Plain stand-in of the game's server: an HttpListener on 127.0.0.1 that serves the content of sample-data.json and keeps the players' state in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Stubs.Server
{
	/// <summary>
	/// Answers the client in src/GalnoRex: /config, /content/{type}, /country, /ping, /login, /register,
	/// /command/{name} (answered with events), and a blank PNG for any GET under /images/ or /uploads/.
	/// Requests are served on a background thread, one at a time.
	/// </summary>
	public class GameServer : IDisposable
	{
		public const uint AdCreditsCooldown = 1, AdSwordCooldown = 2;
		public const int AdCreditsSeconds = 3600, AdSwordSeconds = 86400, XpPerSword = 100;
		private static readonly int[] LevelXp = { 0, 100, 300, 600, 1000 };
		private static readonly JsonSerializer Camel = JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() });

		private readonly HttpListener _listener = new HttpListener();
		private readonly Dictionary<string, string> _sessions = new Dictionary<string, string>();
		private readonly object _gate = new object();
		private readonly string _dataFile;
		private JObject _data;
		private Thread _thread;

		public GameServer(int port, string dataFile = null)
		{
			BaseUrl = "http://127.0.0.1:" + port + "/";
			_dataFile = dataFile ?? Path.Combine(AppContext.BaseDirectory, "Server", "sample-data.json");
			_listener.Prefixes.Add(BaseUrl);
		}

		/// <summary>Ends with a slash, e.g. http://127.0.0.1:5000/.</summary>
		public string BaseUrl { get; private set; }
		/// <summary>The lowest app version /config accepts.</summary>
		public int AppVersion { get; set; } = 1;
		public string Country { get; set; } = "NL";
		/// <summary>Every player by user name; the sample player is "player1".</summary>
		public Dictionary<string, PlayerState> Players { get; } = new Dictionary<string, PlayerState>();
		public PlayerState Player { get { return Players["player1"]; } }
		/// <summary>The commands received, in order, failed ones included.</summary>
		public List<ReceivedCommand> Commands { get; } = new List<ReceivedCommand>();
		public byte[] PlaceholderPng { get; } = MakePng();

		public static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			var port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		public void Start()
		{
			_data = JObject.Parse(File.ReadAllText(_dataFile).Replace("{base}", BaseUrl.TrimEnd('/')));
			Reset();
			_listener.Start();
			_thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
			_thread.Start();
		}

		public void Stop()
		{
			if (_listener.IsListening) _listener.Stop();
		}

		public void Dispose()
		{
			Stop();
			_listener.Close();
		}

		/// <summary>Back to the sample player only, no sessions, no commands.</summary>
		public void Reset()
		{
			lock (_gate)
			{
				Players.Clear();
				_sessions.Clear();
				Commands.Clear();
				var sample = NewPlayer();
				Players[sample.UserName] = sample;
			}
		}

		/// <summary>The items of one content type as the client receives them.</summary>
		public JArray Content(string type)
		{
			return (JArray)_data["content"][type] ?? new JArray();
		}

		private PlayerState NewPlayer()
		{
			return _data["player"].ToObject<PlayerState>();
		}

		private void Serve()
		{
			while (_listener.IsListening)
			{
				HttpListenerContext context;
				try { context = _listener.GetContext(); }
				catch (Exception) { return; }
				try { Handle(context); }
				catch (Exception e) { Console.Error.WriteLine("GameServer: " + e); }
			}
		}

		private void Handle(HttpListenerContext context)
		{
			var request = context.Request;
			var path = request.Url.AbsolutePath.Trim('/');
			int status = 200;
			object answer;
			try
			{
				if (request.HttpMethod == "GET" && (path.StartsWith("images/") || path.StartsWith("uploads/")))
				{
					Send(context.Response, 200, "image/png", PlaceholderPng);
					return;
				}
				string body = new StreamReader(request.InputStream).ReadToEnd();
				var json = string.IsNullOrEmpty(body) ? new JObject() : JObject.Parse(body);
				lock (_gate) answer = Route(request.HttpMethod, path, json, request.Headers["Authorization"]);
			}
			catch (Exception e)
			{
				status = e is ServerError ? ((ServerError)e).Status : 500;
				answer = new { message = e.Message };
			}
			var text = answer as string ?? JsonConvert.SerializeObject(answer);
			Send(context.Response, status, "application/json", Encoding.UTF8.GetBytes(text));
		}

		private static void Send(HttpListenerResponse response, int status, string type, byte[] bytes)
		{
			response.StatusCode = status;
			response.ContentType = type;
			response.ContentLength64 = bytes.Length;
			response.OutputStream.Write(bytes, 0, bytes.Length);
			response.Close();
		}

		private object Route(string method, string path, JObject body, string authorization)
		{
			if (method == "GET" && path == "config") return new { AppVersion, Urls = new { base_url_uploads = BaseUrl + "uploads/" } };
			if (method == "GET" && path == "country") return new { country = Country };
			if (method == "GET" && path == "ping") return new { };
			if (method == "GET" && path.StartsWith("content/")) return Content(path.Substring(8)).ToString(Formatting.None);
			if (method == "POST" && path == "login") return Login(body);
			if (method == "POST" && path == "register") return Register(body);
			if (method == "POST" && path.StartsWith("command/"))
			{
				var name = path.Substring(8);
				string token = authorization != null && authorization.StartsWith("Bearer ") ? authorization.Substring(7) : null;
				string userName = null;
				if (token != null) _sessions.TryGetValue(token, out userName);
				Commands.Add(new ReceivedCommand { Name = name, Body = body, UserName = userName });
				if (userName == null) throw new ServerError(401, "Not logged in");
				var events = new List<object>();
				Apply(Players[userName], name, body, events);
				return new { events };
			}
			throw new ServerError(404, "Not found: " + path);
		}

		private object Login(JObject body)
		{
			var token = (string)body["token"];
			string userName;
			if (token != null)
			{
				if (!_sessions.TryGetValue(token, out userName)) throw new ServerError(401, "Session expired");
			}
			else
			{
				userName = (string)body["userName"] ?? "";
				if (!Players.ContainsKey(userName)) throw new ServerError(404, "Unknown user");
				if (Players[userName].Password != (string)body["password"]) throw new ServerError(401, "Wrong password");
			}
			return Session(Players[userName]);
		}

		private object Register(JObject body)
		{
			var userName = (string)body["userName"] ?? "";
			if (Players.ContainsKey(userName)) throw new ServerError(409, "User name taken");
			var player = NewPlayer();
			player.UserName = userName;
			player.Email = (string)body["email"];
			player.Password = (string)body["password"];
			Players[userName] = player;
			return Session(player);
		}

		private object Session(PlayerState player)
		{
			var token = Guid.NewGuid().ToString("N");
			_sessions[token] = player.UserName;
			var state = JObject.FromObject(player, Camel);
			state.Remove("password");
			state.Remove("email");
			return new { token, player = state };
		}

		private void Apply(PlayerState p, string command, JObject b, List<object> events)
		{
			Action<string, object> add = (name, data) => events.Add(new { name, data = JsonConvert.SerializeObject(data) });
			switch (command)
			{
				case "buy-sword":
					var amount = (int)b["amount"];
					Pay(p, Price("sword", b["swordId"]) * amount, add);
					GiveSword(p, (uint)b["swordId"], amount, add);
					break;
				case "buy-reward-collection":
					Pay(p, Price("reward_collection", b["rewardCollectionId"]), add);
					p.Chests.Add((uint)b["rewardCollectionId"]);
					break;
				case "buy-reward-collection-upgrade":
					Pay(p, Price("reward_collection_upgrade", b["rewardCollectionUpgradeId"]), add);
					p.Sprays.Add((uint)b["rewardCollectionUpgradeId"]);
					break;
				case "character-meet":
					var character = Find("character", b["characterId"]);
					var id = (uint)b["characterId"];
					if (!p.MetCharacters.Contains(id)) p.MetCharacters.Add(id);
					if ((bool?)character["locked"] == true) Unlock(p, id, "character", add);
					break;
				case "get-credits-from-ad":
					if (CoolingDown(p, AdCreditsCooldown, add)) break;
					p.Credits += (int)b["amount"];
					add("credits", new { amount = (int)b["amount"] });
					StartCooldown(p, AdCreditsCooldown, AdCreditsSeconds, add);
					break;
				case "get-sword-from-ad":
					Find("sword", b["swordId"]);
					if (CoolingDown(p, AdSwordCooldown, add)) break;
					GiveSword(p, (uint)b["swordId"], 1, add);
					StartCooldown(p, AdSwordCooldown, AdSwordSeconds, add);
					break;
				case "unlock-trophy":
					Find("trophy", b["trophyId"]);
					AddOnce(p.Trophies, (uint)b["trophyId"]);
					add("trophyUnlock", new { trophyId = (uint)b["trophyId"] });
					break;
				case "job-start":
					Find("job", b["jobId"]);
					p.ActiveJobs.RemoveAll(j => j.Id == (uint)b["jobId"]);
					p.ActiveJobs.Add(new JobState { Id = (uint)b["jobId"] });
					add("jobStarted", new { jobId = (uint)b["jobId"] });
					break;
				case "job-stop":
					p.ActiveJobs.RemoveAll(j => j.Id == (uint)b["jobId"]);
					add("jobStopped", new { jobId = (uint)b["jobId"] });
					break;
				case "job-complete-task":
					var active = p.ActiveJobs.FirstOrDefault(j => j.Id == (uint)b["jobId"]);
					if (active != null) active.Nr = (int)b["task"];
					add("jobCompletedTask", new { jobId = (uint)b["jobId"], task = (int)b["task"] });
					break;
				case "job-complete":
					var jobId = (uint)b["jobId"];
					foreach (var reward in Find("job", jobId)["rewards"] ?? new JArray()) Reward(p, reward, add);
					p.ActiveJobs.RemoveAll(j => j.Id == jobId);
					AddOnce(p.CompletedJobs, jobId);
					add("jobCompleted", new { jobId });
					break;
				default:
					throw new ServerError(404, "Unknown command: " + command);
			}
		}

		private JToken Find(string type, JToken id)
		{
			var item = Content(type).FirstOrDefault(i => (uint)i["id"] == (uint)id);
			if (item == null) throw new ServerError(404, "Unknown " + type + " " + id);
			return item;
		}

		private int Price(string type, JToken id)
		{
			return (int?)Find(type, id)["price"] ?? 0;
		}

		private static void Pay(PlayerState p, int price, Action<string, object> add)
		{
			if (p.Credits < price) throw new ServerError(400, "Not enough credits");
			p.Credits -= price;
			add("credits", new { amount = -price });
		}

		private void Reward(PlayerState p, JToken reward, Action<string, object> add)
		{
			var type = (string)reward["content_type"];
			var id = (uint?)reward["content_item_id"] ?? 0;
			var amount = (int?)reward["amount"] ?? 1;
			if (type == "credit")
			{
				p.Credits += amount;
				add("credits", new { amount });
			}
			else if (type == "sword") GiveSword(p, id, amount, add);
			else if (type == "reward_collection") p.Chests.Add(id);
			else Unlock(p, id, type, add);
		}

		/// <summary>Every copy after the first gives XpPerSword; the level follows XpUtils' thresholds.</summary>
		private static void GiveSword(PlayerState p, uint id, int copies, Action<string, object> add)
		{
			var sword = p.Swords.FirstOrDefault(s => s.Id == id);
			if (sword == null)
			{
				p.Swords.Add(sword = new SwordState { Id = id, Level = 1 });
				copies--;
			}
			var xp = copies * XpPerSword;
			var level = LevelXp.Count(threshold => sword.Xp + xp >= threshold);
			add("swordUnlock", new { swordId = id, amount = xp, levelUp = level - sword.Level });
			sword.Xp += xp;
			sword.Level = level;
		}

		private static void Unlock(PlayerState p, uint id, string type, Action<string, object> add)
		{
			if (p.Unlocks.Any(u => u.Id == id && u.Type == type)) return;
			p.Unlocks.Add(new ContentUnlock { Id = id, Type = type });
			add("contentItemUnlock", new { contentItemId = id, type });
		}

		private static bool CoolingDown(PlayerState p, uint id, Action<string, object> add)
		{
			var left = p.CooldownLeft(id);
			if (left > 0) add("cooldownError", new { cooldownId = id, duration = left });
			return left > 0;
		}

		private static void StartCooldown(PlayerState p, uint id, int seconds, Action<string, object> add)
		{
			p.CooldownEnds[id] = DateTime.UtcNow.AddSeconds(seconds);
			add("cooldown", new { cooldownId = id, duration = seconds });
		}

		private static void AddOnce(List<uint> list, uint id)
		{
			if (!list.Contains(id)) list.Add(id);
		}

		private static byte[] MakePng()
		{
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			Chunk(png, "IHDR", new byte[] { 0, 0, 0, 1, 0, 0, 0, 1, 8, 2, 0, 0, 0 });
			var pixels = new MemoryStream();
			using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true)) zlib.Write(new byte[] { 0, 255, 255, 255 }, 0, 4);
			Chunk(png, "IDAT", pixels.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void Chunk(Stream png, string type, byte[] data)
		{
			var bytes = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			uint crc = 0xFFFFFFFF;
			foreach (var b in bytes)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			WriteBigEndian(png, (uint)data.Length);
			png.Write(bytes, 0, bytes.Length);
			WriteBigEndian(png, ~crc);
		}

		private static void WriteBigEndian(Stream stream, uint value)
		{
			stream.Write(new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value }, 0, 4);
		}

		private class ServerError : Exception
		{
			public ServerError(int status, string message) : base(message) { Status = status; }
			public int Status { get; private set; }
		}
	}

	/// <summary>A player's state on the server; login answers send it as PlayerStateVO (camelCase).</summary>
	public class PlayerState
	{
		public string UserName { get; set; }
		public string Password { get; set; }
		public string Email { get; set; }
		public int Credits { get; set; }
		public List<SwordState> Swords { get; set; } = new List<SwordState>();
		public List<ContentUnlock> Unlocks { get; set; } = new List<ContentUnlock>();
		public List<JobState> ActiveJobs { get; set; } = new List<JobState>();
		public List<uint> CompletedJobs { get; set; } = new List<uint>();
		public List<uint> CompletedTimeGames { get; set; } = new List<uint>();
		public List<uint> Trophies { get; set; } = new List<uint>();
		public List<uint> Achievements { get; set; } = new List<uint>();
		public int DailyRewardCount { get; set; }
		public bool DailyRewardAvailable { get; set; }
		public List<uint> MetCharacters { get; set; } = new List<uint>();
		/// <summary>Reward collections bought or won, and the sprays bought.</summary>
		public List<uint> Chests { get; set; } = new List<uint>();
		public List<uint> Sprays { get; set; } = new List<uint>();
		[JsonIgnore]
		public Dictionary<uint, DateTime> CooldownEnds { get; } = new Dictionary<uint, DateTime>();

		public List<CooldownState> Cooldowns
		{
			get { return CooldownEnds.Keys.Where(id => CooldownLeft(id) > 0).Select(id => new CooldownState { Id = id, Duration = CooldownLeft(id) }).ToList(); }
		}

		/// <summary>Seconds left, rounded up; 0 when not running.</summary>
		public int CooldownLeft(uint id)
		{
			DateTime end;
			return CooldownEnds.TryGetValue(id, out end) ? Math.Max(0, (int)Math.Ceiling((end - DateTime.UtcNow).TotalSeconds)) : 0;
		}
	}

	public class SwordState { public uint Id { get; set; } public int Xp { get; set; } public int Level { get; set; } }
	public class ContentUnlock { public uint Id { get; set; } public string Type { get; set; } }
	public class JobState { public uint Id { get; set; } public int Nr { get; set; } }
	public class CooldownState { public uint Id { get; set; } public int Duration { get; set; } }
	public class ReceivedCommand { public string Name { get; set; } public JObject Body { get; set; } public string UserName { get; set; } }
}
