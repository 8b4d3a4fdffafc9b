// Stand-in for the game's PHP web back end: the state it keeps in memory (settings row, accounts,
// planets, port leases, defeats, revenges, feed) and the small JSON writer its answers use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace WebServer
{
    /// <summary>settings.json: the row LoadGameSettings.php answers (all strings) and the stand-in's knobs.</summary>
    public class Settings
    {
        public Dictionary<string, string> Row = new Dictionary<string, string>();
        public int NewAccountEnergy = 400;
        public int MaxPlayersPerPlanet = 10;
        public int PortMin = 7777;
        public int PortMax = 7876;
        /// <summary>A planet with no request from its server for this long is treated as gone (0: never).</summary>
        public int PlanetTimeoutSeconds = 30;
        /// <summary>An account seen this recently (or playing on a planet) counts as online.</summary>
        public int OnlineWindowSeconds = 60;
        /// <summary>CloseAfterDelay sent with a close command when none is given.</summary>
        public int CloseAfterDelay = 0;

        /// <summary>Row "ShowServerMaintenance": "1" or "true" turns on the maintenance answer of the sign-in.</summary>
        public bool Maintenance
        {
            get { string v = Get("ShowServerMaintenance"); return v == "1" || string.Equals(v, "true", StringComparison.OrdinalIgnoreCase); }
            set { Row["ShowServerMaintenance"] = value ? "1" : "0"; }
        }

        /// <summary>Row "CurrentVersion": a client sending a lower CurrentClientVersion is told to upgrade.</summary>
        public int CurrentVersion
        {
            get { return Int("CurrentVersion"); }
            set { Row["CurrentVersion"] = value.ToString(CultureInfo.InvariantCulture); }
        }

        public string Get(string key) { string v; return Row.TryGetValue(key, out v) ? v : null; }

        public int Int(string key) { int v; return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; }

        public static Settings Load(string path)
        {
            return JsonSerializer.Deserialize<Settings>(File.ReadAllText(path), new JsonSerializerOptions { IncludeFields = true });
        }
    }

    public class Account
    {
        public int Id;
        public string Serial;
        public string Platform = "", Country = "", City = "";
        public string NickName = "", WinMsg = "", LoseMsg = "";
        public int Energy;
        public string FbId = "", FbUserName = "";
        public long Balls;
        public int CollectToday;
        public DateTime CollectDay;
        public int Battles;
        public int BestRank;
        public long PlayingTime;
        public DateTime CreatedAt, LastSeen;
        /// <summary>The planet the account plays on (User.php JoinPlanet), 0 when none.</summary>
        public int PlanetId;
        public DateTime JoinedAt;
        public int SessionEnergy;
    }

    /// <summary>A planet is a dedicated game server registered by UpdateAvailabePlanets.php?Add.</summary>
    public class Planet
    {
        public int Id;
        public string Ip = "";
        public int Port;
        public int Pid;
        public DateTime StartedAt, LastHeartbeat;
        public bool Removed;
        public long Balls;
        public bool CloseRequested, CloseDelivered;
        public int CloseAfterDelay;
    }

    public class Lease
    {
        public string Ip;
        public int Port;
        public DateTime At;
    }

    public class Defeat
    {
        public int Id, VictimId, KillerId, PlanetId;
        public DateTime At;
        public bool Avenged;
    }

    public class Revenge
    {
        public int Id, AvengerId, TargetId;
        public DateTime At;
    }

    /// <summary>A feed.json entry; field names are the ones FeedData reads.</summary>
    public class FeedItem
    {
        public int id;
        public string type = "";
        public int visible;
        public string text = "";
        public int priority;

        public static List<FeedItem> Load(string path)
        {
            return JsonSerializer.Deserialize<List<FeedItem>>(File.ReadAllText(path), new JsonSerializerOptions { IncludeFields = true });
        }
    }

    /// <summary>
    /// Writes one flat JSON object. Str escapes only what JSON needs. Text is for player or data-file
    /// text: everything but a-z, 0-9 and space becomes \uXXXX, so no marker the scripts test with
    /// Contains ("UserProcessing", "defeatedId", ...) and no splitter ("|", "},{", "[", "___") can
    /// appear in it.
    /// </summary>
    public class Json
    {
        readonly StringBuilder sb = new StringBuilder("{");

        Json Key(string k)
        {
            if (sb.Length > 1) sb.Append(',');
            sb.Append('"').Append(k).Append("\":");
            return this;
        }

        public Json Str(string k, string v) { Key(k); Quote(v, false); return this; }
        public Json Str(string k, long v) { return Str(k, v.ToString(CultureInfo.InvariantCulture)); }
        public Json Text(string k, string v) { Key(k); Quote(v, true); return this; }
        public Json Num(string k, long v) { Key(k); sb.Append(v.ToString(CultureInfo.InvariantCulture)); return this; }

        void Quote(string s, bool strict)
        {
            sb.Append('"');
            foreach (char c in s ?? "")
            {
                bool plain = strict ? (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == ' '
                                    : c >= 0x20 && c < 0x7f && c != '"' && c != '\\';
                if (plain) sb.Append(c); else sb.Append("\\u").Append(((int)c).ToString("x4"));
            }
            sb.Append('"');
        }

        public override string ToString() { return sb.ToString() + "}"; }
    }
}
