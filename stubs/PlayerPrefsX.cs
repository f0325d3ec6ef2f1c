// A small working replacement for the community PlayerPrefsX script: bools and arrays, stored as
// text through PlayerPrefs.
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX
{
	public static bool GetBool(string name, bool defaultValue) { return PlayerPrefs.GetInt(name, defaultValue ? 1 : 0) == 1; }

	public static void SetBool(string name, bool value) { PlayerPrefs.SetInt(name, value ? 1 : 0); }

	public static int[] GetIntArray(string key) { return GetIntArray(key, 0, 0); }

	public static int[] GetIntArray(string key, int defaultValue, int defaultSize)
	{
		string text = PlayerPrefs.GetString(key, null);
		if (text == null)
			return Enumerable.Repeat(defaultValue, defaultSize).ToArray();
		return Numbers(text).Select(f => (int)f).ToArray();
	}

	/// <summary>
	/// Arrays are kept as comma-separated text here, whereas the community PlayerPrefsX packs them
	/// into Base64-encoded bytes.
	/// </summary>
	public static void SetIntArray(string key, int[] intArray) { PlayerPrefs.SetString(key, string.Join(",", intArray)); }

	public static Vector3[] GetVector3Array(string key) { return GetVector3Array(key, Vector3.zero, 0); }

	public static Vector3[] GetVector3Array(string key, Vector3 defaultValue, int defaultSize)
	{
		string text = PlayerPrefs.GetString(key, null);
		if (text == null)
			return Enumerable.Repeat(defaultValue, defaultSize).ToArray();
		float[] f = Numbers(text);
		return Enumerable.Range(0, f.Length / 3).Select(i => new Vector3(f[3 * i], f[3 * i + 1], f[3 * i + 2])).ToArray();
	}

	public static void SetVector3Array(string key, Vector3[] vector3Array)
	{
		PlayerPrefs.SetString(key, string.Join(",", vector3Array.Select(v => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", v.x, v.y, v.z))));
	}

	static float[] Numbers(string text)
	{
		return text.Split(',', System.StringSplitOptions.RemoveEmptyEntries).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
	}
}
