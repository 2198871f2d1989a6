using System;
using System.Text;
using System.Security.Cryptography;
using LZ4 ;

public  static class EGUtils
{
    /// <summary>
    /// UTF-8 bytes, then LZ4 Wrap, then Base64; Decompress undoes these steps in reverse order.
    /// </summary>
    public static string Compress(string s)
    {
        byte[] compressed  = LZ4.LZ4Codec.Wrap(System.Text.Encoding.UTF8.GetBytes(s));
        return Convert.ToBase64String(compressed);
    }
    public static string Decompress(string s)
    {
        // Input that is not Base64 throws FormatException before Unwrap runs.
        byte[] compressed = LZ4.LZ4Codec.Unwrap(Convert.FromBase64String(s));
        return System.Text.Encoding.UTF8.GetString(compressed);
    }

    /// <summary>
    /// Lowercase hex of the 16-byte digest, always 32 characters.
    /// </summary>
    public static string md5(string data)
    {
        return BitConverter.ToString(encryptData(data)).Replace("-", string.Empty).ToLower();
    }

    private static byte []encryptData(string data)
    {
        byte[] hash;
        MD5 md5 = new MD5CryptoServiceProvider();
        UTF8Encoding encoder = new UTF8Encoding();

        hash = md5.ComputeHash(encoder.GetBytes(data));

        return hash;
    }

}
