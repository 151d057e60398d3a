// Stand-in for the game's web service ("nativeamerican_ws", reached through IHWebserviceManager ->
// EvoHttpConnection -> WWW) and for the debug-log server IHDebug uploads to. A small HttpListener
// server on 127.0.0.1 that answers every method the client sends from its own state: accounts and
// sessions, resources, harvests and corpses, capacities, crafting, equipment, key/value groups,
// messages, shields, level states, and rankings, rivals and challenges computed from the stored
// players. Replies are {"code":…,"servertime":…,"status":…,"data":…} with data last, as the client
// cuts it out by position. The state stays in memory and, when a file is given, in that file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace GameService
{
	public sealed class GameServer : IDisposable
	{
		// The client's StatusCode values.
		const int OK = 0, NotLoggedIn = 3, PlayerNotFound = 100, NameTaken = 101, AlreadyRegistered = 102, HarvestableMissing = 330;
		const int StartFeathers = 1000, FeathersPerChallenge = 20, RivalCount = 5, CapacityPerKind = 10;
		static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

		sealed class Player
		{
			public int Id, Clan, Feathers = StartFeathers, Challenges, ShieldEnd;
			public string Mail, Password, Name;
			public Dictionary<string, int> Resources = new Dictionary<string, int> { { "Feather", 0 }, { "Skin", 25 }, { "Food", 0 }, { "Bone", 0 }, { "Wood", 0 } };
			public List<JsonObject> Harvestables = new List<JsonObject>(), Corpses = new List<JsonObject>(), Messages = new List<JsonObject>();
			public Dictionary<string, JsonObject> Crafting = new Dictionary<string, JsonObject>();
			public Dictionary<string, LevelRecord> Levels = new Dictionary<string, LevelRecord>();
			public List<string> Inventory = new List<string>(), Attached = new List<string>(), Unlocked = new List<string>();
			public Dictionary<string, Dictionary<string, string>> Groups = new Dictionary<string, Dictionary<string, string>>();
		}

		/// <summary>A level's record: the best won run (LevelStateData as sent) and the sum of won runs.</summary>
		sealed class LevelRecord
		{
			public JsonObject Best;
			public int Overall, Runs;
		}

		sealed class State
		{
			public int NextId = 1;
			public List<Player> Players = new List<Player>();
		}

		readonly string _File;
		readonly HttpListener _Listener = new HttpListener();
		readonly Dictionary<string, Player> _Sessions = new Dictionary<string, Player>();
		readonly Dictionary<string, byte[]> _Logs = new Dictionary<string, byte[]>();
		State _State = new State();
		int _SessionCount;

		/// <summary>A server whose state is kept in the given JSON file (none: in memory only).</summary>
		public GameServer(string stateFile = null)
		{
			_File = stateFile;
			if (_File != null && File.Exists(_File)) _State = JsonSerializer.Deserialize<State>(File.ReadAllText(_File), Options);
		}

		/// <summary>"http://127.0.0.1:PORT/": the service answers at the root, the logs under DebugLogs/.</summary>
		public string BaseUrl { get; private set; }

		/// <summary>Starts listening on 127.0.0.1; port 0 picks a free one.</summary>
		public void Start(int port = 0)
		{
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			BaseUrl = "http://127.0.0.1:" + port + "/";
			_Listener.Prefixes.Add(BaseUrl);
			_Listener.Start();
			Task.Run(Serve);
		}

		public void Stop()
		{
			if (_Listener.IsListening) _Listener.Stop();
		}

		public void Dispose()
		{
			Stop();
			_Listener.Close();
		}

		async Task Serve()
		{
			while (_Listener.IsListening)
			{
				HttpListenerContext context;
				try { context = await _Listener.GetContextAsync(); }
				catch (Exception) { return; }
				try { Answer(context); }
				catch (Exception e) { Console.WriteLine("GameServer: " + e.Message); }
			}
		}

		void Answer(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			string path = request.Url.AbsolutePath.Trim('/');
			int status = 200;
			byte[] body;
			lock (_State)
			{
				if (path.StartsWith("DebugLogs", StringComparison.OrdinalIgnoreCase)) body = DebugLog(request, path.Substring(9).Trim('/'), ref status);
				else
				{
					string reply;
					try { reply = Service(Query(request.RawUrl)); }
					catch (Exception e) { reply = Reply(PlayerNotFound, "bad request: " + e.Message, null); }
					body = Encoding.UTF8.GetBytes(reply);
				}
			}
			context.Response.StatusCode = status;
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		/// <summary>The query as PHP reads it: '+' is a space, %XX an escaped byte.</summary>
		static Dictionary<string, string> Query(string rawUrl)
		{
			var query = new Dictionary<string, string>();
			int start = rawUrl.IndexOf('?');
			if (start < 0) return query;
			foreach (string pair in rawUrl.Substring(start + 1).Split('&'))
			{
				int eq = pair.IndexOf('=');
				// PHP differs from this parser in two ways: it keeps a name that has no '=' with
				// an empty value, which is dropped here, and it turns dots and spaces in names
				// into underscores, which is not done here.
				if (eq > 0) query[WebUtility.UrlDecode(pair.Substring(0, eq))] = WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
			return query;
		}

		#region Debug logs

		/// <summary>POST index.php stores the uploaded file under its name; GET NAME gives it back.</summary>
		byte[] DebugLog(HttpListenerRequest request, string name, ref int status)
		{
			if (request.HttpMethod == "POST")
			{
				byte[] raw;
				using (var memory = new MemoryStream()) { request.InputStream.CopyTo(memory); raw = memory.ToArray(); }
				string boundary = "--" + request.ContentType.Split(new[] { "boundary=" }, StringSplitOptions.None).Last().Trim('"');
				// Latin-1 keeps one char per byte, so the file part comes back byte for byte.
				string text = Encoding.Latin1.GetString(raw);
				var stored = new List<string>();
				foreach (string part in text.Split(new[] { boundary }, StringSplitOptions.None))
				{
					int fileName = part.IndexOf("filename=", StringComparison.Ordinal), head = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
					if (fileName < 0 || head < 0) continue;
					string file = Path.GetFileName(part.Substring(fileName + 9).Split(';', '\r')[0].Trim('"'));
					string content = part.Substring(head + 4);
					_Logs[file] = Encoding.Latin1.GetBytes(content.EndsWith("\r\n") ? content.Substring(0, content.Length - 2) : content);
					stored.Add(file);
				}
				return Encoding.UTF8.GetBytes(stored.Count > 0 ? "stored " + string.Join(", ", stored) : "no file");
			}
			byte[] log;
			if (_Logs.TryGetValue(name, out log)) return log;
			status = 404;
			return Encoding.UTF8.GetBytes("no log " + name);
		}

		#endregion

		#region Service

		static int Now { get { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

		string Service(Dictionary<string, string> query)
		{
			string method, json, mail, session, password;
			query.TryGetValue("method", out method);
			query.TryGetValue("jsonstring", out json);
			query.TryGetValue("PlayerId", out mail);
			query.TryGetValue("SessionId", out session);
			query.TryGetValue("Password", out password);
			JsonNode input = string.IsNullOrWhiteSpace(json) ? null : JsonNode.Parse(json);
			mail = mail ?? "";

			JsonNode data = null;
			switch (method)
			{
				case "login":
					Player known = Find(mail);
					if (known == null || known.Password != password) return Reply(PlayerNotFound, "wrong user data", null);
					return Reply(OK, "logged in", LoginData(known, NewSession(known)));
				case "Register":
					if (Find(mail) != null) return Reply(AlreadyRegistered, "already registered", null);
					string name = Str(input, "PlayerName");
					if (string.IsNullOrEmpty(mail) || string.IsNullOrEmpty(name)) return Reply(PlayerNotFound, "mail and name needed", null);
					if (_State.Players.Any(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))) return Reply(NameTaken, "name taken", null);
					var created = new Player { Id = _State.NextId++, Mail = mail, Password = password, Name = name, Clan = Int(input, "ClanId") };
					_State.Players.Add(created);
					Save();
					return Reply(OK, "registered", LoginData(created, NewSession(created)));
				case "SendNewPaswdLink":
					if (Find(mail) == null) return Reply(PlayerNotFound, "no player " + mail, null);
					return Reply(OK, "a link to set a new password was sent to " + mail, new JsonObject { ["PlayerId"] = mail });
			}

			Player me;
			if (session == null || !_Sessions.TryGetValue(session, out me) || !string.Equals(me.Mail, mail, StringComparison.OrdinalIgnoreCase))
				return Reply(NotLoggedIn, "not logged in or session expired", null);

			switch (method)
			{
				// Account
				case "ChangePaswd":
					me.Password = Str(input, "NewPasswd");
					break;
				case "GetUserData":
					data = LoginData(me, session);
					break;
				case "ResetUser":
					var fresh = new Player { Id = me.Id, Mail = me.Mail, Password = me.Password, Name = Str(input, "PlayerName") ?? me.Name, Clan = Int(input, "ClanId") };
					_State.Players[_State.Players.IndexOf(me)] = fresh;
					_Sessions[session] = me = fresh;
					data = LoginData(me, session);
					break;

				// Resources, harvests, corpses, capacities
				case "getresources":
					data = new JsonObject { ["Resources"] = new JsonArray(me.Resources.Select(r => (JsonNode)new JsonObject { ["Type"] = r.Key, ["Amount"] = r.Value }).ToArray()) };
					break;
				case "setresource":
					me.Resources[Str(input, "Type")] = Int(input, "Amount");
					data = input;
					break;
				case "GetHarvestables":
					data = new JsonObject { ["Harvestables"] = Array(me.Harvestables) };
					break;
				case "GetCorpses":
					data = new JsonObject { ["Harvestables"] = Array(me.Corpses) };
					break;
				case "AddHarvestable":
				case "AddAnimalCorpse":
					var item = (JsonObject)input;
					if (Int(item, "Id") == 0) item["Id"] = _State.NextId++;
					if (method == "AddHarvestable")
					{
						item["StartTime"] = Now;
						item["IsHarvesting"] = true;
						item["ReadyToCollect"] = false;
					}
					(method == "AddHarvestable" ? me.Harvestables : me.Corpses).Add(item);
					data = item;
					break;
				case "RemoveHarvestable":
				case "RemoveAnimalCorpse":
					List<JsonObject> list = method == "RemoveHarvestable" ? me.Harvestables : me.Corpses;
					JsonObject found = list.FirstOrDefault(h => Int(h, "Id") == Int(input, "Id") || method == "RemoveAnimalCorpse" && SamePlace(h, input));
					if (found == null) return Reply(HarvestableMissing, "no such harvestable", null);
					list.Remove(found);
					data = found.DeepClone();
					break;
				case "GetCapacity":
					string level = Str(input, "Level");
					Func<string, int> left = kind => Math.Max(0, CapacityPerKind - me.Harvestables.Concat(me.Corpses).Count(h => Str(h, "Level") == level && Str(h, "HType") == kind));
					data = new JsonObject { ["Level"] = level, ["Capacity"] = new JsonObject { ["Flora"] = left("Plant"), ["Fauna"] = left("Animal"), ["Wood"] = left("Wood") } };
					break;

				// Crafting and equipment
				case "GetCraftingItems":
					data = new JsonObject { ["Items"] = Array(me.Crafting.Values) };
					break;
				case "setcraftingitem":
					var craft = new JsonObject { ["Type"] = Str(input, "Type"), ["Level"] = Int(input, "Level"), ["CraftingTime"] = Int(input, "CraftingTime") };
					me.Crafting[Str(input, "Type")] = craft;
					data = craft.DeepClone();
					break;
				case "GetEquipmentInventory":
				case "AddEquipmentToInventory":
					if (method == "AddEquipmentToInventory") AddOnce(me.Inventory, input);
					data = new JsonObject { ["Inventory"] = Strings(me.Inventory) };
					break;
				case "GetUnlockedEquipment":
				case "UnlockEquipment":
					if (method == "UnlockEquipment") AddOnce(me.Unlocked, input);
					data = new JsonObject { ["Unlocked"] = Strings(me.Unlocked) };
					break;
				case "SetAttachedEquipment":
					me.Attached = input["attached"].AsArray().Select(n => n.GetValue<string>()).ToList();
					goto case "GetAttachedEquipment";
				case "GetAttachedEquipment":
					data = new JsonObject { ["Attached"] = Strings(me.Attached) };
					break;

				// Key/value groups
				case "SetKeyValue":
				case "GetKeyValue":
				case "AddKeyValue":
				case "RemoveKeyValue":
					data = KeyValue(me, method, Str(input, "Group") ?? "", Str(input, "Key") ?? "", Str(input, "Value"));
					break;
				case "GetAllKeyValues":
					string group = Str(input, "Group") ?? "";
					// A group without keys has no pairs (the client reads null as "nothing stored").
					data = new JsonObject { ["Group"] = group, ["Pairs"] = Group(me, group).Count == 0 ? null : JsonSerializer.SerializeToNode(Group(me, group)) };
					break;

				// Messages
				case "getallmessages":
				case "getnewmessages":
					data = new JsonObject { ["Messages"] = Array(me.Messages.Where(m => method == "getallmessages" || !Bool(m, "Read"))) };
					break;
				case "MessageRead":
					JsonObject read = me.Messages.FirstOrDefault(m => Int(m, "Id") == Int(input, "Id"));
					if (read != null) read["Read"] = true;
					data = new JsonObject { ["Id"] = Int(input, "Id") };
					break;
				case "InsertMessage":
					data = AddMessage(me, (JsonObject)input);
					break;

				// Shield
				case "AddShield":
					me.ShieldEnd = Math.Max(Now, me.ShieldEnd) + Int(input, "Tage") * 86400;
					goto case "GetShield";
				case "GetShield":
					data = new JsonObject { ["Endzeit"] = me.ShieldEnd };
					break;

				// Level states and rankings
				case "SetLevelState":
					LevelRecord record = Record(me, Str(input, "LevelID"));
					record.Runs++;
					if (Str(input, "missionState") == "Won" || Str(input, "missionState") == "3")
					{
						record.Overall += Int(input, "BestLevelPoints");
						if (record.Best == null || Int(input, "BestLevelPoints") >= Int(record.Best, "BestLevelPoints")) record.Best = (JsonObject)input;
					}
					goto case "GetLevelState";
				case "GetLevelState":
					data = LevelState(me, Str(input, "LevelID"));
					break;
				case "GetHighscoreUser":
					data = new JsonObject { ["data"] = Highscores(Str(input, "LevelID"), Str(input, "PointType"), Int(input, "userCount")) };
					break;
				case "GetEloHighscore":
					data = new JsonArray(ByFeathers().Take(Count(input, "userCount")).Select(p => (JsonNode)new JsonObject
					{
						["PlayerName"] = p.Name, ["Rank"] = Rank(p), ["feathers"] = p.Feathers, ["GamePlayer"] = p.Challenges, ["Clan"] = p.Clan
					}).ToArray());
					break;

				// Challenges
				case "GetRivalList":
					data = new JsonObject { ["rivalList"] = Rivals(me, input is JsonObject ? Str(input, "LevelID") : null) };
					break;
				case "ChallengeUser":
					int rivalId = input is JsonObject && input["RivalId"] != null ? Int(input, "RivalId") : Int(input, "UserID");
					Player rival = _State.Players.FirstOrDefault(p => p.Id == rivalId && p != me);
					if (rival == null) return Reply(PlayerNotFound, "no rival " + rivalId, null);
					data = Challenge(me, rival, Str(input, "LevelID"), Str(input, "IHSkill"));
					break;

				default:
					return Reply(PlayerNotFound, "unknown method " + method, null);
			}
			Save();
			return Reply(OK, "OK", data);
		}

		static string Reply(int code, string status, JsonNode data)
		{
			return "{\"code\":" + code + ",\"servertime\":" + Now + ",\"status\":" + JsonSerializer.Serialize(status) + ",\"data\":" + (data == null ? "null" : data.ToJsonString()) + "}";
		}

		void Save()
		{
			if (_File == null) return;
			File.WriteAllText(_File + ".tmp", JsonSerializer.Serialize(_State, Options));
			File.Move(_File + ".tmp", _File, true);
		}

		Player Find(string mail)
		{
			return _State.Players.FirstOrDefault(p => string.Equals(p.Mail, mail, StringComparison.OrdinalIgnoreCase));
		}

		string NewSession(Player player)
		{
			string id = player.Id + "-" + ++_SessionCount;
			_Sessions[id] = player;
			return id;
		}

		static JsonObject LoginData(Player p, string session)
		{
			return new JsonObject { ["ClanId"] = p.Clan, ["Name"] = p.Name, ["SessionId"] = session, ["Feathers"] = p.Feathers.ToString() };
		}

		static Dictionary<string, string> Group(Player p, string group)
		{
			Dictionary<string, string> pairs;
			if (!p.Groups.TryGetValue(group, out pairs)) p.Groups[group] = pairs = new Dictionary<string, string>();
			return pairs;
		}

		static JsonObject KeyValue(Player me, string method, string group, string key, string value)
		{
			Dictionary<string, string> pairs = Group(me, group);
			string old;
			pairs.TryGetValue(key, out old);
			if (method == "RemoveKeyValue")
			{
				pairs.Remove(key);
				return new JsonObject { ["Group"] = group, ["Key"] = key };
			}
			if (method == "SetKeyValue") pairs[key] = old = value;
			if (method == "AddKeyValue") pairs[key] = old = ((int.TryParse(old, out int sum) ? sum : 0) + (int.TryParse(value, out int add) ? add : 0)).ToString();
			return new JsonObject { ["Group"] = group, ["Key"] = key, ["Value"] = old };
		}

		JsonObject AddMessage(Player to, JsonObject message)
		{
			message["Id"] = _State.NextId++;
			if (Int(message, "TimeStamp") == 0) message["TimeStamp"] = Now;
			to.Messages.Add(message);
			return (JsonObject)message.DeepClone();
		}

		static LevelRecord Record(Player p, string level)
		{
			LevelRecord record;
			if (!p.Levels.TryGetValue(level ?? "", out record)) p.Levels[level ?? ""] = record = new LevelRecord();
			return record;
		}

		static JsonObject LevelState(Player p, string level)
		{
			LevelRecord record = Record(p, level);
			Func<string, int> best = field => record.Best == null ? 0 : Int(record.Best, field);
			return new JsonObject
			{
				["LevelID"] = level, ["BestRunPoints"] = best("BestLevelPoints"), ["FeatherPoints"] = best("FeatherPoints"), ["HuntPoints"] = best("HuntPoints"),
				["MiscPoints"] = best("MiscPoints"), ["OverallPoints"] = record.Overall, ["TimerPoints"] = best("TimerPoints"), ["TrackPoints"] = best("TrackPoints")
			};
		}

		/// <summary>The players with a won run of the level, best first by the point type (BestLevelPoints for none).</summary>
		JsonArray Highscores(string level, string pointType, int count)
		{
			string field = pointType == null || pointType == "Nothing" ? "BestLevelPoints" : pointType;
			var ranked = _State.Players.Where(p => p.Levels.ContainsKey(level ?? "") && p.Levels[level].Best != null)
				.OrderByDescending(p => Int(p.Levels[level].Best, field)).ThenBy(p => p.Id).Take(count > 0 ? count : 10).ToList();
			return new JsonArray(ranked.Select((p, i) => (JsonNode)new JsonObject
			{
				["Rank"] = i + 1, ["Name"] = p.Name, ["Feathers"] = p.Feathers, ["PlayerID"] = p.Id,
				["OverallPoints"] = p.Levels[level].Overall, ["LState"] = p.Levels[level].Best.DeepClone()
			}).ToArray());
		}

		IEnumerable<Player> ByFeathers()
		{
			return _State.Players.OrderByDescending(p => p.Feathers).ThenBy(p => p.Id);
		}

		int Rank(Player p)
		{
			return ByFeathers().ToList().IndexOf(p) + 1;
		}

		/// <summary>Other players without a running shield (who played the level, if one is named), nearest in feathers first.</summary>
		JsonArray Rivals(Player me, string level)
		{
			int now = Now;
			var rivals = _State.Players.Where(p => p != me && p.ShieldEnd <= now && (string.IsNullOrEmpty(level) || p.Levels.ContainsKey(level) && p.Levels[level].Runs > 0))
				.OrderBy(p => Math.Abs(p.Feathers - me.Feathers)).ThenBy(p => p.Id).Take(RivalCount);
			return new JsonArray(rivals.Select(p => (JsonNode)new JsonObject
			{
				["id"] = p.Id, ["name"] = p.Name, ["clan"] = p.Clan, ["attachedEquipment"] = Strings(p.Attached), ["rank"] = Rank(p), ["feathers"] = p.Feathers
			}).ToArray());
		}

		/// <summary>
		/// Compares five stats (the chosen skill in place of the last); each higher value counts +1,
		/// each lower -1. The winner takes feathers and a tenth of the loser's food and bones; both
		/// get a message.
		/// </summary>
		JsonObject Challenge(Player me, Player rival, string level, string skill)
		{
			var stats = new List<string> { "LevelOverallPoints", "FoodCount", "SkinCount", "WoodCount", "BonesCount" };
			if (!string.IsNullOrEmpty(skill)) stats[4] = skill;
			var skills = new JsonArray();
			int result = 0;
			foreach (string stat in stats)
			{
				int mine = Stat(me, stat, level), theirs = Stat(rival, stat, level);
				result += Math.Sign(mine - theirs);
				skills.Add(new JsonObject { ["skill"] = stat, ["my"] = mine, ["rival"] = theirs });
			}
			Player winner = result > 0 ? me : rival, loser = result > 0 ? rival : me;
			int feathers = result == 0 ? 0 : Math.Min(FeathersPerChallenge, loser.Feathers);
			winner.Feathers += feathers;
			loser.Feathers -= feathers;
			var loot = new JsonObject();
			foreach (string resource in new[] { "Bone", "Food" })
			{
				int amount = result == 0 ? 0 : Resource(loser, resource) / 10;
				winner.Resources[resource] = Resource(winner, resource) + amount;
				loser.Resources[resource] = Resource(loser, resource) - amount;
				loot[resource] = result > 0 ? amount : -amount;
			}
			me.Challenges++;
			rival.Challenges++;
			AddMessage(me, ChallengeMessage(rival, me, result, feathers, true));
			AddMessage(rival, ChallengeMessage(me, rival, -result, feathers, false));
			return new JsonObject
			{
				["feathers"] = Math.Sign(result) * feathers, ["skillList"] = skills, ["Resultcounter"] = result, ["recources"] = loot,
				["Items"] = Array(rival.Crafting.Values)
			};
		}

		static JsonObject ChallengeMessage(Player opponent, Player to, int result, int feathers, bool hasChallenged)
		{
			return new JsonObject
			{
				["Text"] = "", ["TextKey"] = result > 0 ? "IH_CHALLENGE_WON" : result < 0 ? "IH_CHALLENGE_LOST" : "IH_CHALLENGE_DRAW",
				["Params"] = new JsonObject
				{
					["OpponentName"] = opponent.Name, ["OpponentClan"] = opponent.Clan.ToString(), ["OpponentFeathers"] = opponent.Feathers.ToString(),
					["Feathers"] = to.Feathers.ToString(), ["FeathersDelta"] = (Math.Sign(result) * feathers).ToString(), ["HasChallenged"] = hasChallenged ? "true" : "false"
				},
				["Type"] = "CombatText", ["TimeStamp"] = 0, ["Read"] = false
			};
		}

		/// <summary>A player's value of a ChallengeHelper.IHStat, from the stored state.</summary>
		static int Stat(Player p, string stat, string level)
		{
			LevelRecord record;
			p.Levels.TryGetValue(level ?? "", out record);
			Func<string, int> best = field => record == null || record.Best == null ? 0 : Int(record.Best, field);
			Func<string, int> crafted = type => p.Crafting.ContainsKey(type) ? Int(p.Crafting[type], "Level") : 0;
			Func<string, string, int> value = (group, key) => p.Groups.ContainsKey(group) && p.Groups[group].ContainsKey(key) && int.TryParse(p.Groups[group][key], out int v) ? v : 0;
			switch (stat)
			{
				case "LevelOverallPoints": return record == null ? 0 : record.Overall;
				case "LevelBestRunPoints": return best("BestLevelPoints");
				case "LevelTrackPoints": case "LevelMiscPoints": case "LevelFeatherPoints": case "LevelTimerPoints": case "LevelHuntPoints":
					return best(stat.Substring(5));
				case "SkinCount": return Resource(p, "Skin");
				case "FoodCount": return Resource(p, "Food");
				case "BonesCount": return Resource(p, "Bone");
				case "WoodCount": return Resource(p, "Wood");
				case "BeaverCount": return Resource(p, "BeaverSkin");
				case "FeathersFromMissions": return Resource(p, "Feather");
				case "SpearLevel": case "TomahawkLevel": case "BowLevel": case "ArrowLevel":
					return crafted(stat.Substring(0, stat.Length - 5));
				case "ItemCount": return value("GlobalInventory", "IH_REROLL_POTION");
				case "AnimalsHunted": return value("USERDATA", "ANIMAL_HARVESTED");
				default: return 0;
			}
		}

		#endregion

		#region JSON helpers

		static int Resource(Player p, string type)
		{
			int n;
			return p.Resources.TryGetValue(type, out n) ? n : 0;
		}

		/// <summary>A field as text: strings as they are, numbers and other values as their JSON.</summary>
		static string Str(JsonNode node, string field)
		{
			JsonNode value = node is JsonObject ? node[field] : null;
			if (value == null) return null;
			return value is JsonValue && value.GetValueKind() == JsonValueKind.String ? value.GetValue<string>() : value.ToJsonString();
		}

		/// <summary>A field as a number, whether sent as a number or as a string.</summary>
		static int Int(JsonNode node, string field)
		{
			double n;
			return double.TryParse(Str(node, field), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out n) ? (int)n : 0;
		}

		static int Count(JsonNode node, string field)
		{
			int n = Int(node, field);
			return n > 0 ? n : 10;
		}

		static bool Bool(JsonNode node, string field)
		{
			return Str(node, field) == "true";
		}

		static bool SamePlace(JsonObject a, JsonNode b)
		{
			if (Str(a, "Level") != Str(b, "Level") || !(a["Position"] is JsonObject) || !(b["Position"] is JsonObject)) return false;
			double d = new[] { "x", "y", "z" }.Sum(c => Math.Pow(a["Position"][c].GetValue<double>() - b["Position"][c].GetValue<double>(), 2));
			return d < 0.005;
		}

		static void AddOnce(List<string> list, JsonNode id)
		{
			string value = id is JsonValue ? id.GetValue<string>() : null;
			if (!string.IsNullOrEmpty(value) && !list.Contains(value)) list.Add(value);
		}

		static JsonArray Array(IEnumerable<JsonObject> items)
		{
			return new JsonArray(items.Select(i => i.DeepClone()).ToArray());
		}

		static JsonArray Strings(IEnumerable<string> items)
		{
			return new JsonArray(items.Select(i => (JsonNode)JsonValue.Create(i)).ToArray());
		}

		#endregion
	}
}
