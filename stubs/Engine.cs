// Stand-in for the engine's player loop and its services (Time, Debug, Application, SystemInfo):
// Awake and OnEnable once the scene is built, Start before a behaviour's first Update, Update,
// coroutines, animations and a render step, on a simulated clock of one fixed step per frame.
// Engine is this stand-in's own handle for the host and the tests: Reset, Begin, Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Seconds of simulated time per frame.</summary>
        public const float frameTime = 1f / 72f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static bool begun;

        public static int frameCount { get; private set; }

        /// <summary>The one folder for saved data: GAME_DATA_DIR, or a folder in the user's local data.</summary>
        public static string dataPath { get; private set; }

        static Engine()
        {
            Reset();
        }

        /// <summary>Drops the scene, the clock, the devices' state and what was read from the data folder.</summary>
        public static void Reset()
        {
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            begun = false;
            frameCount = 0;
            Time.time = 0;
            Time.deltaTime = 0;
            Camera.current = null;
            string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
            dataPath = string.IsNullOrEmpty(dir)
                ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "whack-game")
                : dir;
            Directory.CreateDirectory(dataPath);
            PlayerPrefs.Forget();
            Input.Reset();
            OVRInput.Reset();
            OVRHaptics.Reset();
            OVRManager.display = new OVRDisplay();
            Oculus.Platform.Request.Reset();
        }

        /// <summary>The scene is built: Awake and OnEnable of every behaviour on an active object, in creation order.</summary>
        public static void Begin()
        {
            begun = true;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
                if (b.gameObject.activeInHierarchy) Wake(b);
        }

        /// <summary>One frame: Start, platform callbacks, Update, coroutines, animations, render.</summary>
        public static void Step()
        {
            frameCount++;
            Time.time = (float)(frameCount * (double)frameTime);
            Time.deltaTime = frameTime;
            Input.NextFrame();
            OVRInput.NextFrame();
            MonoBehaviour[] all = components.OfType<MonoBehaviour>().ToArray();
            foreach (MonoBehaviour b in all)
            {
                if (b.awoken && !b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            Oculus.Platform.Request.RunCallbacks(frameCount);
            foreach (MonoBehaviour b in all)
                if (b.started && b.isActiveAndEnabled) Call(b, "Update");
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
                else if (Ready(c)) Resume(c);
            }
            foreach (Animation a in components.OfType<Animation>().ToArray())
                if (a.isActiveAndEnabled) a.Advance(frameTime);
            MonoBehaviour[] rendering = components.OfType<MonoBehaviour>().ToArray();
            foreach (Camera cam in components.OfType<Camera>().ToArray())
            {
                if (!cam.isActiveAndEnabled) continue;
                Camera.current = cam;
                foreach (MonoBehaviour b in rendering)
                {
                    Renderer r = b.gameObject.GetComponent<Renderer>();
                    if (b.isActiveAndEnabled && r != null && r.enabled) Call(b, "OnWillRenderObject");
                }
            }
            Camera.current = null;
        }

        static void Wake(MonoBehaviour b)
        {
            if (b.awoken) return;
            b.awoken = true;
            Call(b, "Awake");
            if (b.isActiveAndEnabled) Call(b, "OnEnable");
        }

        internal static void Added(Component c)
        {
            if (begun && c is MonoBehaviour b && b.gameObject.activeInHierarchy) Wake(b);
        }

        internal static void Instantiated(GameObject root)
        {
            if (!begun || !root.activeInHierarchy) return;
            foreach (MonoBehaviour b in Affected(root).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray())
                Wake(b);
        }

        /// <summary>Wakes, enables or disables the behaviours whose object came into or out of the active hierarchy.</summary>
        internal static void ActivityChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (!begun || now == wasActive) return;
            foreach (GameObject g in Affected(go).ToArray())
            {
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (now && !b.awoken) Wake(b);
                    else if (b.awoken && b.enabled) Call(b, now ? "OnEnable" : "OnDisable");
                }
            }
        }

        /// <summary>The object and the descendants that follow its activity: those active themselves, through active parents.</summary>
        static IEnumerable<GameObject> Affected(GameObject go) =>
            new[] { go }.Concat(go.transform.children.Where(t => t.gameObject.activeSelf).ToArray().SelectMany(t => Affected(t.gameObject)));

        /// <summary>Calls a message method of a behaviour if it has one; what it throws is logged.</summary>
        internal static void Call(MonoBehaviour b, string message)
        {
            Type type = b.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, message)] = m;
            }
            if (m == null) return;
            try
            {
                m.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            Resume(c);
            if (!c.done) coroutines.Add(c);
            return c;
        }

        static bool Ready(Coroutine c)
        {
            switch (c.routine.Current)
            {
                case WaitForSeconds _: return Time.time >= c.resumeTime;
                case WWW w: return w.isDone;
                case Coroutine inner: return inner.done;
                default: return frameCount > c.yieldFrame;
            }
        }

        static void Resume(Coroutine c)
        {
            try
            {
                c.done = !c.routine.MoveNext();
            }
            catch (Exception e)
            {
                c.done = true;
                Debug.LogException(e);
            }
            if (c.done)
            {
                coroutines.Remove(c);
                return;
            }
            c.yieldFrame = frameCount;
            if (c.routine.Current is WaitForSeconds wait) c.resumeTime = Time.time + wait.seconds;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);

        static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.Report(text, type);
        }
    }

    public enum SystemLanguage
    {
        English,
        Japanese,
        Korean,
        Unknown
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Every line the engine logs, as it is logged.</summary>
        public static event LogCallback logMessageReceived;

        /// <summary>The version the app is built with.</summary>
        public static string version => "1.0";

        /// <summary>The language of the machine's user interface.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "en": return SystemLanguage.English;
                    case "ja": return SystemLanguage.Japanese;
                    case "ko": return SystemLanguage.Korean;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        internal static void Report(string text, LogType type) => logMessageReceived?.Invoke(text, "", type);
    }

    public static class SystemInfo
    {
        /// <summary>A hash of this machine's name: the same on every run here, different elsewhere.</summary>
        public static string deviceUniqueIdentifier =>
            Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
    }
}
