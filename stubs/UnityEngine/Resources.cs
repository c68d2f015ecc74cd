// Stand-in for Unity's engine: Resources, TextAsset, PlayerPrefs, Application, SystemInfo, WWW
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        public static Object Load(string path)
        {
            path = path.Replace('\\', '/').Trim('/');
            if (cache.TryGetValue(path, out Object hit)) return hit;
            Object result = null;
            if (Engine.HasPrefab(path))
            {
                int slash = path.LastIndexOf('/');
                result = new GameObject(path.Substring(slash + 1), path);
            }
            else
            {
                string file = FindFile(path);
                if (file != null)
                {
                    string stem = Path.GetFileNameWithoutExtension(file);
                    string ext = Path.GetExtension(file).ToLowerInvariant();
                    // Audio files give an AudioClip that carries only the file's name and no sound
                    // data, unlike Unity, which loads the clip's audio.
                    if (ext == ".wav" || ext == ".ogg" || ext == ".mp3")
                        result = new AudioClip { name = stem };
                    else
                    {
                        byte[] data = File.ReadAllBytes(file);
                        result = new TextAsset(data) { name = stem };
                    }
                }
            }
            if (result != null) cache[path] = result;
            return result;
        }

        /// <summary>
        /// Does nothing and returns no AsyncOperation, unlike Unity, which unloads assets no longer
        /// referenced; this stub's cache keeps every loaded asset until Reset.
        /// </summary>
        public static void UnloadUnusedAssets() { }

        internal static void Reset() { cache.Clear(); }

        static string FindFile(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            string[] parts = path.Split('/');
            for (int i = 0; i < parts.Length; i++)
            {
                if (!Directory.Exists(dir)) return null;
                bool last = i == parts.Length - 1;
                string next = null;
                if (!last)
                {
                    foreach (string d in Directory.GetDirectories(dir))
                        if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) { next = d; break; }
                }
                else
                {
                    string[] files = Directory.GetFiles(dir);
                    Array.Sort(files, StringComparer.Ordinal);
                    foreach (string f in files)
                        if (string.Equals(Path.GetFileNameWithoutExtension(f), parts[i], StringComparison.OrdinalIgnoreCase)) { next = f; break; }
                }
                if (next == null) return null;
                dir = next;
            }
            return dir;
        }
    }

    public sealed class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] data) { this.data = data; }
        public string text { get { return Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return data; } }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;   // value prefixed with its type: "i:" or "s:"

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                string file = FilePath;
                if (File.Exists(file))
                    foreach (string line in File.ReadAllLines(file))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                    }
                return values;
            }
        }

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out string v) && v.StartsWith("i:") && int.TryParse(v.Substring(2), out int n) ? n : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, "i:" + value); }
        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out string v) && v.StartsWith("s:") ? v.Substring(2) : defaultValue;
        }

        public static void SetString(string key, string value) { Set(key, "s:" + value); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        static void Set(string key, string typed)
        {
            Values[key] = typed;
            var sb = new StringBuilder();
            foreach (var kv in values) sb.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
            // The whole file is rewritten on every set, whereas Unity keeps changes in memory
            // until PlayerPrefs.Save or quit.
            File.WriteAllText(FilePath, sb.ToString());
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }

        internal static void Reset() { values = null; }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Korean = 23, Unknown = 42 }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Always English here, unlike Unity, which reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        public static string persistentDataPath
        {
            get
            {
                // Taken from GAME_DATA_DIR or a folder under the user profile, rather than Unity's
                // per-platform application data path.
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game-data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static NetworkReachability internetReachability
        {
            get
            {
                // Depends only on whether GAME_SERVER is set, not on any real network state as in
                // Unity.
                return string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER"))
                    ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
            }
        }

        /// <summary>
        /// Only logs the URL, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) { Engine.Log("url: " + url); }
        public static void LoadLevel(string name) { Engine.RequestLoad(name); }
        public static void Quit() { Engine.RequestQuit(); }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = System.Security.Cryptography.SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }

        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    public sealed class WWW
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        internal readonly Task task;
        volatile bool done;
        string _text = "", _error;

        public WWW(string url, WWWForm form)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (string.IsNullOrEmpty(server))
            {
                _error = "Could not resolve host: no network";
                done = true;
                task = Task.CompletedTask;
                return;
            }
            string pathAndQuery = Uri.TryCreate(url, UriKind.Absolute, out Uri uri) ? uri.PathAndQuery : "/" + url.TrimStart('/');
            string target = server.TrimEnd('/') + pathAndQuery;
            task = Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage resp = form == null
                        ? await http.GetAsync(target)
                        : await http.PostAsync(target, new FormUrlEncodedContent(form.fields));
                    string body = await resp.Content.ReadAsStringAsync();
                    if (resp.IsSuccessStatusCode) { _text = body; _error = null; }
                    else { _text = ""; _error = (int)resp.StatusCode + " " + resp.ReasonPhrase; }
                }
                catch (Exception e) { _text = ""; _error = e.Message; }
                finally { done = true; }
            });
        }

        public bool isDone { get { return done; } }
        public string text { get { return done ? _text : ""; } }
        public string error { get { return done ? _error : null; } }
    }
}
