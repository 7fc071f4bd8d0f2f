// Stand-in for Unity's PlayerPrefs: kept in memory and written to "playerprefs.txt" in Application.persistentDataPath
// on every change; read from that file when first used after the path is set (or after EngineLoop.Reset).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, KeyValuePair<char, string>> values;
        static string loadedFrom;
        static readonly object gate = new object();

        static string FilePath(string dir) { return string.IsNullOrEmpty(dir) ? null : Path.Combine(dir, "playerprefs.txt"); }

        static Dictionary<string, KeyValuePair<char, string>> Values
        {
            get
            {
                string dir = Application.persistentDataPath;
                if (values != null && loadedFrom == dir) return values;
                values = new Dictionary<string, KeyValuePair<char, string>>();
                loadedFrom = dir;
                var file = FilePath(dir);
                if (file != null && File.Exists(file))
                    foreach (var line in File.ReadAllLines(file))
                    {
                        var parts = line.Split(' ');
                        if (parts.Length == 3 && parts[0].Length == 1)
                            values[Uri.UnescapeDataString(parts[1])] = new KeyValuePair<char, string>(parts[0][0], Uri.UnescapeDataString(parts[2]));
                    }
                return values;
            }
        }

        static void Set(string key, char type, string value)
        {
            lock (gate) { Values[key] = new KeyValuePair<char, string>(type, value); Save(); }
        }
        static string Get(string key, char type)
        {
            lock (gate) { return Values.TryGetValue(key, out var v) && v.Key == type ? v.Value : null; }
        }

        public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }
        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { var s = Get(key, 'i'); return s == null ? defaultValue : int.Parse(s, CultureInfo.InvariantCulture); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { var s = Get(key, 'f'); return s == null ? defaultValue : float.Parse(s, CultureInfo.InvariantCulture); }
        public static bool HasKey(string key) { lock (gate) return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (gate) { if (Values.Remove(key)) Save(); } }
        public static void DeleteAll() { lock (gate) { Values.Clear(); Save(); } }

        public static void Save()
        {
            lock (gate)
            {
                var file = FilePath(loadedFrom);
                if (values == null || file == null) return;
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                var lines = new List<string>();
                // Each entry is saved as one line: a type letter, the escaped key and the escaped
                // value, separated by single spaces. Escaping keeps spaces out of key and value,
                // so the three-part split when the file is read back still holds.
                foreach (var p in values) lines.Add(p.Value.Key + " " + Uri.EscapeDataString(p.Key) + " " + Uri.EscapeDataString(p.Value.Value));
                File.WriteAllLines(file, lines);
            }
        }

        internal static void Forget() { lock (gate) { values = null; loadedFrom = null; } }
    }
}
