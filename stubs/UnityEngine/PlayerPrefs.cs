// Stand-in for the Unity engine's PlayerPrefs: kept as "key=value" lines in PlayerPrefs.txt in the
// working folder, so that a game saved in one run resumes in the next.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string path = "PlayerPrefs.txt";
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
					values = File.Exists(path)
						? File.ReadAllLines(path).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1))
						: new Dictionary<string, string>();
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue) { return Values.ContainsKey(key) ? int.Parse(Values[key]) : defaultValue; }

		public static void SetInt(string key, int value) { Values[key] = value.ToString(); }

		public static string GetString(string key, string defaultValue) { return Values.ContainsKey(key) ? Values[key] : defaultValue; }

		public static void SetString(string key, string value) { Values[key] = value; }

		public static void Save() { File.WriteAllLines(path, Values.Select(p => p.Key + "=" + p.Value)); }

		public static void DeleteAll() { Values.Clear(); }
	}
}
