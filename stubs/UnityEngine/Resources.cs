// Plain stand-in for Unity's engine (resources, player prefs, application, log and WWW downloads), written for
// this project.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        private static Dictionary<string, string> _files;
        private static readonly Dictionary<string, Object> Loaded = new Dictionary<string, Object>();

        /// <summary>
        /// Host-registered prefabs, then files under any Resources folder of Application.dataPath:
        /// a .png as a Texture2D, any other file as a TextAsset.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            GameObject prefab;
            // Asking for Object looks only at registered prefabs and never at files, whereas
            // Unity's Resources.Load returns an asset of any type found at the path.
            if (typeof(T) == typeof(GameObject) || typeof(T) == typeof(Object))
            {
                return Engine.Prefabs.TryGetValue(path, out prefab) ? prefab as T : null;
            }
            string key = typeof(T).Name + ":" + path;
            Object asset;
            if (Loaded.TryGetValue(key, out asset))
            {
                return asset as T;
            }
            string file = FindFile(path, typeof(T) == typeof(Texture2D));
            if (file == null)
            {
                return null;
            }
            if (typeof(T) == typeof(Texture2D))
            {
                var texture = new Texture2D(2, 2);
                texture.LoadImage(File.ReadAllBytes(file));
                asset = texture;
            }
            else
            {
                asset = new TextAsset { text = File.ReadAllText(file) };
            }
            asset.name = Path.GetFileNameWithoutExtension(file);
            Loaded[key] = asset;
            return asset as T;
        }

        private static string FindFile(string path, bool png)
        {
            if (_files == null)
            {
                _files = new Dictionary<string, string>();
                if (Directory.Exists(Application.dataPath))
                {
                    foreach (string file in Directory.GetFiles(Application.dataPath, "*", SearchOption.AllDirectories))
                    {
                        string relative = file.Replace('\\', '/');
                        int at = relative.LastIndexOf("/Resources/", StringComparison.Ordinal);
                        if (at >= 0)
                        {
                            string name = relative.Substring(at + 11);
                            string ext = Path.GetExtension(name).ToLowerInvariant();
                            _files[(ext == ".png" ? "png:" : "text:") + name.Substring(0, name.Length - ext.Length)] = file;
                        }
                    }
                }
            }
            string found;
            return _files.TryGetValue((png ? "png:" : "text:") + path, out found) ? found : null;
        }

        internal static void Unload()
        {
            _files = null;
            Loaded.Clear();
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;
        private static string _loadedFrom;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null || _loadedFrom != FilePath)
                {
                    _loadedFrom = FilePath;
                    _values = new Dictionary<string, string>();
                    if (File.Exists(_loadedFrom))
                    {
                        foreach (string line in File.ReadAllLines(_loadedFrom))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                            {
                                _values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                            }
                        }
                    }
                }
                return _values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string value;
            int result;
            return Values.TryGetValue(key, out value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        /// <summary>
        /// Each change rewrites the whole file at once, while Unity keeps changes in memory until
        /// PlayerPrefs.Save is called or the application quits; this stub has no public Save.
        /// </summary>
        private static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        private static void Save()
        {
            var text = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in Values)
            {
                text.Append(Escape(pair.Key)).Append('\t').Append(Escape(pair.Value)).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, text.ToString());
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        }

        private static string Unescape(string s)
        {
            return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");
        }

        internal static void Unload()
        {
            _values = null;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor,
        OSXPlayer,
        WindowsPlayer,
        WindowsEditor,
        IPhonePlayer,
        Android,
        LinuxPlayer,
        LinuxEditor
    }

    public static class Application
    {
        private static string _persistentDataPath;

        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

        /// <summary>
        /// Always true, while Unity gives false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying
        {
            get { return true; }
        }

        public static string dataPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Assets"); }
        }

        /// <summary>
        /// A per-user folder; tests point it at a folder of their own.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    _persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "PlatformGame");
                }
                Directory.CreateDirectory(_persistentDataPath);
                return _persistentDataPath;
            }
            set { _persistentDataPath = value; }
        }

        public static void OpenURL(string url)
        {
            Engine.Output("OpenURL " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Output(message == null ? "Null" : message.ToString());
        }

        public static void LogError(object message)
        {
            // Goes to the same output as Log with no error marking, unlike Unity, which logs it as
            // an error.
            Log(message);
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }
    }

    /// <summary>
    /// A download done at once when made (http, https or file url) with a short timeout; error is null on success.
    /// </summary>
    public class WWW : CustomYieldInstruction
    {
        public WWW(string url)
        {
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    bytes = File.ReadAllBytes(new Uri(url).LocalPath);
                }
                else
                {
                    // The call blocks the calling thread for up to two seconds, whereas Unity's
                    // WWW downloads in the background.
                    using (var client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(2) })
                    {
                        HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult();
                        bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                        if (!response.IsSuccessStatusCode)
                        {
                            error = (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                error = e.Message;
                bytes = new byte[0];
            }
        }

        public string error { get; private set; }
        public byte[] bytes { get; private set; }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        /// <summary>
        /// A failed or non-image download gives a blank 8x8 texture, as Unity's does.
        /// </summary>
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(8, 8);
                if (error == null)
                {
                    t.LoadImage(bytes);
                }
                return t;
            }
        }

        /// <summary>
        /// Always false because the download already finished in the constructor, whereas Unity's
        /// WWW keeps waiting until its download is done.
        /// </summary>
        public override bool keepWaiting
        {
            get { return false; }
        }
    }
}
