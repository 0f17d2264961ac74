// Stand-in for the headset maker's platform services (Oculus.Platform: Core, Entitlements, Users,
// CloudStorage2, Leaderboards, Achievements). Each request completes on a later frame, never inside
// OnComplete. The entitlement check is an app-store check and answers "not entitled": only a test's
// own call to Entitlements.GrantForTest changes that. The rest keep their data in the data folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Oculus.Platform.Models;
using UnityEngine;

namespace Oculus.Platform
{
    public class Message
    {
        public delegate void Callback(Message msg);

        readonly string errorText;

        internal Message(string errorText)
        {
            this.errorText = errorText;
        }

        public bool IsError => errorText != null;

        public virtual string GetString() => errorText;
    }

    public class Message<T> : Message
    {
        public new delegate void Callback(Message<T> msg);

        internal Message(T data, string errorText) : base(errorText)
        {
            Data = data;
        }

        public T Data { get; }

        public override string GetString() => IsError ? base.GetString() : Data as string;
    }

    /// <summary>Work for the service, done on a frame after the one that asked for it.</summary>
    public class Request
    {
        static readonly List<(int frame, Action complete)> pending = new List<(int, Action)>();
        Message.Callback callback;

        internal Request(Action work)
        {
            Queue(() =>
            {
                Message m = Run(() => { work(); return true; }, out string error) ? new Message(null) : new Message(error);
                callback?.Invoke(m);
            });
        }

        public Request OnComplete(Message.Callback onComplete)
        {
            callback = onComplete;
            return this;
        }

        internal static void Queue(Action complete) => pending.Add((Engine.frameCount, complete));

        internal static bool Run<T>(Func<T> work, out string error)
        {
            try
            {
                work();
                error = null;
                return true;
            }
            catch (Exception e)
            {
                error = e.Message;
                return false;
            }
        }

        internal static void RunCallbacks(int frame)
        {
            foreach (var p in pending.Where(p => p.frame < frame).ToArray())
            {
                pending.Remove(p);
                try
                {
                    p.complete();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void Reset()
        {
            pending.Clear();
            Entitlements.granted = false;
            Users.signedIn = Environment.UserName;
        }
    }

    public class Request<T>
    {
        Message<T>.Callback callback;

        internal Request(Func<T> work)
        {
            Request.Queue(() =>
            {
                T data = default;
                Message<T> m = Request.Run(() => data = work(), out string error) ? new Message<T>(data, null) : new Message<T>(default, error);
                callback?.Invoke(m);
            });
        }

        public Request<T> OnComplete(Message<T>.Callback onComplete)
        {
            callback = onComplete;
            return this;
        }
    }

    public static class Core
    {
        /// <summary>There is no service to connect to: the requests below are served here.</summary>
        public static void AsyncInitialize(string appId)
        {
        }
    }

    public static class Entitlements
    {
        internal static bool granted;

        /// <summary>For a test only: the store answers that the user owns the app.</summary>
        public static void GrantForTest() => granted = true;

        public static Request IsUserEntitledToApplication() => new Request(() =>
        {
            if (!granted) throw new InvalidOperationException("The user is not entitled to this app.");
        });
    }

    public static class Users
    {
        /// <summary>Who is signed in on the headset: the user of this machine unless set.</summary>
        public static string signedIn = Environment.UserName;

        internal static User Describe(string name)
        {
            string picture = Path.Combine(Engine.dataPath, "pictures", name + ".png");
            // A file URI, or an empty string when there is no picture file, where the platform
            // gives a web link to the user's image.
            string url = File.Exists(picture) ? new Uri(picture).AbsoluteUri : "";
            ulong id = BitConverter.ToUInt64(SHA256.HashData(Encoding.UTF8.GetBytes(name)), 0);
            return new User { OculusID = name, ID = id, ImageURL = url, SmallImageUrl = url };
        }

        public static Request<User> GetLoggedInUser() => new Request<User>(() => Describe(signedIn));
    }

    public static class CloudStorage2
    {
        /// <summary>The signed-in user's folder in the data folder.</summary>
        public static Request<string> GetUserDirectoryPath() => new Request<string>(() =>
            Directory.CreateDirectory(Path.Combine(Engine.dataPath, "cloud", Users.Describe(Users.signedIn).ID.ToString())).FullName);
    }

    public enum LeaderboardFilterType
    {
        None
    }

    public enum LeaderboardStartAt
    {
        Top
    }

    /// <summary>Boards kept in files of the data folder, one line an entry: user, score, extra data, time written.</summary>
    public static class Leaderboards
    {
        class Row
        {
            public string user;
            public long score;
            public byte[] extra;
            public long ticks;
        }

        static string FilePath(string board) => Path.Combine(Engine.dataPath, "leaderboards", board + ".txt");

        /// <summary>Best first; of equal scores, the one written first.</summary>
        static List<Row> Load(string board)
        {
            if (!File.Exists(FilePath(board))) return new List<Row>();
            return File.ReadAllLines(FilePath(board)).Select(l => l.Split('\t')).Select(p => new Row
            {
                user = p[0],
                score = long.Parse(p[1]),
                extra = Convert.FromHexString(p[2]),
                ticks = long.Parse(p[3])
            }).OrderByDescending(r => r.score).ThenBy(r => r.ticks).ToList();
        }

        /// <summary>Keeps the user's best score unless forced; true when the entry changed.</summary>
        public static Request<bool> WriteEntry(string leaderboardName, long score, byte[] extraData, bool forceUpdate) => new Request<bool>(() =>
        {
            List<Row> rows = Load(leaderboardName);
            Row mine = rows.FirstOrDefault(r => r.user == Users.signedIn);
            if (mine != null && !forceUpdate && mine.score >= score) return false;
            rows.Remove(mine);
            rows.Add(new Row { user = Users.signedIn, score = score, extra = extraData ?? new byte[0], ticks = DateTime.UtcNow.Ticks });
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath(leaderboardName)));
            File.WriteAllLines(FilePath(leaderboardName), rows.Select(r => r.user + "\t" + r.score + "\t" + Convert.ToHexString(r.extra) + "\t" + r.ticks));
            return true;
        });

        /// <summary>
        /// filter and startAt are ignored here, so every call pages from the top of the whole
        /// board, while the platform narrows the board by the filter and can start around the
        /// viewer.
        /// </summary>
        public static Request<LeaderboardEntryList> GetEntries(string leaderboardName, int limit, LeaderboardFilterType filter, LeaderboardStartAt startAt) =>
            new Request<LeaderboardEntryList>(() => Page(leaderboardName, limit, 0));

        public static Request<LeaderboardEntryList> GetEntriesAfterRank(string leaderboardName, int limit, ulong afterRank) =>
            new Request<LeaderboardEntryList>(() => Page(leaderboardName, limit, (int)afterRank));

        static LeaderboardEntryList Page(string board, int limit, int afterRank)
        {
            List<Row> rows = Load(board);
            var page = new LeaderboardEntryList
            {
                TotalCount = (ulong)rows.Count,
                HasPreviousPage = afterRank > 0 && rows.Count > 0,
                HasNextPage = afterRank + limit < rows.Count
            };
            for (int i = afterRank; i < Math.Min(rows.Count, afterRank + limit); i++)
                page.entries.Add(new LeaderboardEntry { User = Users.Describe(rows[i].user), Score = rows[i].score, Rank = i + 1, ExtraData = rows[i].extra });
            return page;
        }
    }

