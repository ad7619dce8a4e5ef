// Stand-in for Unity's engine (UnityEngine): Application, PlayerPrefs (a plain key=value text file) and Debug.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using EngineHost;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, LinuxPlayer = 13 }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// Always LinuxPlayer here, whatever machine runs it; Unity reports the running player's
        /// platform.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        // Ends the host's loop.
        public static void Quit() { Host.QuitRequested = true; }

        // There is no browser: the address is logged.
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        internal static void Reset() { logMessageReceived = null; }
    }

    // Saved as lines "key=i:5", "key=f:0.5", "key=s:text" at Host.PrefsPath (memory only while it is null).
    public static class PlayerPrefs
    {
        internal static string path;
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value ?? ""; }
        public static int GetInt(string key, int defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { object v; return values.TryGetValue(key, out v) && v is float f ? f : v is int i ? i : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { object v; return values.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }

        public static void Save()
        {
            // Without a path nothing is written, and values last only while the process runs;
            // Unity's Save writes to the platform's storage, and Unity also saves prefs on
            // quitting, which nothing here does.
            if (path == null) return;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> kv in values)
            {
                string v = kv.Value is int i ? "i:" + i.ToString(CultureInfo.InvariantCulture)
                    : kv.Value is float f ? "f:" + f.ToString("R", CultureInfo.InvariantCulture)
                    : "s:" + ((string)kv.Value).Replace("\n", "\\n");
                lines.Add(kv.Key + "=" + v);
            }
            File.WriteAllLines(path, lines);
        }

        internal static void Load()
        {
            values.Clear();
            if (path == null || !File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                if (eq < 0) continue;
                string key = line.Substring(0, eq).Trim(), v = line.Substring(eq + 1).Trim();
                char type = v.Length > 1 && v[1] == ':' ? v[0] : ' ';
                int i; float f;
                if (type == 'i' || type == 'f' || type == 's') v = v.Substring(2);
                // An untagged value, as a user writes it: a whole number, else a number, else text.
                else type = int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? 'i'
                    : float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? 'f' : 's';
                if (type == 'i') values[key] = int.Parse(v, CultureInfo.InvariantCulture);
                else if (type == 'f') values[key] = float.Parse(v, CultureInfo.InvariantCulture);
                else values[key] = v.Replace("\\n", "\n");
            }
        }
    }

    // Each line goes to Host.Log as "[game time] message" and to Application.logMessageReceived.
    public static class Debug
    {
        public static void Log(object message) { Write(message, LogType.Log, ""); }
        public static void LogError(object message) { Write(message, LogType.Error, ""); }

        public static void LogException(Exception e)
        {
            string where = (e.StackTrace ?? "").Split('\n')[0].Trim();
            Write(e.GetType().Name + ": " + e.Message + " " + where, LogType.Exception, e.StackTrace ?? "");
        }

        static void Write(object message, LogType type, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            string prefix = type == LogType.Log ? "" : type + ": ";
            Host.Log.WriteLine(string.Format(CultureInfo.InvariantCulture, "[{0:0.00}] {1}{2}", Time.time, prefix, text));
            Application.Raise(text, stackTrace, type);
        }
    }
}
