using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encrypts the save file and the data tables: AES-256-CBC over UTF-8 text, written as Base64.
/// </summary>
public class PushEncryptor
{
	static readonly byte[] _Key = Encoding.ASCII.GetBytes("p9Xk2mQv7Lw4Rt8Zc1Nf6Hb3Jd5Sg0Ya");
	static readonly byte[] _IV = Encoding.ASCII.GetBytes("Ue4Ko7Wq2Pm9Xr1T");

	public static string Encrypt(string text)
	{
		using (Aes aes = Aes.Create())
		{
			byte[] data = Encoding.UTF8.GetBytes(text);
			return Convert.ToBase64String(aes.CreateEncryptor(_Key, _IV).TransformFinalBlock(data, 0, data.Length));
		}
	}

	public static string Decrypt(string text)
	{
		using (Aes aes = Aes.Create())
		{
			byte[] data = Convert.FromBase64String(text.Trim());
			return Encoding.UTF8.GetString(aes.CreateDecryptor(_Key, _IV).TransformFinalBlock(data, 0, data.Length));
		}
	}
}
