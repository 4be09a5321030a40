// Stand-in for Unity's engine: Application (paths, language, scene loading, URL, quit),
// AsyncOperation, SystemInfo, Resources and TextAsset.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Chinese,
        English,
        French,
        German,
        Japanese,
        Korean,
        Spanish,
        Unknown
    }

    public static class Application
    {
        public static string dataPath => Host.DataPath;

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(Host.PersistentDataPath);
                return Host.PersistentDataPath;
            }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                // This stub reports only Chinese or English, from the UI culture, while Unity
                // reports the device language from its full list.
                bool chinese = CultureInfo.CurrentUICulture.Name.StartsWith("zh", StringComparison.OrdinalIgnoreCase);
                return chinese ? SystemLanguage.Chinese : SystemLanguage.English;
            }
        }

        // Scenes are engine assets and are not shipped: loading one only clears the old scene's
        // root objects (those not kept by DontDestroyOnLoad), at the end of the frame.
        public static void LoadLevel(string name)
        {
            foreach (GameObject go in Host.objects.ToArray())
            {
                if ((object)go.transform.parent == null && !go.keep)
                {
                    Object.Destroy(go);
                }
            }
            Debug.Log("Loaded scene " + name + " (empty: scenes are not shipped)");
        }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            // In this stub the old scene is cleared at once, while Unity loads the new scene in
            // the background over later frames.
            LoadLevel(levelName);
            return new AsyncOperation();
        }

        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        public static void Quit() => Host.QuitRequested = true;
    }

    public class AsyncOperation : YieldInstruction
    {
        private readonly int m_frame = Host.frames;

        public bool isDone => Host.frames > m_frame;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => Host.DeviceUniqueIdentifier;
        public static string operatingSystem => Host.OperatingSystem;
    }

    public static class Resources
    {
        private static readonly string[] s_extensions = { ".txt", ".csv", ".xml", ".json", ".bytes" };

        // Only text assets are found; prefabs, art and sound are not shipped and give null.
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            if (assets.ContainsKey(path))
            {
                return assets[path];
            }
            foreach (string extension in s_extensions)
            {
                string file = Path.Combine(Host.ResourcesFolder, path + extension);
                if (File.Exists(file))
                {
                    return new TextAsset(File.ReadAllBytes(file), Path.GetFileName(path));
                }
            }
            Debug.Log("Resources.Load: " + path + " is not shipped (a Unity asset)");
            return null;
        }

        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_bytes;

        internal TextAsset(byte[] bytes, string name)
        {
            m_bytes = bytes;
            this.name = name;
        }

        public byte[] bytes => m_bytes;
        public string text => Encoding.UTF8.GetString(m_bytes).TrimStart('\uFEFF');
    }
}
