// Stand-in for Unity's engine: PlayerPrefs, kept as a JSON object in a file (UnityEngine).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		public static string path = "PlayerPrefs.json";
		static Dictionary<string, object> prefs;
		static string loaded;

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs != null && loaded == path) return prefs;
				loaded = path;
				prefs = new Dictionary<string, object>();
				if (File.Exists(path))
					foreach (var p in JsonDocument.Parse(File.ReadAllText(path)).RootElement.EnumerateObject())
						prefs[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : p.Value.GetString();
				return prefs;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => Prefs.ContainsKey(key);

		public static void SetInt(string key, int value)
		{
			// Each set writes the file at once. Unity keeps changes in memory until Save is called
			// or the application quits.
			Prefs[key] = value;
			Save();
		}

		public static void SetString(string key, string value)
		{
			Prefs[key] = value;
			Save();
		}

		public static void DeleteKey(string key)
		{
			Prefs.Remove(key);
			Save();
		}

		public static void DeleteAll()
		{
			Prefs.Clear();
			Save();
		}

		public static void Save() => File.WriteAllText(path, JsonSerializer.Serialize(Prefs));
	}
}