    /// <summary>Counts and unlocks kept in a file of the data folder, one line each: name, count, unlocked.</summary>
    public static class Achievements
    {
        static string FilePath => Path.Combine(Engine.dataPath, "achievements.txt");

        static Dictionary<string, (ulong count, bool unlocked)> Load() => !File.Exists(FilePath)
            ? new Dictionary<string, (ulong, bool)>()
            : File.ReadAllLines(FilePath).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => (ulong.Parse(p[1]), p[2] == "1"));

        static Request<bool> Change(string name, Func<(ulong count, bool unlocked), (ulong, bool)> change) => new Request<bool>(() =>
        {
            var all = Load();
            all.TryGetValue(name, out var now);
            all[name] = change(now);
            File.WriteAllLines(FilePath, all.Select(kv => kv.Key + "\t" + kv.Value.count + "\t" + (kv.Value.unlocked ? "1" : "0")));
            return true;
        });

        public static Request<bool> Unlock(string name) => Change(name, a => (a.count, true));

        /// <summary>
        /// The count never unlocks anything in this stub, since no target is kept, while on the
        /// platform a count achievement unlocks once its count reaches the target.
        /// </summary>
        public static Request<bool> AddCount(string name, ulong count) => Change(name, a => (a.count + count, a.unlocked));

        /// <summary>The count and the unlock of one achievement, as kept.</summary>
        public static (ulong count, bool unlocked) Get(string name) => Load().TryGetValue(name, out var a) ? a : (0, false);
    }
}

namespace Oculus.Platform.Models
{
    public class User
    {
        public string OculusID;
        public ulong ID;
        public string ImageURL;
        public string SmallImageUrl;
    }

    public class LeaderboardEntry
    {
        public User User;
        public long Score;
        public int Rank;
        public byte[] ExtraData;
    }

    public class LeaderboardEntryList : IEnumerable<LeaderboardEntry>
    {
        internal readonly List<LeaderboardEntry> entries = new List<LeaderboardEntry>();

        public ulong TotalCount { get; internal set; }
        public bool HasNextPage { get; internal set; }
        public bool HasPreviousPage { get; internal set; }

        public IEnumerator<LeaderboardEntry> GetEnumerator() => entries.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
