// Stand-in for the outside RijndaelManaged_Example snippet: RijndaelExample.Encrypt / Decrypt turn
// a string into base64 AES-256-CBC text and back, with a fixed key and IV (so the same text always
// encrypts the same way: GUI_Login uses encrypted texts as PlayerPrefs keys).
using System;
using System.Security.Cryptography;
using System.Text;

namespace RijndaelManaged_Example
{
	public class RijndaelExample
	{
		static readonly byte[] tKey = SHA256.HashData(Encoding.UTF8.GetBytes("runner-login-key-3Fv8Pz"));
		static readonly byte[] tIV = MD5.HashData(Encoding.UTF8.GetBytes("runner-login-iv-K5m1"));

		public static string Encrypt(string plainText)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = tKey;
				return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText ?? string.Empty), tIV, PaddingMode.PKCS7));
			}
		}

		// An empty text (nothing stored) decrypts to an empty text.
		public static string Decrypt(string cipherText)
		{
			if (string.IsNullOrEmpty(cipherText))
				return string.Empty;
			using (Aes aes = Aes.Create())
			{
				aes.Key = tKey;
				return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(cipherText), tIV, PaddingMode.PKCS7));
			}
		}
	}
}
