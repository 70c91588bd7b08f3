// Stand-in for Unity's UnityEngine.PlayerPrefs: ints and strings kept in PlayerPrefs.json under Application.persistentDataPath (written by Save).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> prefs;

		static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, JsonElement> all {
			get {
				if (prefs == null) prefs = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)) : new Dictionary<string, JsonElement>();
				return prefs;
			}
		}

		public static bool HasKey(string key) { return all.ContainsKey(key); }
		public static void SetInt(string key, int value) { all[key] = JsonSerializer.SerializeToElement(value); }
		public static void SetString(string key, string value) { all[key] = JsonSerializer.SerializeToElement(value); }

		public static int GetInt(string key)
		{
			JsonElement e;
			return all.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetInt32() : 0;
		}

		public static string GetString(string key)
		{
			JsonElement e;
			return all.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : "";
		}

		public static void Save() { File.WriteAllText(file, JsonSerializer.Serialize(all)); }

		// The next use reads the file again (from the data folder in force then).
		internal static void Reload() { prefs = null; }
	}
}
