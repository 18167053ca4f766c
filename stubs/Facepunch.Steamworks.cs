// Stand-in for Facepunch.Steamworks 1.x and, behind it, the Steam client and Steam's servers,
// which are not rebuilt: only the members the game's scripts call. The signed-in user is the
// machine's user, who has no friends. What Steam's servers would hold (leaderboards, achievements,
// stats) is held once for the process, across the one Client there may be at a time; the
// achievements the app defines are read from achievements.txt, one id a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Facepunch.Steamworks
{
    public static class Config
    {
        /// <summary>Nothing to set up for a platform here.</summary>
        public static void ForUnity(string platform)
        {
        }
    }

    public class Client : IDisposable
    {
        public enum LeaderboardSortMethod { Ascending, Descending }
        public enum LeaderboardDisplayType { TimeMilliSeconds }

        internal static readonly string User = Environment.UserName;

        /// <summary>The boards waiting to be found or to have a score query answered.</summary>
        internal readonly List<Leaderboard> Pending = new List<Leaderboard>();

        /// <summary>The one client there may be at a time.</summary>
        public static Client Instance { get; private set; }
        public Achievements Achievements { get; } = new Achievements();
        public Stats Stats { get; } = new Stats();

        public Client(uint appId)
        {
            if (Instance != null)
                throw new InvalidOperationException("Only one Client may exist at a time");
            Instance = this;
        }

        public Leaderboard GetLeaderboard(string name, LeaderboardSortMethod sortMethod, LeaderboardDisplayType displayType)
        {
            var board = new Leaderboard(this, name, sortMethod);
            Pending.Add(board);
            return board;
        }

        /// <summary>Delivers what is pending: boards become valid and score queries are answered.</summary>
        public void Update()
        {
            foreach (var board in Pending)
                board.Deliver();
            Pending.Clear();
        }

        public void Dispose()
        {
            if (Instance == this)
                Instance = null;
        }
    }

    public class Leaderboard
    {
        public enum RequestType { Global, GlobalAroundUser, Friends }

        public class Entry
        {
            public int GlobalRank;
            public string Name;
            public int Score;
        }

        static readonly Dictionary<string, Dictionary<string, int>> Boards = new Dictionary<string, Dictionary<string, int>>();

        readonly Client client;
        readonly Dictionary<string, int> scores;
        readonly Client.LeaderboardSortMethod sortMethod;
        RequestType request;
        int start, end;

        public bool IsValid { get; private set; }
        public bool IsQuerying { get; private set; }
        public Entry[] Results { get; private set; }

        internal Leaderboard(Client client, string name, Client.LeaderboardSortMethod sortMethod)
        {
            this.client = client;
            if (!Boards.TryGetValue(name, out scores))
                Boards[name] = scores = new Dictionary<string, int>();
            this.sortMethod = sortMethod;
        }

        /// <summary>False, and nothing recorded, until the board is valid.</summary>
        public bool AddScore(bool onlyIfBeatsOldScore, int score)
        {
            if (!IsValid)
                return false;
            if (!onlyIfBeatsOldScore || !scores.TryGetValue(Client.User, out var old) || Beats(score, old))
                scores[Client.User] = score;
            return true;
        }

        /// <summary>Ranks from 1: Global asks for ranks start..end, GlobalAroundUser for the user's rank offset by them.</summary>
        public void FetchScores(RequestType request, int start, int end)
        {
            this.request = request;
            this.start = start;
            this.end = end;
            IsQuerying = true;
            client.Pending.Add(this);
        }

        bool Beats(int score, int old) => sortMethod == Client.LeaderboardSortMethod.Descending ? score > old : score < old;

        internal void Deliver()
        {
            IsValid = true;
            if (!IsQuerying)
                return;
            var ranked = (sortMethod == Client.LeaderboardSortMethod.Descending ? scores.OrderByDescending(s => s.Value) : scores.OrderBy(s => s.Value))
                .ThenBy(s => s.Key, StringComparer.Ordinal).ToList();
            var entries = ranked.Select((s, i) => new Entry { GlobalRank = i + 1, Name = s.Key, Score = s.Value });
            int user = ranked.FindIndex(s => s.Key == Client.User) + 1;
            if (request == RequestType.Global)
                entries = entries.Where(e => e.GlobalRank >= start && e.GlobalRank <= end);
            else if (request == RequestType.GlobalAroundUser)
                entries = entries.Where(e => user > 0 && e.GlobalRank >= user + start && e.GlobalRank <= user + end);
            else
                entries = entries.Where(e => e.GlobalRank == user);
            Results = entries.ToArray();
            IsQuerying = false;
        }
    }

    public class Achievements
    {
        static readonly Achievement[] Defined = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "achievements.txt"))
            .Where(id => id != "").Select(id => new Achievement(id)).ToArray();

        public Achievement[] All => Defined;

        /// <summary>Null for an id the app does not define.</summary>
        public Achievement Find(string id) => Array.Find(Defined, a => a.Id == id);
    }

    public class Achievement
    {
        public string Id { get; }
        public bool State { get; private set; }

        internal Achievement(string id)
        {
            Id = id;
        }

        public bool Trigger(bool apply = true)
        {
            State = true;
            return true;
        }

        public bool Reset()
        {
            State = false;
            return true;
        }
    }

    public class Stats
    {
        static readonly Dictionary<string, long> Totals = new Dictionary<string, long>();
        readonly Dictionary<string, long> unstored = new Dictionary<string, long>();

        /// <summary>Uploads what was added since the last store, as Steam's servers hold it.</summary>
        public bool StoreStats()
        {
            foreach (var stat in unstored)
                Totals[stat.Key] = GetGlobalInt(stat.Key) + stat.Value;
            unstored.Clear();
            return true;
        }

        /// <summary>Held by this client, and lost with it, until StoreStats.</summary>
        public bool Add(string name, int amount)
        {
            unstored[name] = (unstored.TryGetValue(name, out var added) ? added : 0) + amount;
            return true;
        }

        /// <summary>The total stored so far, by every client.</summary>
        public long GetGlobalInt(string name) => Totals.TryGetValue(name, out var total) ? total : 0;
    }

    public class ServerList
    {
        /// <summary>The type of the game's unused server request field.</summary>
        public class Request
        {
        }
    }
}
