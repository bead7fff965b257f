// Stand-in for the ZPlayerPrefs script: PlayerPrefs with keys and values encrypted by AES, the key
// and IV derived from the password and salt given to Initialize.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class ZPlayerPrefs
{
	static Aes aes;

	public static void Initialize(string password, string salt)
	{
		byte[] derived = Rfc2898DeriveBytes.Pbkdf2(password, Encoding.UTF8.GetBytes(salt), 1000, HashAlgorithmName.SHA256, 48);
		aes = Aes.Create();
		aes.Key = derived[..32];
		aes.IV = derived[32..];
	}

	static string Encrypt(string plain)
	{
		return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), aes.IV));
	}

	static string Decrypt(string cipher)
	{
		return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(cipher), aes.IV));
	}

	public static bool HasKey(string key) { return PlayerPrefs.HasKey(Encrypt(key)); }

	public static string GetString(string key)
	{
		string key2 = Encrypt(key);
		return PlayerPrefs.HasKey(key2) ? Decrypt(PlayerPrefs.GetString(key2)) : string.Empty;
	}

	public static void SetString(string key, string value) { PlayerPrefs.SetString(Encrypt(key), Encrypt(value)); }

	public static int GetInt(string key)
	{
		string value = GetString(key);
		return value == string.Empty ? 0 : int.Parse(value);
	}

	public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
}
