// Part of the stand-in for the Unity engine: PlayerPrefs in memory, saved to a file under persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static Dictionary<string, JsonElement> _values = new Dictionary<string, JsonElement>();

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		internal static void Load()
		{
			_values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) : new Dictionary<string, JsonElement>();
		}

		public static void Save()
		{
			if (Application.persistentDataPath != null)
			{
				File.WriteAllText(FilePath, JsonSerializer.Serialize(_values));
			}
		}

		private static void Set(string key, object value)
		{
			_values[key] = JsonSerializer.SerializeToElement(value);
			// Every set writes the file at once, while Unity keeps changes in memory until Save is
			// called or the application quits.
			Save();
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }

		// Unity keeps the kind of each value: a key of another kind reads as the default.
		public static int GetInt(string key, int defaultValue = 0)
		{
			return _values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return _values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return _values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
		}

		public static bool HasKey(string key)
		{
			return _values.ContainsKey(key);
		}

		public static void DeleteAll()
		{
			_values.Clear();
			Save();
		}
	}
}
