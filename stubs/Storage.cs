// Stand-in for the engine's storage and downloads (PlayerPrefs, WWW): preferences kept in a file of
// the data folder, and file or http URLs loaded in the background, with an error text when the load
// fails.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        /// <summary>
        /// Kept as a text file in the data folder; Unity keeps preferences in a place set by the
        /// platform, such as the registry on Windows.
        /// </summary>
        static string FilePath => Path.Combine(Engine.dataPath, "prefs.txt");

        /// <summary>Read from the file on first use; each line is key, type and value.</summary>
        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return values;
                foreach (string[] p in File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(p => p.Length == 3))
                    values[p[0]] = p[1] == "f" ? (object)float.Parse(p[2], CultureInfo.InvariantCulture) : int.Parse(p[2], CultureInfo.InvariantCulture);
                return values;
            }
        }

        public static void SetInt(string key, int value) => Values[key] = value;

        public static int GetInt(string key) => Values.TryGetValue(key, out object v) && v is int i ? i : 0;

        public static float GetFloat(string key) => Values.TryGetValue(key, out object v) && v is float f ? f : 0f;

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteAll() => Values.Clear();

        public static void Save() => File.WriteAllLines(FilePath, Values.Select(kv =>
            kv.Key + "\t" + (kv.Value is float ? "f" : "i") + "\t" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));

        /// <summary>What was not saved is lost, as when the app is closed.</summary>
        internal static void Forget() => values = null;
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly Task<byte[]> download;
        Texture2D loadedTexture;

        public string url { get; }
        public byte[] bytes { get; private set; }
        public string error { get; private set; }

        public WWW(string url)
        {
            this.url = url;
            if (string.IsNullOrEmpty(url))
            {
                error = "Empty URL";
            }
            else if (url.StartsWith("http://") || url.StartsWith("https://"))
            {
                download = client.GetByteArrayAsync(url, cancel.Token);
            }
            else
            {
                try
                {
                    bytes = File.ReadAllBytes(new Uri(url).LocalPath);
                }
                catch (Exception e) when (e is IOException || e is UriFormatException || e is UnauthorizedAccessException)
                {
                    error = "Cannot read " + url + ": " + e.Message;
                }
            }
        }

        public bool isDone
        {
            get
            {
                if (download == null || bytes != null || error != null) return true;
                if (!download.IsCompleted) return false;
                if (download.IsCompletedSuccessfully) bytes = download.Result;
                else error = download.IsCanceled ? "Aborted" : download.Exception.GetBaseException().Message;
                return true;
            }
        }

        /// <summary>The downloaded image, once done without error.</summary>
        public Texture2D texture => isDone && error == null ? loadedTexture ??= new Texture2D { name = url, bytes = bytes } : null;

        public void Dispose() => cancel.Cancel();
    }
}
