/*
 * Builds an MD5 request signature: Generate joins the URL, the optional data, the time and a key
 * with spaces and hashes the result. The key is cut from a text resource that is loaded once and
 * cached, or from an inline fallback when the resource is missing, starting at an offset read from
 * the source's own trailing hex digits.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

public class RequestHash {
	private static readonly int KEY_LENGTH = 32;
	private static readonly string KEY_FILENAME = "RequestHashKey";
	private static TextAsset _keySourceAsset;

	public static string Generate(string url, string data, string time) {
		string key = ExtractKey();
		string v = url;

		if (data != null) {
			v += " " + data;
		}

		// With data present the hashed text is "url data time key"; with null data it is "url time
		// key".
		v += " " + time + " " + key;
		return Md5Sum(v);
	}

	private static string ExtractKey() {
		string keySource = "REQUEST_HASH_KEY_SOURCE_PLACEHOLDER";
		if (_keySourceAsset == null) {
			_keySourceAsset = Resources.Load(KEY_FILENAME) as TextAsset;
		}
		if (_keySourceAsset != null) {
			keySource = _keySourceAsset.text;
		}
		int keyIndex = GetKeyIndex(keySource);

		return GetKey(keySource, keyIndex, KEY_LENGTH);
	}

	private static int GetKeyIndex(string keySource) {
		int index = keySource.Length - 1;
		// The offset sits in the source's last characters, as many as the hex form of Length - 1
		// needs: a 300-character source gives 299 = 12B, so its last three characters are parsed
		// as hex, and a non-hex character there throws FormatException.
		int hexLen = index.ToString("X").Length;
		string hexStr = keySource.Substring(keySource.Length - hexLen, hexLen);

		return Int32.Parse(hexStr, System.Globalization.NumberStyles.HexNumber);
	}

	private static string GetKey(string source, int index, int length) {
		int keySourceLen = source.Length;

		// dif is how far 32 characters would run past the end: with 100 characters and index 80,
		// dif = 12, so the key is characters 80-99 followed by characters 0-11.
		int dif = length - (keySourceLen - index);

		if (dif > 0) {
			return source.Substring(index, length - dif) + source.Substring(0, dif);
		} else {
			return source.Substring(index, length);
		}
	}

	public static string Md5Sum(string strToEncrypt) {
		UTF8Encoding ue = new UTF8Encoding();
		byte[] bytes = ue.GetBytes(strToEncrypt);

		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		byte[] hashBytes = md5.ComputeHash(bytes);

		string hashString = "";

		for (int i = 0; i < hashBytes.Length; i++) {
			// Each byte becomes two lowercase hex digits, so MD5's 16 bytes give 32 characters.
			hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
		}

		ue = null;
		ReleaseArray(bytes);
		ReleaseArray(hashBytes);
 
		return hashString.PadLeft(32, '0');
	}

	public static double GetNowTimestamp() {
		return ConvertToTimestamp(DateTime.Now);
	}

	public static double ConvertToTimestamp(DateTime value) {
		// The epoch is converted to local time so that subtracting it from a local value such as
		// DateTime.Now gives seconds since the Unix epoch, fraction included.
		TimeSpan span = value - new DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime();
		return (double)span.TotalSeconds;
	}

	public static void ReleaseArray(byte[] objects) {
		objects = null;
	}
}
