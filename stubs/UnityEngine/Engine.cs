// Stand-in for the Unity engine: the scene, the frame loop, Invoke timers, time, scene loading and
// saved settings. It simulates no physics and renders nothing: whoever hosts a scene raises the
// contacts that physics would, with GameObject.SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>For the host: the scenes it gives by name, and one frame of 0.02 s per call.</summary>
    public static class Engine
    {
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<(MonoBehaviour behaviour, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        internal static double time, levelLoadTime;
        internal static string activeScene = "", pendingScene;
        internal static bool inFrame;

        /// <summary>Start for behaviours not yet started, FixedUpdate, the Invokes that fall due,
        /// Update, then the deferred destroys and a scene load asked for during the frame.</summary>
        public static void Frame()
        {
            inFrame = true;
            try
            {
                for (bool more = true; more;)
                {
                    more = false;
                    foreach (var b in Behaviours())
                        if (b && b.isActiveAndEnabled && started.Add(b))
                        {
                            Call(b, "Start");
                            more = true;
                        }
                }
                Run("FixedUpdate");
                foreach (var due in invokes.Where(i => i.due <= time + 1e-6).ToList())
                {
                    invokes.Remove(due);
                    if (due.behaviour)
                        Call(due.behaviour, due.method);
                }
                Run("Update");
                foreach (var o in destroyQueue.ToList())
                    o.DestroyNow();
                destroyQueue.Clear();
                time += Time.deltaTime;
            }
            finally
            {
                inFrame = false;
            }
            if (pendingScene != null)
                Load(pendingScene);
        }

        internal static void Load(string name)
        {
            pendingScene = null;
            foreach (var o in objects.ToList())
                o.DestroyNow();
            destroyQueue.Clear();
            invokes.Clear();
            started.Clear();
            activeScene = name;
            levelLoadTime = time;
            scenes[name]();
        }

        static void Run(string message)
        {
            foreach (var b in Behaviours())
                if (b && b.isActiveAndEnabled && started.Contains(b))
                    Call(b, message);
        }

        static List<MonoBehaviour> Behaviours() => objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        /// <summary>Calls a message by name, private or public, as Unity does; an argument is
        /// passed only where the method takes one.</summary>
        internal static void Call(object target, string method, object arg = null)
        {
            var m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null)
                m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
        }
    }

    public static class Time
    {
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
        public static float timeSinceLevelLoad => (float)(Engine.time - Engine.levelLoadTime);
    }

    public static class Application
    {
        public static bool CanStreamedLevelBeLoaded(string levelName) => Engine.scenes.ContainsKey(levelName);
    }

    /// <summary>Held in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static int GetInt(string key) => prefs.TryGetValue(key, out var v) && v is int i ? i : 0;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static string GetString(string key) => prefs.TryGetValue(key, out var v) && v is string s ? s : "";
        public static void SetString(string key, string value) => prefs[key] = value;
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void DeleteAll() => prefs.Clear();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };

        /// <summary>Empties the scene and builds the named one: at once from the host, and once
        /// the frame ends from a script. A scene that isn't given is not loaded, as in Unity.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!Engine.scenes.ContainsKey(sceneName))
                Console.Error.WriteLine("Scene '" + sceneName + "' couldn't be loaded: no scene of that name is given.");
            else if (Engine.inFrame)
                Engine.pendingScene = sceneName;
            else
                Engine.Load(sceneName);
        }
    }
}
