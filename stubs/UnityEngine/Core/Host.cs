// Stand-in for the Unity engine: the host's side of the player (scene table, frame loop, reset) for run/ and the tests.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace UnityEngine.StandIn
{
    public static partial class Host
    {
        public const float FrameTime = 1f / 30f;
        static string resourcesPath;
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly List<Task> tracked = new List<Task>();

        public static string ResourcesPath { get => resourcesPath ?? (resourcesPath = FindResources()); set => resourcesPath = value; }
        public static string DataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "PlayerData");
        public static bool QuitRequested { get; internal set; }

        static string FindResources()
        {
            for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            {
                var p = Path.Combine(d.FullName, "Assets", "Resources");
                if (Directory.Exists(p)) return p;
            }
            return null;
        }

        public static void LoadSceneTable(string jsonPath) => SceneTable.Load(jsonPath);
        public static void Start(string sceneName) => Engine.LoadScene(SceneTable.IndexOf(sceneName), true);

        public static void Step()
        {
            Task[] tasks;
            lock (tracked) { tasks = tracked.ToArray(); tracked.Clear(); }
            if (tasks.Length > 0)
            {
                try { Task.WaitAll(tasks, TimeSpan.FromSeconds(10)); } catch (AggregateException) { }
                lock (tracked) foreach (var t in tasks) if (!t.IsCompleted) tracked.Add(t);
            }
            while (posted.TryDequeue(out var a))
            {
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
            Engine.Step();
        }

        public static void Wait(float seconds)
        {
            float end = Time.unscaledTime + seconds;
            while (Time.unscaledTime + 1e-4f < end) Step();
        }

        // The player going to the background and back: OnApplicationPause to every live MonoBehaviour.
        public static void Pause(bool paused)
        {
            foreach (var g in Engine.AllLive()) Messages.Send(g, "OnApplicationPause", paused);
        }

        public static void Post(Action a) => posted.Enqueue(a);
        public static void Track(Task t) { lock (tracked) tracked.Add(t); }

        public static void Reset()
        {
            Engine.Reset();
            Time.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            Input.Reset();
            Resetting?.Invoke();
            QuitRequested = false;
            while (posted.TryDequeue(out _)) { }
            lock (tracked) tracked.Clear();
        }
        // Other parts of the stand-in (and the plug-ins) clear their own state here.
        public static event Action Resetting;

        public static GameObject Find(string path)
            => string.IsNullOrEmpty(path) ? null : Engine.FindPath(Engine.roots, path, g => !g.destroyed && g.activeInHierarchy);

        public static IEnumerable<GameObject> Roots => Engine.roots.FindAll(r => !r.destroyed);
    }
}
