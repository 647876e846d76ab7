// Stand-in for Anti-Cheat Toolkit's obscured types and prefs: plain values; prefs kept in a JSON file (env PREFS_FILE, default prefs.json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        readonly int value;
        ObscuredInt(int value) { this.value = value; }
        public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);
        public static implicit operator int(ObscuredInt o) => o.value;
        public static ObscuredInt operator ++(ObscuredInt o) => o.value + 1;
        public override bool Equals(object obj) => obj is ObscuredInt o ? o.value == value : obj is int i && i == value;
        public override int GetHashCode() => value;
        public override string ToString() => value.ToString();
    }

    public struct ObscuredBool
    {
        readonly bool value;
        ObscuredBool(bool value) { this.value = value; }
        public static implicit operator ObscuredBool(bool value) => new ObscuredBool(value);
        public static implicit operator bool(ObscuredBool o) => o.value;
        public override string ToString() => value.ToString();
    }

    /// <summary>Ints and bools (as 0/1) by key, read from the file on first use and written on every Set.</summary>
    public static class ObscuredPrefs
    {
        static Dictionary<string, int> prefs;
        static string path;

        static Dictionary<string, int> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                path = Environment.GetEnvironmentVariable("PREFS_FILE");
                if (string.IsNullOrEmpty(path)) path = "prefs.json";
                return prefs = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(path)) : new Dictionary<string, int>();
            }
        }

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static int GetInt(string key) => Prefs.TryGetValue(key, out int v) ? v : 0;
        public static bool GetBool(string key) => GetInt(key) != 0;
        public static void SetBool(string key, bool value) => SetInt(key, value ? 1 : 0);

        public static void SetInt(string key, int value)
        {
            Prefs[key] = value;
            File.WriteAllText(path, JsonSerializer.Serialize(prefs));
        }

        // A relaunch: the next use rereads the file.
        static void ResetState() => prefs = null;
    }
}
