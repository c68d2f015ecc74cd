using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Reads the resource-check server's reply: AES-128-CBC, PKCS7, Base64. A reply that can't be
/// read gives an empty string.
/// </summary>
public class AESEncryption
{
	static readonly byte[] _Key = Encoding.ASCII.GetBytes("Rc7Hn2Vb5Qx8Lm3D");
	static readonly byte[] _IV = Encoding.ASCII.GetBytes("Fs4Gj9Tk1Wp6Ye0Z");

	public static string AES_decrypt(string text)
	{
		try
		{
			using (Aes aes = Aes.Create())
			{
				byte[] data = Convert.FromBase64String(text.Trim());
				return Encoding.UTF8.GetString(aes.CreateDecryptor(_Key, _IV).TransformFinalBlock(data, 0, data.Length));
			}
		}
		catch (Exception)
		{
			return string.Empty;
		}
	}
}
