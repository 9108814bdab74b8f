// Stand-in of the Unity engine: the frame driver (not in Unity), Time, Input, Screen, Application, Debug.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Engine
    {
        public static float frameSeconds = 0.05f;

        public static void Reset()
        {
            foreach (var go in Lifecycle.objects.ToArray())
                if (!go._destroyed && go._transform._parent == null) Lifecycle.DestroyNow(go);
            Lifecycle.objects.Clear(); Lifecycle.updates.Clear(); Lifecycle.fixedUpdates.Clear(); Lifecycle.lateUpdates.Clear();
            Lifecycle.pendingStart.Clear(); Lifecycle.routines.Clear(); Lifecycle.destroyQueue.Clear();
            Physics2D.Reset();
            Camera.cameras.Clear();
            Time._time = Time._fixedTime = 0; Time._delta = 0; Time._inFixed = false; Time.frameCount = 0;
            Time.timeScale = 1; Time.fixedDeltaTime = 0.02f;
            Input.Reset();
        }

        public static void Frame()
        {
            Time.frameCount++;
            Time._delta = frameSeconds * Time.timeScale;
            Time._time += Time._delta;
            Lifecycle.RunStarts();
            Time._inFixed = true;
            try
            {
                while (Time._fixedTime + Time.fixedDeltaTime <= Time._time + 1e-6)
                {
                    Time._fixedTime += Time.fixedDeltaTime;
                    Lifecycle.RunStarts();
                    Lifecycle.Run(Lifecycle.fixedUpdates, 1);
                    Physics2D.Simulate(Time.fixedDeltaTime);
                }
            }
            finally { Time._inFixed = false; }
            Lifecycle.RunStarts();
            Lifecycle.Run(Lifecycle.updates, 0);
            Lifecycle.RunRoutines(false);
            Lifecycle.Run(Lifecycle.lateUpdates, 2);
            Lifecycle.RunRoutines(true);
            Lifecycle.FlushDestroys();
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / frameSeconds - 1e-4);
            for (int i = 0; i < n; i++) Frame();
        }

        public static IEnumerable<GameObject> AllGameObjects => Lifecycle.objects.FindAll(o => !o._destroyed);
    }

    public static class Time
    {
        internal static double _time, _fixedTime;
        internal static float _delta;
        internal static bool _inFixed;
        public static float time => (float)(_inFixed ? _fixedTime : _time);
        public static float deltaTime => _inFixed ? fixedDeltaTime : _delta;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; private set; }
        public static void SetMousePosition(Vector3 screenPoint) => mousePosition = screenPoint;
        public static void PressKey(KeyCode k) => down.Add(k);
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        /// <summary>
        /// Here GetKey answers exactly like GetKeyDown: a key is true only from PressKey until the
        /// end of that frame, unlike Unity, where GetKey stays true for every frame the key is
        /// held.
        /// </summary>
        public static bool GetKey(KeyCode k) => down.Contains(k);
        internal static void EndFrame() => down.Clear();
        internal static void Reset() { down.Clear(); mousePosition = Vector3.zero; }
    }

    public enum KeyCode { None = 0, Space = 32, Minus = 45, Equals = 61 }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 in this stub, unlike Unity, where width and height follow the real
        /// window or display.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local/share/game");
                Directory.CreateDirectory(p);
                return p;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Console.Out.WriteLine("WARNING: " + message);
        public static void LogError(object message) => Console.Out.WriteLine("ERROR: " + message);
        public static void LogException(Exception e)
        {
            var f = new System.Diagnostics.StackTrace(e, true).GetFrame(0);
            var m = f?.GetMethod();
            string at = m == null ? "" : " (at " + m.DeclaringType?.Name + "." + m.Name + (f.GetFileLineNumber() > 0 ? ":" + f.GetFileLineNumber() : "") + ")";
            Console.Out.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message.Replace('\n', ' ') + at);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Empty in this stub, unlike Unity, whose SceneManager loads scenes and reports the active
    /// scene.
    /// </summary>
    public static class SceneManager { }
}

namespace UnityEngine.Assertions
{
    public static class Assert { }
}
