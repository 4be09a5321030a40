using System;
using System.Collections;
using System.IO;
using System.Reflection;
using GameServer;
using UnityEngine;
using Xunit;

namespace IxvoRo.Tests
{
    /// <summary>
    /// The game as the player starts it, once for the whole run (its classes are static, as in
    /// Unity): the first scene's objects, GameStart's first frame, the stand-in server in-process
    /// and WWWController pointed at 127.0.0.1.
    /// </summary>
    internal static class Game
    {
        public static StandInGameServer Server { get; private set; }

        public static WWWController Www
        {
            get { return GameObject.Find("WWWManager").GetComponent<WWWController>(); }
        }

        public static void Start()
        {
            if (Server != null)
            {
                // What the last test set going (a screen being entered, a reply on its way) ends
                // before the next one starts.
                Host.RunUntil(() => false, 2f);
                return;
            }
            Host.PersistentDataPath = NewFolder();
            Server = new StandInGameServer();
            Server.Start();
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => Server.Stop();
            StartScene();
            Www.RemoteServerURL = "127.0.0.1";
            Wait(() => GameController.CurrentUIController is MainUIController);
        }

        /// <summary>
        /// A first start on a new device: a fresh data folder and a new GameInstance built by a
        /// new GameStart.
        /// </summary>
        public static void Restart()
        {
            Start();
            Host.PersistentDataPath = NewFolder();
            typeof(GameInstance).GetField("m_hInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            StartScene();
        }

        public static bool Wait(Func<bool> condition, float fSeconds = 10f)
        {
            return Host.RunUntil(condition, fSeconds);
        }

        /// <summary>
        /// Sends a request with a handler that keeps its answer, and waits for that answer.
        /// </summary>
        public static T Ask<T>(Action<Func<T, IEnumerator>> request)
        {
            bool bDone = false;
            T result = default(T);
            request(r => { result = r; bDone = true; return Done(); });
            Assert.True(Wait(() => bDone));
            return result;
        }

        /// <summary>
        /// A handler's coroutine with nothing left to do.
        /// </summary>
        public static IEnumerator Done()
        {
            yield break;
        }

        public static string Text(Transform label)
        {
            return label.GetComponent<UILabel>().text;
        }

        public static string NewFolder()
        {
            string szPath = Path.Combine(Path.GetTempPath(), "IxvoRo.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(szPath);
            return szPath;
        }

        /// <summary>
        /// The first scene's objects that the start code looks up, and the frame that starts them.
        /// </summary>
        private static void StartScene()
        {
            GameStart start = new GameObject("GameStart").AddComponent<GameStart>();
            start.SoundEffect = Sound("SoundEffect");
            start.ContSoundEffect = Sound("ContSoundEffect");
            start.BGM = Sound("BGM");
            start.CustomerSoundEffect = Sound("CustomerSoundEffect");
            new GameObject("Main Camera").AddComponent<Camera>();
            new GameObject("GAv3").AddComponent<GoogleAnalyticsV3>();
            Host.Frame();
        }

        private static GameObject Sound(string szName)
        {
            GameObject sound = new GameObject(szName);
            sound.AddComponent<AudioSource>();
            return sound;
        }
    }
}
