/*
 * An int becomes its decimal text, which is encrypted with DES under a fixed key and IV and
 * returned as Base64; DecryptDES2Int undoes these steps in reverse. Each call makes its own
 * provider, so nothing is shared but the key and IV.
 */
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Keeps numbers encrypted in memory (DES, Base64), so a memory editor cannot find them.
/// </summary>
public static class EncryptUtil
{
	static readonly byte[] key = Encoding.ASCII.GetBytes("Rn4e8Kq2");
	static readonly byte[] iv = Encoding.ASCII.GetBytes("x7Lp3Wd9");

	public static string EncryptDES(int value)
	{
		using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
		{
			byte[] plain = Encoding.UTF8.GetBytes(value.ToString());
			return Convert.ToBase64String(des.CreateEncryptor(key, iv).TransformFinalBlock(plain, 0, plain.Length));
		}
	}

	public static int DecryptDES2Int(string text)
	{
		using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
		{
			byte[] cipher = Convert.FromBase64String(text);
			return int.Parse(Encoding.UTF8.GetString(des.CreateDecryptor(key, iv).TransformFinalBlock(cipher, 0, cipher.Length)));
		}
	}
}
