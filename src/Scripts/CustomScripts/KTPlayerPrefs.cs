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

	private static int GetActualValue(string key) {
		string val = PlayerPrefs.GetString(GetKey(key));
		if(val != null) {
			string[] newString = val.Split('$');
			if(newString.Length > 1) {
				string intString = newString[1];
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
		string s = string.Empty;
		s = string.Empty + key.GetHashCode() + key;

		return s;
	}

	private static string GetValue(int val) {
		string s = string.Empty;
		s = string.Empty + val.GetHashCode() + "$" + val;

		return s;
	}
}
