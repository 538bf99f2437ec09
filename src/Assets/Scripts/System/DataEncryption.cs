/*
 * Stores an int as its text, a colon, and an uppercase hex HMAC-SHA256 of key + "|" + that text;
 * Decode returns the value only when that signature matches.
 */
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// 数值连同以键名计算的签名一起保存: 被修改或换了键名的值读回为 0
/// </summary>
public static class DataEncryption
{
    static readonly byte[] secret = Encoding.UTF8.GetBytes("SquareStack.DataEncryption");

    public static string Encryption(int value, string key)
    {
        return value + ":" + Signature(value.ToString(), key);
    }

    public static int Decode(string data, string key)
    {
        int separator = data.IndexOf(':');
        int value;
        // Any other input gives 0: no colon, an empty or non-numeric value part, or a signature
        // made for another key or value.
        if (separator > 0 && int.TryParse(data.Substring(0, separator), out value) && data.Substring(separator + 1) == Signature(data.Substring(0, separator), key))
        {
            return value;
        }
        return 0;
    }

    static string Signature(string value, string key)
    {
        using (HMACSHA256 hmac = new HMACSHA256(secret))
        {
            return BitConverter.ToString(hmac.ComputeHash(Encoding.UTF8.GetBytes(key + "|" + value))).Replace("-", "");
        }
    }
}
