// Stand-in for Unity's engine: the player loop (Host, the stand-in's own class through which a
// program or a test runs frames and plays the device), Time and Debug.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly Stopwatch wall = Stopwatch.StartNew();
        internal static bool InFrame;
        internal static double clock;
        internal static int frames;

        public static float FrameTime { get; set; } = 1f / 30f;
        public static bool QuitRequested { get; internal set; }
        public static List<string> Log { get; } = new List<string>();
        public static bool EchoLog { get; set; }
        public static string ResourcesFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string PersistentDataPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IxvoRo");
        public static string DataPath { get; set; } = AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
        public static string OperatingSystem { get; set; } = RuntimeInformation.OSDescription;
        public static string DeviceUniqueIdentifier { get; set; } = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
        public static List<KeyValuePair<string, double>> ReportedProgress { get; } = new List<KeyValuePair<string, double>>();

        /// <summary>
        /// This loop sends only Start, Update and LateUpdate, and it steps coroutines between
        /// Update and LateUpdate. It sends no FixedUpdate, unlike Unity's player loop.
        /// </summary>
        public static void Frame()
        {
            frames++;
            InFrame = true;
            Input.BeginFrame();
            try
            {
                MonoBehaviour[] list = behaviours.ToArray();
                foreach (MonoBehaviour b in list)
                {
                    if (!b.started && Live(b))
                    {
                        b.started = true;
                        Messages.Send(b, "Start");
                    }
                }
                SendToStarted(list, "Update");
                foreach (Coroutine c in coroutines.ToArray())
                {
                    if (c.done)
                    {
                        continue;
                    }
                    if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                    {
                        c.done = true;
                    }
                    else if (c.Ready())
                    {
                        c.Step();
                    }
                }
                coroutines.RemoveAll(c => c.done);
                SendToStarted(list, "LateUpdate");
                for (int i = 0; i < pendingDestroy.Count; i++)
                {
                    Object.DestroyImmediate(pendingDestroy[i]);
                }
                pendingDestroy.Clear();
            }
            finally
            {
                InFrame = false;
                Input.EndFrame();
                clock += FrameTime;
            }
        }

        private static bool Live(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        private static void SendToStarted(MonoBehaviour[] list, string message)
        {
            foreach (MonoBehaviour b in list)
            {
                if (b.started && Live(b))
                {
                    Messages.Send(b, message);
                }
            }
        }

        public static void Run(float seconds, bool paced)
        {
            int count = (int)Math.Round(seconds / FrameTime);
            Stopwatch watch = Stopwatch.StartNew();
            for (int i = 0; i < count && !QuitRequested; i++)
            {
                Frame();
                double wait = (i + 1) * FrameTime * 1000.0 - watch.Elapsed.TotalMilliseconds;
                if (paced && wait >= 1)
                {
                    Thread.Sleep((int)wait);
                }
            }
        }

        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            double end = clock + maxSeconds - 1e-6;
            while (!condition() && clock < end)
            {
                WWW.WaitForAny(10);
                Frame();
            }
            return condition();
        }

        // For tests: an object standing in for an asset (a prefab) that Resources.Load gives for
        // path; a prefab is kept out of the scene, and its copies start active.
        public static void AddResource(string path, Object asset)
        {
            GameObject go = asset as GameObject;
            if (go != null)
            {
                go.SetActive(false);
                go.isAsset = true;
                go.keep = true;
            }
            Resources.assets[path] = asset;
        }

        public static void Touch(Vector2 position, TouchPhase phase) => Input.pendingTouches.Add(new Touch(position, phase));
        public static void PressKey(KeyCode key) => Input.pendingKeys.Add(key);
        public static void SetLocalUser(string id, string userName) => Social.user = new LocalUser(id, userName);
    }

    public static class Time
    {
        public static float time => (float)Host.clock;
        /// <summary>
        /// Always the fixed FrameTime in this stub, so Time.time grows by exactly that much per
        /// Frame call whatever the real elapsed time. In Unity, deltaTime follows the real length
        /// of the last frame.
        /// </summary>
        public static float deltaTime => Host.FrameTime;
        public static float realtimeSinceStartup => (float)Host.wall.Elapsed.TotalSeconds;
    }

    public static class Debug
    {
        public static void Log(object message) => Write(message == null ? "Null" : message.ToString());
        public static void LogError(object message) => Write("Error: " + message);
        public static void LogException(Exception exception) => Write("Exception: " + exception);

        private static void Write(string line)
        {
            lock (Host.Log)
            {
                Host.Log.Add(line);
            }
            if (Host.EchoLog)
            {
                Console.WriteLine(line);
            }
        }
    }
}
