// Stand-in for the Unity 4 engine: preferences kept in a file in the data folder, so a later run sees
// what an earlier one saved.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using LitJson;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static Dictionary<string, string> Values
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (values == null || loadedFrom != path)
				{
					loadedFrom = path;
					values = File.Exists(path) ? JsonMapper.ToObject<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
				}
				return values;
			}
		}

		internal static void Reload()
		{
			values = null;
		}

		static void Set(string key, string value)
		{
			Values[key] = value;
			Save();
		}

		static string Get(string key, char kind)
		{
			string value;
			return Values.TryGetValue(key, out value) && value[0] == kind ? value.Substring(2) : null;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture));
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			string value = Get(key, 'i');
			return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
		}

		public static void SetString(string key, string value)
		{
			Set(key, "s:" + value);
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Get(key, 's') ?? defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
			Save();
		}

		public static void Save()
		{
			Dictionary<string, string> current = Values;
			File.WriteAllText(loadedFrom, JsonMapper.ToJson(current));
		}
	}
}
