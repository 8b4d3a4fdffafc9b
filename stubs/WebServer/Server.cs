// Stand-in for the game's PHP web back end: an HttpListener on 127.0.0.1 that answers the *.php
// GET requests the scripts send to ConnectionInfo.RootServerDir (http://127.0.0.1:PORT/game/).
// Every answer is HTTP 200 and is computed from the query and the state in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace WebServer
{
    public class Server
    {
        public const int HostAccountId = 1980001;
        public const string HostAccountSerial = "YOUR_DEVICE_SERIAL";

        public int Port { get; private set; }
        /// <summary>Root of the endpoints, like http://127.0.0.1:PORT/game/.</summary>
        public string Url { get { return "http://127.0.0.1:" + Port + "/game/"; } }
        public string Secret;

        public Settings Settings;
        public List<FeedItem> Feed;
        public Dictionary<int, Account> Accounts = new Dictionary<int, Account>();
        public Dictionary<int, Planet> Planets = new Dictionary<int, Planet>();
        public List<Lease> Leases = new List<Lease>();
        public List<Defeat> Defeats = new List<Defeat>();
        public List<Revenge> Revenges = new List<Revenge>();

        /// <summary>Held while a request is answered; hold it to change the state while the server runs.</summary>
        public readonly object Sync = new object();
        /// <summary>Called with one line per request.</summary>
        public Action<string> Log;

        HttpListener listener;
        int nextPlanetId = 1, nextDefeatId = 1, nextRevengeId = 1;
        static readonly byte[] AvatarPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        public Server(string secret, Settings settings, List<FeedItem> feed)
        {
            Secret = secret ?? "";
            Settings = settings;
            Feed = feed;
            // The account Load_game signs in with when AutoSetupHost is set (the server build).
            Account host = NewAccount(HostAccountId, HostAccountSerial, "", "NOtSet");
            Accounts[host.Id] = host;
        }

        /// <summary>
        /// Starts on 127.0.0.1:port (0 picks a free port). settings.json and feed.json are read from
        /// beside the assembly unless paths are given.
        /// </summary>
        public static Server Start(int port, string secret, string settingsPath = null, string feedPath = null)
        {
            var server = new Server(secret, Settings.Load(settingsPath ?? Beside("settings.json")),
                                    FeedItem.Load(feedPath ?? Beside("feed.json")));
            server.Listen(port);
            return server;
        }

        static string Beside(string file)
        {
            string path = Path.Combine(AppContext.BaseDirectory, file);
            if (File.Exists(path)) return path;
            return Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location) ?? ".", file);
        }

        public void Listen(int port)
        {
            for (int attempt = 0; ; attempt++)
            {
                int p = port > 0 ? port : FreePort();
                var l = new HttpListener();
                l.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try { l.Start(); }
                catch (HttpListenerException) { l.Close(); if (port > 0 || attempt >= 5) throw; continue; }
                listener = l;
                Port = p;
                break;
            }
            var thread = new Thread(Loop) { IsBackground = true, Name = "WebServer" };
            thread.Start();
        }

        static int FreePort()
        {
            var t = new TcpListener(IPAddress.Loopback, 0);
            t.Start();
            int p = ((IPEndPoint)t.LocalEndpoint).Port;
            t.Stop();
            return p;
        }

        public void Stop()
        {
            var l = listener;
            listener = null;
            if (l == null) return;
            try { l.Stop(); l.Close(); } catch (ObjectDisposedException) { }
        }

        void Loop()
        {
            var l = listener;
            while (l != null && l.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = l.GetContext(); }
                catch (Exception) { break; }
                ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            string raw = ctx.Request.RawUrl ?? "/";
            int status = 200;
            string answer;
            byte[] body;
            string type = "text/plain; charset=utf-8";
            try
            {
                int qi = raw.IndexOf('?');
                string path = qi < 0 ? raw : raw.Substring(0, qi);
                string query = qi < 0 ? "" : raw.Substring(qi + 1);
                string name = path.StartsWith("/game/", StringComparison.Ordinal) ? path.Substring(6) : "";
                if (name == "avatar.png")
                {
                    answer = "(png)";
                    body = AvatarPng;
                    type = "image/png";
                }
                else
                {
                    lock (Sync) answer = Answer(name, new Query(query));
                    if (answer == null) { status = 404; answer = "Not found"; }
                    body = Encoding.UTF8.GetBytes(answer);
                }
            }
            catch (Exception e)
            {
                status = 500;
                answer = "Stand-in error: " + e.Message;
                body = Encoding.UTF8.GetBytes(answer);
            }
            try
            {
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = type;
                ctx.Response.ContentLength64 = body.Length;
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.OutputStream.Close();
            }
            catch (Exception) { }
            var log = Log;
            if (log != null)
                log("GET " + Regex.Replace(raw, "Authentication=[^&]*", "Authentication=***") + " -> " + (status != 200 ? status + " " : "") + (answer.Length > 120 ? answer.Substring(0, 120) + "..." : answer));
        }

        /// <summary>The query string as the PHP scripts would see it: empty pairs skipped, values URL-decoded.</summary>
        class Query
        {
            readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.Ordinal);
            readonly Dictionary<string, string> raws = new Dictionary<string, string>(StringComparer.Ordinal);

            public Query(string query)
            {
                foreach (string pair in query.Split('&'))
                {
                    if (pair.Length == 0) continue;
                    int e = pair.IndexOf('=');
                    string k = WebUtility.UrlDecode(e < 0 ? pair : pair.Substring(0, e));
                    string v = e < 0 ? "" : pair.Substring(e + 1);
                    raws[k] = v;
                    values[k] = WebUtility.UrlDecode(v);
                }
            }

            public bool Has(string k) { return values.ContainsKey(k); }
            public string this[string k] { get { string v; return values.TryGetValue(k, out v) ? v : null; } }
            public string Raw(string k) { string v; return raws.TryGetValue(k, out v) ? v : null; }
            public bool Is(string k, string v) { return string.Equals(this[k], v, StringComparison.OrdinalIgnoreCase); }
            public long Long(string k) { return Number(this[k]); }
            public int Int(string k) { return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, Long(k))); }
        }

        static long Number(string s)
        {
            if (s == null) return 0;
            long v;
            if (long.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out v)) return v;
            double d;
            if (double.TryParse(s.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out d)
                && !double.IsNaN(d) && !double.IsInfinity(d) && Math.Abs(d) < long.MaxValue)
                return (long)Math.Round(d);
            return 0;
        }

        string Answer(string name, Query q)
        {
            switch (name)
            {
                case "LoadGameSettings.php": return LoadGameSettings(q);
                case "CreateNewAccount.php": return CreateNewAccount(q);
                case "GetUseInfo.php": return GetUseInfo(q);
                case "getFeed.php": return GetFeed(q);
                case "LoadDefeated.php": return LoadDefeated(q);
                case "LoadStrongest.php": return LoadStrongest(q);
                case "AboutUser.php": return AboutUser(q);
                case "CheckUserAndPlanetForRevenge.php": return CheckUserAndPlanetForRevenge(q);
                case "JoinBattle.php": return JoinBattle(q);
                case "LoadAvailablePlanets.php": return LoadAvailablePlanets(q);
                case "AddEnergy.php": return AddEnergy(q);
                case "ports.php": return Authorized(q) ? Ports(q) : "Refused";
                case "UpdateAvailabePlanets.php": return Authorized(q) ? UpdateAvailabePlanets(q) : "Refused";
                case "User.php": return Authorized(q) ? UserPhp(q) : "Refused";
                case "GetCommands.php": return Authorized(q) ? GetCommands(q) : "Refused";
                default: return null;
            }
        }

        bool Authorized(Query q)
        {
            return q["Authentication"] == Secret || q.Raw("Authentication") == Secret;
        }

        // ---------------------------------------------------------------- state helpers

        DateTime Now { get { return DateTime.Now; } }

        public Account GetAccount(int id)
        {
            lock (Sync) { Account a; return Accounts.TryGetValue(id, out a) ? a : null; }
        }

        /// <summary>A new guest account: the next id and a fresh 50-character serial of letters and digits.</summary>
        public Account CreateAccount(string country, string platform)
        {
            lock (Sync)
            {
                int id = Accounts.Count == 0 ? HostAccountId : Accounts.Keys.Max() + 1;
                Account a = NewAccount(id, RandomSerial(), country, platform);
                Accounts[id] = a;
                return a;
            }
        }

        Account NewAccount(int id, string serial, string country, string platform)
        {
            DateTime now = Now;
            return new Account
            {
                Id = id, Serial = serial, Country = country ?? "", Platform = platform ?? "",
                Energy = Settings.NewAccountEnergy, CreatedAt = now, LastSeen = now, CollectDay = now.Date
            };
        }

        static string RandomSerial()
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            var sb = new StringBuilder();
            for (int i = 0; i < 50; i++) sb.Append(chars[RandomNumberGenerator.GetInt32(chars.Length)]);
            return sb.ToString();
        }

        /// <summary>Queues a close command for a planet; GetCommands.php delivers it once. False if no such planet.</summary>
        public bool SetCloseCommand(int planetId, int closeAfterDelay = -1)
        {
            lock (Sync)
            {
                Planet p;
                if (!Planets.TryGetValue(planetId, out p)) return false;
                p.CloseRequested = true;
                p.CloseDelivered = false;
                p.CloseAfterDelay = closeAfterDelay >= 0 ? closeAfterDelay : Settings.CloseAfterDelay;
                return true;
            }
        }

        Account Find(string id, string serial)
        {
            Account a;
            if (!Accounts.TryGetValue((int)Number(id), out a) || serial == null || a.Serial != serial) return null;
            return a;
        }

        Account ById(long id) { Account a; return Accounts.TryGetValue((int)id, out a) ? a : null; }

        public bool Alive(Planet p)
        {
            return p != null && !p.Removed &&
                   (Settings.PlanetTimeoutSeconds <= 0 || (Now - p.LastHeartbeat).TotalSeconds <= Settings.PlanetTimeoutSeconds);
        }

        Planet AlivePlanet(long id) { Planet p; return Planets.TryGetValue((int)id, out p) && Alive(p) ? p : null; }

        int PlayingOn(Account a) { return a.PlanetId > 0 && AlivePlanet(a.PlanetId) != null ? a.PlanetId : 0; }

        bool Online(Account a)
        {
            return a != null && ((Now - a.LastSeen).TotalSeconds <= Settings.OnlineWindowSeconds || PlayingOn(a) > 0);
        }

        int Players(Planet p) { return Accounts.Values.Count(a => a.PlanetId == p.Id); }

        int Today(Account a) { return a.CollectDay == Now.Date ? a.CollectToday : 0; }

        long TopAll() { return Accounts.Values.Select(a => a.Balls).DefaultIfEmpty(0).Max(); }
        int TopToday() { return Accounts.Values.Select(a => Today(a)).DefaultIfEmpty(0).Max(); }
        int RankAll(Account a) { return 1 + Accounts.Values.Count(x => x.Balls > a.Balls); }
        int RankToday(Account a) { return 1 + Accounts.Values.Count(x => Today(x) > Today(a)); }
        static long Stars(long mine, long top) { return top <= 0 ? 0 : Math.Max(0, Math.Min(5, (long)Math.Round(5.0 * mine / top))); }

        int Defeated(int id) { return Defeats.Count(d => d.VictimId == id); }
        int DefeatCount(int id) { return Defeats.Count(d => d.KillerId == id); }
        int RevengeIn(int id) { return Revenges.Count(r => r.TargetId == id); }
        int RevengeOut(int id) { return Revenges.Count(r => r.AvengerId == id); }

        string Picture(Account a) { return Url + "avatar.png?u=" + a.Id; }
        static string Time(DateTime t) { return t.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }

        /// <summary>LocalUserData: every field a string.</summary>
        string UserJson(Account a)
        {
            return new Json()
                .Str("global_id", a.Id).Text("NickName", a.NickName).Str("Energy", a.Energy)
                .Str("fb_id", a.FbId).Text("FbUserName", a.FbUserName).Str("FbPictureurl", Picture(a))
                .Str("DeviceIdSerial", a.Serial).Text("country", a.Country).Text("city", a.City)
                .Text("WinMsg", a.WinMsg).Text("LoseMsg", a.LoseMsg)
                .Str("Balls", a.Balls).Str("collectToday", Today(a)).Str("Battles", a.Battles)
                .Str("BestRank", a.BestRank).Str("PlayingTime", a.PlayingTime)
                .Str("defeated", Defeated(a.Id)).Str("RevengeIn", RevengeIn(a.Id))
                .Str("defeat", DefeatCount(a.Id)).Str("RevengeOut", RevengeOut(a.Id))
                .Str("Rating_Today_Ofballs", RankToday(a)).Str("Rating_AllTime_Ofballs", RankAll(a))
                .Str("Rating_Today_Stars", Stars(Today(a), TopToday())).Str("Rating_AllTime_Stars", Stars(a.Balls, TopAll()))
                .Str("TopBallsToday", TopToday()).Str("TopBallsAllTime", TopAll())
                .ToString();
        }

        // ---------------------------------------------------------------- endpoints

        string LoadGameSettings(Query q)
        {
            if (!q.Is("Load", "true")) return "Bad request";
            var j = new Json();
            foreach (var kv in Settings.Row) j.Str(kv.Key, kv.Value);
            return j.ToString();
        }

        string CreateNewAccount(Query q)
        {
            if (!q.Is("CreateGuestAccount", "true")) return "Bad request";
            return UserJson(CreateAccount(q["country"], q["platform"]));
        }

        string GetUseInfo(Query q)
        {
            if (q["RequestBy"] == "server") return ServerUserInfo(q);
            if (q["RequestBy"] != "client") return "Bad request";
            if (q.Is("LoadGame", "true"))
            {
                var markers = new List<string>();
                if (Settings.Maintenance) markers.Add("ShowServerMaintenance");
                if (q.Has("CurrentClientVersion") && q.Long("CurrentClientVersion") < Settings.CurrentVersion) markers.Add("ShowUpgradeVersionMsg");
                if (markers.Count > 0) return string.Join(" ", markers);
                Account a = Find(q["UserId"], q["UserSerial"]);
                if (a == null) return "Unknown account";
                a.LastSeen = Now;
                return UserJson(a);
            }
            if (q.Is("Reload", "true"))
            {
                Account a = Find(q["UserId"], q["UserSerial"]);
                if (a == null) return "Unknown account";
                // The match report (User.php Disconnected) of the planet the player was on has not come yet.
                if (PlayingOn(a) > 0) return "UserProcessing";
                a.LastSeen = Now;
                return UserJson(a);
            }
            return "Bad request";
        }

        /// <summary>UserServerData: global_id and Energy are numbers; both error fields always present.</summary>
        string ServerUserInfo(Query q)
        {
            Account a = Find(q["UserId"], q["UserSerial"]);
            string error = a == null ? "Unknown account" : AlivePlanet(q.Long("palnetID")) == null ? "Unknown planet" : "";
            if (error != "") a = new Account { Serial = "" };
            return new Json().Num("global_id", a.Id).Num("Energy", a.Energy)
                .Text("NickName", a.NickName).Text("WinMsg", a.WinMsg).Text("LoseMsg", a.LoseMsg)
                .Str("IapIds", "").Str("UserInfoError", error).Str("MysqliError", "").ToString();
        }

        string GetFeed(Query q)
        {
            if (!q.Is("get", "true")) return "Bad request";
            var rows = Feed.Where(f => f.visible == 1).OrderByDescending(f => f.priority)
                .Select(f => new Json().Num("id", f.id).Text("type", f.type).Num("visible", f.visible)
                                       .Text("text", f.text).Num("priority", f.priority).ToString());
            return "[" + string.Join(",", rows) + "]";
        }

        string LoadDefeated(Query q)
        {
            int me = q.Int("global_id");
            bool today = q["orderby"] == "Today";
            var rows = Defeats.Where(d => d.VictimId == me && (!today || d.At.Date == Now.Date))
                .GroupBy(d => d.KillerId)
                .Select(g => new { Killer = g.Key, Count = g.Count(), Last = g.OrderByDescending(d => d.Id).First() })
                .OrderByDescending(x => x.Count).ThenByDescending(x => x.Last.Id).Take(4)
                .Select(x =>
                {
                    Account k = ById(x.Killer);
                    return new Json().Str("id", x.Last.Id).Str("defeatedId", me).Str("byId", x.Killer)
                        .Str("isOnline", Online(k) ? 1 : 0).Str("DefeatedCount", x.Count).Str("time", Time(x.Last.At))
                        .Text("NickName", k == null ? "" : k.NickName).ToString();
                }).ToList();
            return rows.Count == 0 ? "00000" : "[" + string.Join(",", rows) + "]";
        }

        string LoadStrongest(Query q)
        {
            if (!q.Is("Load", "true")) return "Bad request";
            string country = q["Country"];
            var rows = Accounts.Values.Where(a => Today(a) > 0 && (country == null || a.Country == country))
                .OrderByDescending(a => Today(a)).ThenBy(a => a.Id).Take(4)
                .Select(a => new Json().Str("global_id", a.Id).Str("Utable", "").Text("NickName", a.NickName)
                    .Str("Balls", a.Balls).Text("country", a.Country).Str("collectToday", Today(a)).ToString())
                .ToList();
            return rows.Count == 0 ? "00000" : "[" + string.Join(",", rows) + "]";
        }

        /// <summary>The short and the full form get the same answer: the union of both field sets.</summary>
        string AboutUser(Query q)
        {
            Account e = ById(q.Long("EnemyId"));
            if (e == null) return "User not found";
            int me = q.Int("UserId");
            int planet = PlayingOn(e);
            return new Json()
                .Str("global_id", e.Id).Str("Utable", "").Text("NickName", e.NickName)
                .Str("online", Online(e) ? 1 : 0).Str("JoinPlanetId", planet).Str("playing", planet > 0 ? 1 : 0)
                .Str("DefeatedMe", Defeats.Count(d => d.VictimId == me && d.KillerId == e.Id))
                .Str("DefeatedHim", Defeats.Count(d => d.VictimId == e.Id && d.KillerId == me))
                .Str("FbPictureurl", Picture(e)).Text("country", e.Country)
                .Str("CreateAt", Time(e.CreatedAt)).Str("LastSeen", Time(e.LastSeen)).Str("Battles", e.Battles)
                .Str("DefeatedIn", Defeated(e.Id)).Str("DefeatedOut", DefeatCount(e.Id))
                .Str("RevengeIn", RevengeIn(e.Id)).Str("RevengeOut", RevengeOut(e.Id))
                .Str("RevengeHim", Revenges.Count(r => r.AvengerId == e.Id && r.TargetId == me))
                .Str("RevengeMe", Revenges.Count(r => r.AvengerId == me && r.TargetId == e.Id))
                .Str("Balls", e.Balls).Str("collectToday", Today(e)).Str("PlayingTime", e.PlayingTime)
                .Str("Rating_AllTime_Stars", Stars(e.Balls, TopAll())).Str("Rating_Today_Stars", Stars(Today(e), TopToday()))
                .Str("TopBallsAllTime", TopAll()).Str("TopBallsToday", TopToday())
                .ToString();
        }

        string CheckUserAndPlanetForRevenge(Query q)
        {
            Account a = ById(q.Long("RevengeFromUserId"));
            int planetId = q.Int("PlanetId");
            if (a != null && planetId > 0 && PlayingOn(a) == planetId)
            {
                Planet p = Planets[planetId];
                return new Json().Str("UserStillThere", "yes").Str("IpAdress", p.Ip).Str("Port", p.Port).ToString();
            }
            return new Json().Str("UserStillThere", "no").Str("IpAdress", "").Str("Port", "0").ToString();
        }

        string JoinBattle(Query q)
        {
            if (q.Is("IsMsgUpdate", "true"))
            {
                Account a = Find(q["UserId"], q["UserSerial"]);
                if (a != null)
                {
                    if (q.Has("NickName")) a.NickName = q["NickName"];
                    if (q.Has("WinMsg")) a.WinMsg = q["WinMsg"];
                    if (q.Has("LoseMsg")) a.LoseMsg = q["LoseMsg"];
                    a.LastSeen = Now;
                }
            }
            var open = Planets.Values.Where(Alive).OrderBy(p => p.Id).ToList();
            if (q.Is("RandomPlanet", "true"))
            {
                if (open.Count == 0) return "NoPlanet";
                Planet free = open.Where(p => Players(p) < Settings.MaxPlayersPerPlanet).OrderBy(Players).FirstOrDefault();
                if (free == null) return "Deny";
                return new Json().Str("IpAdress", free.Ip).Num("Port", free.Port).ToString();
            }
            Planet chosen = open.FirstOrDefault(p => p.Ip == (q["Ip"] ?? "") && p.Port == q.Long("Port"));
            if (chosen == null) return "NoPlanet";
            return Players(chosen) >= Settings.MaxPlayersPerPlanet ? "Deny" : "Allow";
        }

        string LoadAvailablePlanets(Query q)
        {
            Account a = Find(q["UserId"], q["UserSerial"]);
            if (a != null) a.LastSeen = Now;
            long max = q.Long("MaxLoad");
            var rows = Planets.Values.Where(Alive).OrderBy(p => p.Id).Take(max > 0 ? (int)Math.Min(max, int.MaxValue) : int.MaxValue)
                .Select(p => new Json().Num("Id", p.Id).Str("IpAdress", p.Ip).Num("Port", p.Port).Num("Players", Players(p))
                    .Num("power", Accounts.Values.Where(x => x.PlanetId == p.Id).Sum(x => (long)x.SessionEnergy))
                    .Num("balls", p.Balls).Str("StartAt", Time(p.StartedAt)).ToString())
                .ToList();
            return rows.Count == 0 ? "No Planets" : "[" + string.Join(",", rows) + "]";
        }

        /// <summary>Answers the new total energy, or LimitReached once energy is at StopRewardingEnergyAfter.</summary>
        string AddEnergy(Query q)
        {
            Account a = Find(q["UserId"], q["Serial"]);
            if (a == null) return "Unknown account";
            string by = q["RewadedBy"];
            int reward = by == "video" ? Settings.Int("RewadedVideoEnergyVal") : by == "linkfb" ? Settings.Int("RewadedFbLinkEnergyVal") : -1;
            if (reward < 0) return "Unknown reward";
            if (a.Energy >= Settings.Int("StopRewardingEnergyAfter")) return "LimitReached";
            a.Energy += reward;
            a.LastSeen = Now;
            return a.Energy.ToString(CultureInfo.InvariantCulture);
        }

        string Ports(Query q)
        {
            if (!q.Is("GetAvailblePort", "true")) return "Bad request";
            string ip = q["Ip"] ?? "";
            DateTime now = Now;
            Leases.RemoveAll(l => Settings.PlanetTimeoutSeconds > 0 && (now - l.At).TotalSeconds > Settings.PlanetTimeoutSeconds);
            for (int port = Settings.PortMin; port <= Settings.PortMax; port++)
            {
                bool busy = Leases.Any(l => l.Ip == ip && l.Port == port)
                         || Planets.Values.Any(p => Alive(p) && p.Ip == ip && p.Port == port);
                if (busy) continue;
                Leases.Add(new Lease { Ip = ip, Port = port, At = now });
                return port.ToString(CultureInfo.InvariantCulture);
            }
            return "AllPortbussy";
        }

        string UpdateAvailabePlanets(Query q)
        {
            if (q.Is("Add", "true"))
            {
                string ip = q["Ip"] ?? "";
                int port = q.Int("Port");
                // A planet already registered on this address is replaced by the new one.
                foreach (Planet old in Planets.Values.Where(p => !p.Removed && p.Ip == ip && p.Port == port).ToList()) RemovePlanet(old);
                Leases.RemoveAll(l => l.Ip == ip && l.Port == port);
                var planet = new Planet { Id = nextPlanetId++, Ip = ip, Port = port, Pid = q.Int("PidID"), StartedAt = Now, LastHeartbeat = Now };
                Planets[planet.Id] = planet;
                return planet.Id.ToString(CultureInfo.InvariantCulture);
            }
            if (q.Is("RemovePlanet", "true"))
            {
                Planet p;
                if (!Planets.TryGetValue(q.Int("PlanetID"), out p)) return "Unknown planet";
                RemovePlanet(p);
                return "OK";
            }
            return "Bad request";
        }

        void RemovePlanet(Planet p)
        {
            p.Removed = true;
            foreach (Account a in Accounts.Values.Where(a => a.PlanetId == p.Id)) { a.PlanetId = 0; a.SessionEnergy = 0; }
        }

        string UserPhp(Query q)
        {
            if (q.Is("JoinPlanet", "true"))
            {
                Account a = ById(q.Long("UserId"));
                Planet p = AlivePlanet(q.Long("PalnetId"));
                if (a == null) return "Unknown account";
                if (p == null) return "Unknown planet";
                a.PlanetId = p.Id;
                a.JoinedAt = Now;
                a.SessionEnergy = a.Energy;
                a.LastSeen = Now;
                p.LastHeartbeat = Now;
                return "OK";
            }
            if (q.Is("Disconnected", "true"))
            {
                Account a = ById(q.Long("UserId"));
                if (a == null) return "Unknown account";
                DateTime now = Now;
                long balls = q.Long("CollectedBalls");
                a.Energy = (int)Math.Max(0, a.Energy + q.Long("HisNewEnergy") - q.Long("HISInitEnergy"));
                a.Balls = Math.Max(0, a.Balls + balls);
                if (a.CollectDay != now.Date) { a.CollectDay = now.Date; a.CollectToday = 0; }
                a.CollectToday += (int)Math.Max(0, balls);
                a.Battles++;
                a.PlayingTime += Math.Max(0, q.Long("PlayingTime"));
                Planet p;
                if (Planets.TryGetValue(q.Int("planetid"), out p)) { p.Balls += balls; p.LastHeartbeat = now; }
                int killer = q.Int("DefeatedBy");
                if (killer > 0 && killer != a.Id)
                {
                    // The killer takes revenge if this player had beaten him before and he had not avenged it yet.
                    Defeat earlier = Defeats.FirstOrDefault(d => d.VictimId == killer && d.KillerId == a.Id && !d.Avenged);
                    if (earlier != null)
                    {
                        earlier.Avenged = true;
                        Revenges.Add(new Revenge { Id = nextRevengeId++, AvengerId = killer, TargetId = a.Id, At = now });
                    }
                    Defeats.Add(new Defeat { Id = nextDefeatId++, VictimId = a.Id, KillerId = killer, PlanetId = p == null ? 0 : p.Id, At = now });
                }
                a.PlanetId = 0;
                a.SessionEnergy = 0;
                a.LastSeen = now;
                int rank = RankAll(a);
                if (a.BestRank == 0 || rank < a.BestRank) a.BestRank = rank;
                return "OK";
            }
            return "Bad request";
        }

        /// <summary>Each poll is the planet's heartbeat; a queued close is answered once, then NoCommand.</summary>
        string GetCommands(Query q)
        {
            if (q["GetCommands"] != "CanIClose") return "Bad request";
            Planet p;
            if (q["IdentityType"] == "ByPlanetID") Planets.TryGetValue(q.Int("planetid"), out p);
            else p = Planets.Values.Where(x => !x.Removed && x.Pid == q.Int("PidId")).OrderByDescending(x => x.Id).FirstOrDefault();
            if (p == null) return "NoCommand";
            p.LastHeartbeat = Now;
            if (p.CloseRequested && !p.CloseDelivered)
            {
                p.CloseDelivered = true;
                return new Json().Num("Close", 1).Num("CloseAfterDelay", p.CloseAfterDelay).ToString();
            }
            return "NoCommand";
        }
    }
}
