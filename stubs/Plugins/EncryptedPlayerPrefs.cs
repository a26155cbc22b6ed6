// Stand-in for the outside EncryptedPlayerPrefs snippet: values kept in UnityEngine.PlayerPrefs
// (as text under the caller's key) with an HMAC-SHA256 check under the companion key KEY + "_check";
// a value whose check is missing or does not match reads as the default.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class EncryptedPlayerPrefs
{
	static readonly byte[] tSecret = Encoding.UTF8.GetBytes("runner-prefs-check-7Qw2Lx9");

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.SetString(key + "_check", Check(key, value));
	}

	public static string GetString(string key, string defaultValue)
	{
		string sValue = PlayerPrefs.GetString(key);
		string sCheck = PlayerPrefs.GetString(key + "_check");
		return sCheck != string.Empty && sCheck == Check(key, sValue) ? sValue : defaultValue;
	}

	public static void SetInt(string key, int value)
	{
		SetString(key, value.ToString(CultureInfo.InvariantCulture));
	}

	// 0 when the key is missing or tampered with.
	public static int GetInt(string key)
	{
		int i;
		return int.TryParse(GetString(key, string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : 0;
	}

	// The key is part of the hashed text, so a value copied under another key is refused too.
	static string Check(string key, string value)
	{
		return Convert.ToBase64String(HMACSHA256.HashData(tSecret, Encoding.UTF8.GetBytes(key + "\n" + value)));
	}
}
