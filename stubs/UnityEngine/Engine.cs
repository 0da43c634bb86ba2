// Stand-in for the Unity engine's player loop, coroutines, scenes and services (Time, Application, Debug, PlayerPrefs, WWW, Screen): plain state, written from what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    // The player loop that the start and the tests drive.
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<(Object obj, double at)> doomed = new List<(Object, double)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static bool loading;

        public static bool quit;

        // Run once a frame after FixedUpdate; the physics stand-in sets it.
        public static Action PhysicsStep;

        // Run once, at the end of the frame in which it was added.
        internal static Action endOfFrame;

        // The last exception that a message, coroutine or the physics step threw (each is printed and the loop goes on, as in Unity).
        public static Exception lastException;

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        // Takes the object out of the scene as an asset that Instantiate copies: it gets no
        // messages and no Find sees it. It is set active, so that its copies are.
        public static GameObject Prefab(GameObject go)
        {
            go.isPrefab = true;
            go.activeFlag = true;
            return go;
        }

        public static void Frame()
        {
            RunStarts();
            // FixedUpdate runs exactly once a frame and every frame advances time by 0.02 s,
            // whereas Unity runs FixedUpdate zero or more times a frame depending on elapsed time.
            Broadcast("FixedUpdate");
            try
            {
                PhysicsStep?.Invoke();
            }
            catch (Exception e)
            {
                Report(e);
            }
            Broadcast("Update");
            RunCoroutines();
            Broadcast("LateUpdate");
            RunDestroys();
            Action drawn = endOfFrame;
            endOfFrame = null;
            try
            {
                drawn?.Invoke();
            }
            catch (Exception e)
            {
                Report(e);
            }
            Time.now += 0.02;
            Time.frameCount++;
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames && !quit; i++)
            {
                Frame();
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                Kill(go);
            }
            objects.Clear();
            coroutines.Clear();
            doomed.Clear();
            endOfFrame = null;
            Time.now = 0;
            Time.frameCount = 0;
            Input.Clear();
            PlayerPrefs.Drop();
            Application.loadedLevelName = "";
            AudioListener.volume = 1f;
            quit = false;
            loading = false;
            lastException = null;
        }

        // Calls the method on every enabled MonoBehaviour of the active objects in the scene.
        public static void SendMessageToAll(string method, object arg)
        {
            foreach (MonoBehaviour m in Live())
            {
                if (m.enabled && !m.destroyed)
                {
                    Call(m, method, arg);
                }
            }
        }

        // Active objects in the scene (prefabs left out), in creation order.
        internal static IEnumerable<GameObject> SceneObjects()
        {
            for (int i = 0; i < objects.Count; i++)
            {
                GameObject go = objects[i];
                if (!go.destroyed && go.activeInHierarchy && go.InScene)
                {
                    yield return go;
                }
            }
        }

        static List<MonoBehaviour> Live()
        {
            List<MonoBehaviour> live = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects())
            {
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour m)
                    {
                        live.Add(m);
                    }
                }
            }
            return live;
        }

        static void Broadcast(string method)
        {
            foreach (MonoBehaviour m in Live())
            {
                if (m.started && m.enabled && !m.destroyed && m.go.activeInHierarchy)
                {
                    Call(m, method, null);
                }
            }
        }

        static void RunStarts()
        {
            // Objects made by a Start get theirs in the same frame, before their first Update.
            bool any = true;
            for (int pass = 0; any && pass < 10; pass++)
            {
                any = false;
                foreach (MonoBehaviour m in Live())
                {
                    if (m.awoken && !m.started && m.enabled && !m.destroyed && m.go.activeInHierarchy)
                    {
                        any = true;
                        m.started = true;
                        if (Call(m, "Start", null) is IEnumerator routine)
                        {
                            StartCoroutine(m, routine);
                        }
                    }
                }
            }
        }

        // Finds a message by name, private or public, on the script's own classes.
        internal static object Call(MonoBehaviour m, string method, object arg)
        {
            Type type = m.GetType();
            if (!messages.TryGetValue((type, method), out MethodInfo info))
            {
                for (Type t = type; info == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (candidate.Name == method && candidate.GetParameters().Length <= 1)
                        {
                            info = candidate;
                            break;
                        }
                    }
                }
                messages[(type, method)] = info;
            }
            if (info == null)
            {
                return null;
            }
            try
            {
                return info.Invoke(m, info.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        internal static void Report(Exception e)
        {
            lastException = e;
            Console.WriteLine(e);
        }

        // Awake on every MonoBehaviour of an active object in the scene that has not had it, root first.
        internal static void AwakeTree(GameObject go)
        {
            if (!loading && go.activeInHierarchy && go.InScene)
            {
                AwakeDown(go);
            }
        }

        internal static void AwakeOne(MonoBehaviour m)
        {
            if (!loading && m.go.activeInHierarchy && m.go.InScene)
            {
                m.awoken = true;
                Call(m, "Awake", null);
            }
        }

        static void AwakeDown(GameObject go)
        {
            if (!go.activeFlag || go.destroyed)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour m && !m.awoken && !m.destroyed)
                {
                    m.awoken = true;
                    Call(m, "Awake", null);
                }
            }
            foreach (Transform child in go.transformRef.children.ToArray())
            {
                AwakeDown(child.go);
            }
        }

        // Destroys all but the DontDestroyOnLoad objects, then builds the scene as its file would
        // load: every object first (serialized fields filled), then Awake on them all.
        internal static void Load(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in objects)
            {
                if (go.transformRef.parentRef is null && !go.keepOnLoad)
                {
                    Kill(go);
                }
            }
            objects.RemoveAll(go => go.destroyed);
            DropCoroutines();
            Application.loadedLevelName = name;
            int first = objects.Count;
            loading = true;
            try
            {
                build();
            }
            finally
            {
                loading = false;
            }
            for (int i = first; i < objects.Count; i++)
            {
                foreach (Component c in objects[i].components)
                {
                    Object.FillSerialized(c);
                }
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transformRef.parentRef is null)
                {
                    AwakeTree(go);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        // A coroutine ends with its MonoBehaviour's object being destroyed or made inactive.
        internal static void DropCoroutines()
        {
            foreach (Coroutine c in coroutines)
            {
                if (!Object.Alive(c.owner) || !c.owner.go.activeInHierarchy)
                {
                    c.done = true;
                }
            }
        }

        static void RunCoroutines()
        {
            DropCoroutines();
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && Object.Alive(c.owner) && c.Ready())
                {
                    c.Step();
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void RunDestroys()
        {
            List<Object> due = new List<Object>();
            doomed.RemoveAll(d =>
            {
                if (d.at > Time.now + 1e-6)
                {
                    return false;
                }
                due.Add(d.obj);
                return true;
            });
            foreach (Object o in due)
            {
                DestroyNow(o);
            }
            objects.RemoveAll(go => go.destroyed);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed)
            {
                return;
            }
            if (o is GameObject go)
            {
                go.transformRef.parentRef?.children.Remove(go.transformRef);
                Kill(go);
            }
            else if (o is Component c)
            {
                // Destroying a Transform is silently ignored here; Unity refuses it too but logs
                // an error.
                if (!(c is Transform))
                {
                    c.go.components.Remove(c);
                    c.destroyed = true;
                }
            }
            else
            {
                o.destroyed = true;
            }
        }

        /// <summary>
        /// Only sets the destroyed flags down the hierarchy and sends no OnDisable or OnDestroy
        /// message, while Unity sends OnDestroy to the destroyed scripts.
        /// </summary>
        static void Kill(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            foreach (Transform child in go.transformRef.children)
            {
                Kill(child.go);
            }
        }
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
    }

    // A running coroutine: waits on what it last yielded, and resumes no sooner than the next frame.
    public class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        object wait;
        int resumeFrame;
        double resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Ready()
        {
            if (Time.frameCount < resumeFrame)
            {
                return false;
            }
            switch (wait)
            {
                case WaitForSeconds _:
                    return Time.now >= resumeAt - 1e-6;
                case WWW www:
                    return www.isDone;
                case Coroutine nested:
                    return nested.done;
                // WaitForEndOfFrame lands here too, so it resumes in the next frame after Update,
                // where Unity resumes it at the end of the same frame, after rendering.
                default:
                    return true;
            }
        }

        internal void Step()
        {
            try
            {
                if (!routine.MoveNext())
                {
                    done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Engine.Report(e);
                done = true;
                return;
            }
            wait = routine.Current;
            if (wait is IEnumerator nested)
            {
                wait = owner.StartCoroutine(nested);
            }
            resumeFrame = Time.frameCount + 1;
            if (wait is WaitForSeconds seconds)
            {
                resumeAt = Time.now + seconds.seconds;
            }
        }
    }

    public static class Time
    {
        internal static double now;

        public static float time
        {
            get { return (float)now; }
        }

        public static float deltaTime
        {
            // Constant 0.02 s here; Unity's deltaTime is the real duration of the last frame.
            get { return 0.02f; }
        }

        public static float fixedDeltaTime
        {
            // Read-only here; Unity lets code set the fixed step.
            get { return 0.02f; }
        }

        public static int frameCount { get; internal set; }
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        WindowsPlayer,
        WindowsEditor,
        IPhonePlayer,
        Android
    }

    public static class Application
    {
        const string BlankPng = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGNgYGAAAAAEAAH2FzhVAAAAAElFTkSuQmCC";

        /// <summary>
        /// Settable here and WindowsPlayer unless changed; Unity's is read-only and names the
        /// platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;

        public static bool isEditor
        {
            // Always false here, even with platform set to WindowsEditor; Unity returns true
            // inside the Editor.
            get { return false; }
        }

        public static string loadedLevelName { get; internal set; } = "";

        // DRIFT_DATA if set, else the folder "data" in the current directory.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("DRIFT_DATA");
                return string.IsNullOrEmpty(path) ? Path.Combine(Directory.GetCurrentDirectory(), "data") : path;
            }
        }

        public static void LoadLevel(string name)
        {
            Engine.Load(name);
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            // The scene is built before this returns and the returned AsyncOperation carries no
            // state; Unity loads it in the background over later frames.
            Engine.Load(name);
            return new AsyncOperation();
        }

        public static void Quit()
        {
            // Only sets quit, which makes Engine.Run stop before its next frame; no
            // OnApplicationQuit is sent, unlike Unity's player.
            Engine.quit = true;
        }

        // Writes a blank 1x1 PNG at the end of the frame, once the frame is drawn.
        public static void CaptureScreenshot(string filename)
        {
            Engine.endOfFrame += () =>
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filename)));
                File.WriteAllBytes(filename, Convert.FromBase64String(BlankPng));
            };
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f)
        {
        }
    }

    // Kept in persistentDataPath/prefs.txt, one key a line: type, key and value, tab-separated and escaped.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;

        static Dictionary<string, object> Data
        {
            get
            {
                if (data == null)
                {
                    Load();
                }
                return data;
            }
        }

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); }
        }

        internal static void Drop()
        {
            data = null;
        }

        static void Load()
        {
            data = new Dictionary<string, object>();
            if (!File.Exists(FilePath))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                {
                    continue;
                }
                string value = Unescape(parts[2]);
                data[Unescape(parts[1])] = parts[0] == "i" ? int.Parse(value, CultureInfo.InvariantCulture) : parts[0] == "f" ? float.Parse(value, CultureInfo.InvariantCulture) : value;
            }
        }

        static void Write()
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in Data)
            {
                string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string value = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                text.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, text.ToString());
        }

        // Backslash, control characters and lone surrogate halves become \\ and \uXXXX.
        static string Escape(string s)
        {
            StringBuilder b = new StringBuilder();
            foreach (char c in s)
            {
                if (c == '\\')
                {
                    b.Append("\\\\");
                }
                else if (c < ' ' || c == '\x7f' || char.IsSurrogate(c))
                {
                    b.Append("\\u").Append(((int)c).ToString("X4"));
                }
                else
                {
                    b.Append(c);
                }
            }
            return b.ToString();
        }

        static string Unescape(string s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length && s[i + 1] == 'u')
                {
                    b.Append((char)int.Parse(s.Substring(i + 2, 4), NumberStyles.HexNumber));
                    i += 5;
                }
                else if (s[i] == '\\')
                {
                    b.Append('\\');
                    i++;
                }
                else
                {
                    b.Append(s[i]);
                }
            }
            return b.ToString();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Data.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        /// <summary>
        /// Every setter rewrites the whole file at once; Unity keeps changes in memory and writes
        /// them on Save or when the application quits.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Data[key] = value;
            Write();
        }

        public static void SetFloat(string key, float value)
        {
            Data[key] = value;
            Write();
        }

        public static void SetString(string key, string value)
        {
            Data[key] = value ?? "";
            Write();
        }

        public static void Save()
        {
            Write();
        }
    }

    // A real HTTP GET, started at once; coroutines wait on isDone, so nothing blocks.
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        volatile bool done;
        byte[] data = new byte[0];
        string failure;

        public readonly string url;

        public WWW(string url)
        {
            this.url = url;
            _ = Fetch();
        }

        async Task Fetch()
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(false))
                {
                    data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
            done = true;
        }

        public bool isDone
        {
            get { return done; }
        }

        public float progress
        {
            // Only 0 or 1 here; Unity's WWW reports the fraction downloaded so far.
            get { return done ? 1f : 0f; }
        }

        // null on success (2xx).
        public string error
        {
            get { return done ? failure : null; }
        }

        public string text
        {
            get { return done ? Encoding.UTF8.GetString(data) : ""; }
        }

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 unless code assigns them; Unity's are read-only and give the actual
        /// screen or window size.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public static class QualitySettings
    {
        public static int masterTextureLimit;
    }
}
