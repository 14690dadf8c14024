// Stand-in for Unity's PlayerPrefs: kept in a JSON file, playerprefs.json in the working directory or the path in
// env PLAYERPREFS_FILE, written on each Set, so a saved game outlives the run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string path
        {
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.json"; }
        }

        static Dictionary<string, string> load()
        {
            if (!File.Exists(path))
                return new Dictionary<string, string>();
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
        }

        public static string GetString(string key, string defaultValue)
        {
            return load().TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static int GetInt(string key, int defaultValue)
        {
            return int.Parse(GetString(key, defaultValue.ToString()));
        }

        public static void SetString(string key, string value)
        {
            var prefs = load();
            prefs[key] = value;
            File.WriteAllText(path, JsonSerializer.Serialize(prefs, new JsonSerializerOptions { WriteIndented = true }));
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }

        public static void DeleteAll()
        {
            File.Delete(path);
        }
    }
}
