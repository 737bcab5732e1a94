// Stand-in for the game's web server (sign-in sessions, lobbies, rounds, leaderboards, newsfeed,
// stats, analytics) and its UDP title server, listening on 127.0.0.1 only. A run or test starts
// it, points the game's base URL setting at BaseUrl and disposes it when done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace WebServerStandIn
{
	public sealed class GameWebServer : IDisposable
	{
		class User { public string sid, token, platform_user_id, name; public Dictionary<string, string> config = new Dictionary<string, string>(); public Game game; public int idx; public float best = -1; }
		class Round { public string id; public List<User> users; }
		class Game
		{
			public string id, category; public int cap; public User master;
			public Dictionary<string, string> config = new Dictionary<string, string>();
			public List<User> users = new List<User>();
			public string state = "lobby"; public long timeout_at = -1; public Round round;
			public Dictionary<string, Round> rounds = new Dictionary<string, Round>();
		}
		class Post { public string name, user_id, display_name; public float val; public DateTime at; }

		readonly HttpListener m_http = new HttpListener();
		readonly UdpClient m_udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
		readonly object m_lock = new object();
		readonly Dictionary<string, User> m_users = new Dictionary<string, User>();
		readonly Dictionary<string, Game> m_games = new Dictionary<string, Game>();
		readonly Dictionary<int, (User u, IPEndPoint ep)> m_title = new Dictionary<int, (User, IPEndPoint)>();
		readonly List<Post> m_posts = new List<Post>();
		readonly Dictionary<string, string> m_invitations = new Dictionary<string, string>();
		readonly List<JsonObject> m_news = new List<JsonObject>();
		readonly List<DateTime> m_races = new List<DateTime>();
		int m_next_id;

		public string BaseUrl { get; }
		int TitlePort { get { return ((IPEndPoint)m_udp.Client.LocalEndPoint).Port; } }
		public bool StoreEnabled = true;

		/// <summary>Listens on the given port, or on a free one when none is given.</summary>
		public GameWebServer(int port = 0)
		{
			var probe = new TcpListener(IPAddress.Loopback, port);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			BaseUrl = "http://127.0.0.1:" + port + "/";
			m_http.Prefixes.Add(BaseUrl);
			m_http.Start();
			new Thread(http_loop) { IsBackground = true }.Start();
			new Thread(udp_loop) { IsBackground = true }.Start();
		}

		public void Dispose()
		{
			m_http.Close();
			m_udp.Close();
		}

		/// <summary>Publishes a news post; a new version of the same id replaces the old one.</summary>
		public void AddNews(int id, int version, int order, string title, string text)
		{
			lock (m_lock)
			{
				m_news.RemoveAll(n => (int)n["Id"] == id);
				m_news.Add(new JsonObject { ["Id"] = id, ["Version"] = version, ["Order"] = order, ["Title"] = title, ["Text"] = text });
			}
		}

		string new_id(string prefix) { return prefix + (++m_next_id); }
		/// <summary>The server's clock, which the race packets' sync point times are read in: the wall clock.</summary>
		long now_ms() { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }

		void http_loop()
		{
			while (true)
			{
				HttpListenerContext ctx;
				try { ctx = m_http.GetContext(); } catch (Exception) { return; }
				int code; JsonNode reply;
				try
				{
					string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
					JsonNode req = body.Length > 0 ? JsonNode.Parse(body) : null;
					lock (m_lock) (code, reply) = route(ctx.Request, req);
				}
				catch (Exception e) { code = 400; reply = error(e.Message); }
				byte[] data = Encoding.UTF8.GetBytes((reply ?? new JsonObject()).ToJsonString());
				ctx.Response.StatusCode = code;
				ctx.Response.ContentType = "application/json";
				try { ctx.Response.OutputStream.Write(data, 0, data.Length); ctx.Response.Close(); } catch (Exception) { }
			}
		}

		static JsonObject error(string msg) { return new JsonObject { ["error"] = msg }; }
		static (int, JsonNode) ok(JsonNode n = null) { return (200, n ?? new JsonObject()); }
		static (int, JsonNode) fail(int code, string msg) { return (code, error(msg)); }

		(int, JsonNode) route(HttpListenerRequest r, JsonNode req)
		{
			string[] p = r.Url.AbsolutePath.Trim('/').Split('/');
			var q = r.QueryString;
			string[] keys = q.GetValues("val") ?? new string[0];
			bool post = r.HttpMethod == "POST";
			// Sign-in, the newsfeed and analytics need no session; analytics are not kept.
			if (post && p.Length == 1 && p[0] == "user") return login(req);
			if (p[0] == "newsfeed") return newsfeed(p);
			if (p[0] == "analytics") return ok();

			User me = null;
			string token = r.Headers["X-Dornemex-Token"];
			if (token != null) me = m_users.Values.FirstOrDefault(u => u.token == token);
			if (me == null) return fail(403, "Not signed in.");

			switch (p[0])
			{
				case "auth": case "info": return ok();
				case "user": merge(me.config, req["config"]); return ok();
				case "stats": return stats(q["category"]);
				case "leaderboard": return leaderboard(me, p, req, q);
				case "invitation":
					if (p[1] == "send") { foreach (var id in req["platform_user_ids"].AsArray()) m_invitations[new_id("inv")] = (string)id; return ok(); }
					return m_invitations.Remove((string)req["invitation_id"]) ? ok() : fail(404, "No such invitation.");
				case "game": return game(me, p, req, q, keys, post);
			}
			return fail(404, "No such route.");
		}

		(int, JsonNode) login(JsonNode req)
		{
			string puid = (string)req?["platform_user_id"];
			if (string.IsNullOrEmpty(puid)) return fail(400, "No platform user.");
			var u = new User { sid = new_id("u"), token = Guid.NewGuid().ToString("N"), platform_user_id = puid, name = (string)req["name"] ?? "" };
			m_users[u.sid] = u;
			return ok(new JsonObject { ["dornemex_token"] = u.token, ["session_id"] = u.sid });
		}

		(int, JsonNode) newsfeed(string[] p)
		{
			if (p[1] == "list")
				return ok(new JsonObject
				{
					["is_store_enabled"] = StoreEnabled, ["is_ps4_store_enabled"] = true,
					["version"] = new JsonArray(m_news.Select(n => (JsonNode)new JsonObject { ["Id"] = (int)n["Id"], ["Version"] = (int)n["Version"] }).ToArray())
				});
			var item = m_news.FirstOrDefault(n => (int)n["Id"] == int.Parse(p[1]));
			return item == null ? fail(404, "No such post.") : ok(new JsonObject { ["post"] = item.DeepClone() });
		}

		static void merge(Dictionary<string, string> dst, JsonNode cfg)
		{
			if (cfg == null) return;
			foreach (var kv in cfg.AsObject()) dst[kv.Key] = (string)kv.Value;
		}

		static float lb_score(IEnumerable<Post> l, bool laptime) { return laptime ? l.Min(x => x.val) : l.Sum(x => x.val); }

		(int, JsonNode) leaderboard(User me, string[] p, JsonNode req, System.Collections.Specialized.NameValueCollection q)
		{
			if (req != null)
			{
				foreach (var post in req["posts"].AsArray())
					m_posts.Add(new Post { name = (string)post["name"], user_id = me.platform_user_id, display_name = me.name, val = (float)post["val"], at = DateTime.UtcNow });
				return ok();
			}
			string board = p[1];
			TimeSpan span;
			switch (p[2])
			{
				case "hourly": span = TimeSpan.FromHours(1); break;
				case "daily": span = TimeSpan.FromDays(1); break;
				case "weekly": span = TimeSpan.FromDays(7); break;
				case "alltime": span = TimeSpan.MaxValue; break;
				default: return fail(400, "Unknown kind.");
			}
			DateTime now = DateTime.UtcNow;
			// Lap-time boards keep each user's fastest lap, first place lowest; the others add up.
			bool laptime = board.Contains("._LAPTIME_.");
			var ranked = m_posts.Where(x => x.name == board && (span == TimeSpan.MaxValue || now - x.at < span))
				.GroupBy(x => x.user_id)
				.Select(g => new { g.Last().user_id, g.Last().display_name, val = lb_score(g, laptime) });
			ranked = laptime ? ranked.OrderBy(x => x.val) : ranked.OrderByDescending(x => x.val);
			var entries = ranked.Skip(int.Parse(q["start_at"] ?? "0")).Take(int.Parse(q["count"] ?? "10"))
				.Select(x => (JsonNode)new JsonObject { ["platform_user_id"] = x.user_id, ["display_name"] = x.display_name, ["val"] = x.val, ["is_verified_user"] = false });
			return ok(new JsonObject { ["entries"] = new JsonArray(entries.ToArray()) });
		}

		(int, JsonNode) stats(string category)
		{
			var games = m_games.Values.Where(g => g.category == category).ToList();
			m_races.RemoveAll(t => DateTime.UtcNow - t > TimeSpan.FromDays(1));
			return ok(new JsonObject
			{
				["active_players"] = games.Sum(g => g.users.Count), ["active_lobbies"] = games.Count,
				["races_in_last_24hours"] = m_races.Count, ["total_races"] = m_next_race
			});
		}
		int m_next_race;

		/// <summary>
		/// The lobby counts down once two users are in; at zero a round starts with everyone in it.
		/// It races once all have loaded (or after a minute), and goes to post-race once all have
		/// finished, then back to the lobby ten seconds later.
		/// </summary>
		void tick(Game g)
		{
			long now = now_ms();
			bool expired = g.timeout_at >= 0 && now >= g.timeout_at;
			switch (g.state)
			{
				case "lobby":
					if (g.users.Count < 2) g.timeout_at = -1;
					else if (g.timeout_at < 0) g.timeout_at = now + 60000;
					else if (expired)
					{
						g.round = new Round { id = new_id("r"), users = new List<User>(g.users) };
						g.state = "load_and_sync";
						g.rounds[g.round.id] = g.round;
						foreach (var u in g.users) u.best = -1;
						g.timeout_at = now + 60000;
						++m_next_race; m_races.Add(DateTime.UtcNow);
					}
					break;
				case "load_and_sync":
					if (expired || g.round.users.All(u => u.game != g || state_of(u) == "loaded_and_synced")) { g.state = "racing"; g.timeout_at = -1; }
					break;
				case "racing":
					if (g.round.users.All(u => u.game != g || state_of(u) == "finished")) { g.state = "postrace"; g.timeout_at = now + 10000; }
					break;
				case "postrace":
					if (expired) { g.state = "lobby"; g.timeout_at = -1; }
					break;
			}
		}

		static string state_of(User u) { return u.config.TryGetValue("c.state", out string s) ? s : null; }

		string game_field(Game g, string k)
		{
			switch (k)
			{
				case "s.state": return g.state;
				case "s.friendly_state": return g.state == "lobby" ? "In Lobby" : g.state == "postrace" ? "Post Race" : "Racing";
				case "s.round_id": return g.round?.id ?? "";
				case "s.state_timeout": return (g.timeout_at < 0 ? -20 : Math.Max(0, g.timeout_at - now_ms())).ToString();
				case "s.master_user_id": return g.master?.sid ?? "";
				case "s.master_name": return g.master?.name ?? "";
				case "s.master_is_verified": return "false";
			}
			return g.config.TryGetValue(k, out string v) ? v : null;
		}

		JsonObject game_info(Game g, string[] keys)
		{
			return new JsonObject
			{
				["id"] = g.id,
				["srv"] = new JsonObject { ["users"] = g.users.Count, ["cap"] = g.cap },
				["fields"] = new JsonArray(keys.Select(k => (JsonNode)game_field(g, k)).ToArray())
			};
		}

		static JsonObject user_info(User u, string[] keys)
		{
			return new JsonObject
			{
				["user"] = new JsonObject { ["user"] = u.sid, ["idx"] = u.idx },
				["fields"] = new JsonArray(keys.Select(k => (JsonNode)(k == "s.name" ? u.name : k == "s.platform_user_id" ? u.platform_user_id
					: k == "s.is_verified" ? "false" : k == "s.sort_val" ? (u.best > 0 ? u.best.ToString(System.Globalization.CultureInfo.InvariantCulture) : "")
					: u.config.TryGetValue(k, out string v) ? v : null)).ToArray())
			};
		}

		static JsonObject user_list(IEnumerable<User> l, string[] keys)
		{
			return new JsonObject { ["users"] = new JsonArray(l.OrderBy(u => u.idx).Select(u => (JsonNode)user_info(u, keys)).ToArray()) };
		}

		void leave(User u)
		{
			Game g = u.game;
			if (g == null) return;
			g.users.Remove(u);
			u.game = null;
			u.idx = 0;
			foreach (var k in m_title.Where(t => t.Value.u == u).Select(t => t.Key).ToList()) m_title.Remove(k);
			if (g.master == u) g.master = g.users.FirstOrDefault();
			if (g.users.Count == 0) m_games.Remove(g.id);
		}

		(int, JsonNode) game(User me, string[] p, JsonNode req, System.Collections.Specialized.NameValueCollection q, string[] keys, bool post)
		{
			if (p.Length == 1 && post)
			{
				var ng = new Game { id = new_id("g"), category = (string)req["category"], cap = (int)req["backend"]["capacity"], master = me };
				merge(ng.config, req["config"]);
				m_games[ng.id] = ng;
				return ok(new JsonObject { ["id"] = ng.id });
			}
			if (p.Length == 1)
			{
				// Only lobbies of the category that have not started a round are listed.
				var list = m_games.Values.Where(x => { tick(x); return x.category == q["category"] && x.state == "lobby"; })
					.Skip(int.Parse(q["start_idx"] ?? "0")).Take(int.Parse(q["max_results"] ?? "10"));
				return ok(new JsonObject { ["games"] = new JsonArray(list.Select(x => (JsonNode)game_info(x, keys)).ToArray()) });
			}
			if (!m_games.TryGetValue(p[1], out Game g)) return fail(404, "No such game.");
			tick(g);
			string op = p.Length > 2 ? p[2] : null;
			switch (op)
			{
				case null:
					if (!post) return ok(new JsonObject { ["games"] = new JsonArray(game_info(g, keys)) });
					merge(g.config, req["config"]);
					return ok();
				case "add_user":
					if (g.users.Count >= g.cap) return fail(409, "The lobby is full.");
					leave(me);
					me.idx = Enumerable.Range(1, g.cap).First(i => g.users.All(u => u.idx != i));
					me.game = g;
					me.config.Remove("c.state");
					g.users.Add(me);
					if (g.master == null) g.master = me;
					int key;
					do key = Random.Shared.Next(1, int.MaxValue); while (m_title.ContainsKey(key));
					m_title[key] = (me, null);
					return ok(new JsonObject { ["game_id"] = g.id, ["host"] = "127.0.0.1", ["port"] = TitlePort, ["key"] = key });
				case "del_user":
					User who = p.Length > 3 ? g.users.FirstOrDefault(u => u.sid == p[3]) : me;
					if (who == null || who.game != g) return fail(404, "Not in this lobby.");
					leave(who);
					return ok();
				case "users": return ok(user_list(g.users, keys));
				case "round":
					if (!g.rounds.TryGetValue(p[3], out Round rd)) return fail(404, "No such round.");
					if (p.Length == 4) return ok(new JsonObject { ["games"] = new JsonArray(game_info(g, keys)) });
					if (p[4] == "participants") return ok(user_list(rd.users, keys));
					// A posted score: the user's best lap is the sort value.
					float lap = (float)req["data"]["laptime"];
					if (lap > 0 && (me.best < 0 || lap < me.best)) me.best = lap;
					return ok();
			}
			return fail(404, "No such route.");
		}

		/// <summary>
		/// Title datagrams are [kind][key int32][payload]. A ping (1) carrying the client's clock is
		/// answered with [1][client ms][server ms]; data (2) goes to the other users of the game.
		/// </summary>
		void udp_loop()
		{
			while (true)
			{
				IPEndPoint from = null;
				byte[] d;
				try { d = m_udp.Receive(ref from); } catch (ObjectDisposedException) { return; } catch (SocketException) { continue; }
				if (d.Length < 5) continue;
				int key = BitConverter.ToInt32(d, 1);
				lock (m_lock)
				{
					if (!m_title.TryGetValue(key, out var t)) continue;
					m_title[key] = (t.u, from);
					if (d[0] == 1 && d.Length >= 9)
					{
						byte[] r = new byte[9];
						r[0] = 1;
						Array.Copy(d, 5, r, 1, 4);
						BitConverter.GetBytes((uint)now_ms()).CopyTo(r, 5);
						m_udp.Send(r, r.Length, from);
					}
					else if (d[0] == 2)
					{
						byte[] r = new byte[d.Length - 4];
						r[0] = 2;
						Array.Copy(d, 5, r, 1, d.Length - 5);
						foreach (var o in m_title.Values.Where(o => o.u != t.u && o.u.game == t.u.game && o.ep != null)) m_udp.Send(r, r.Length, o.ep);
					}
				}
			}
		}
	}
}
