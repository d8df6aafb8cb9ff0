using System;
using System.Text;

/// <summary>
/// Puts a value into the form the shop pages take in their query (user id, market name). It only
/// encodes; nothing here turns the form back.
/// </summary>
public class Cryption
{
	public static string EncryptString(string text)
	{
		if (text == null)
		{
			return string.Empty;
		}
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
	}
}
