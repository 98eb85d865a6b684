// Stand-in for the CryptoPlayerPrefs plugin (ZKWCryptoPlayerPrefs): the same calls on the PlayerPrefs store, unencrypted.
using UnityEngine;

namespace ZKWCryptoPlayerPrefs { }

public static class CryptoPlayerPrefs {
	public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
	public static int GetInt(string key) { return PlayerPrefs.GetInt(key); }
	public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
	public static string GetString(string key) { return PlayerPrefs.GetString(key); }
	public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
	public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }
}
