// Stand-in for the Unity engine: PlayerPrefs, kept in a JSON file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Load()
        {
            return File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        public static string GetString(string key) { return GetString(key, string.Empty); }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Load().TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            var prefs = Load();
            prefs[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
        }

        public static bool HasKey(string key) { return Load().ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            var prefs = Load();
            if (prefs.Remove(key)) File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
        }

        /// <summary>
        /// A number saved with SetString is read back here as an int, unlike Unity, which keeps int
        /// and string values apart and gives the default.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return int.TryParse(GetString(key, null), out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }

        /// <summary>Each Set writes the file at once: nothing is left to save.</summary>
        public static void Save() { }
    }
}
