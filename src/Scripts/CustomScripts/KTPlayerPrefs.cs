/*
 * Stores ints in PlayerPrefs as strings of the form "hash$value", under a key prefixed with the
 * key's hash, and reads them back from the part after '$'. Strings pass through unchanged, and
 * every write saves at once.
 */
using UnityEngine;

public static class KTPlayerPrefs {
	public static void SetInt(string key, int val) {
		PlayerPrefs.SetString(GetKey(key), GetValue(val));
		PlayerPrefs.Save();
	}

	public static int GetInt(string key) {
		return GetActualValue(key);
	}

	public static void SetString(string key, string val) {
		PlayerPrefs.SetString(key, val);
		PlayerPrefs.Save();
	}
	
	public static string GetString(string key) {
		return PlayerPrefs.GetString(key);
	}

	public static void Reset() {
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Returns 0 when the stored text has no '$' or its number fails to parse. SetInt(key, 7)
	/// stores "7$7", because an int hashes to itself.
	/// </summary>
	private static int GetActualValue(string key) {
		string val = PlayerPrefs.GetString(GetKey(key));
		if(val != null) {
			string[] parts = val.Split('$');
			if(parts.Length > 1) {
				string intString = parts[1];
				int v = 0;
				int.TryParse(intString, out v);
				return v;
			} else {
				return 0;
			}
		} else {
			return 0;
		}
	}

	private static string GetKey(string key) {
		return key.GetHashCode() + key;
	}

	private static string GetValue(int val) {
		return val.GetHashCode() + "$" + val;
	}
}
