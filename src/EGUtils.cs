/*
 * Converts strings to Base64 text of an LZ4-wrapped block and back, and hashes UTF-8 text to a
 * lowercase hexadecimal MD5 string. Decompress only accepts Base64 text holding a wrapped block,
 * such as Compress produces.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using LZ4 ;

public  static class EGUtils
{
    public static string Compress(string s)
    {
        byte[] compressed  = LZ4Codec.Wrap(Encoding.UTF8.GetBytes(s));
        return Convert.ToBase64String(compressed);
    }
    public static string Decompress(string s)
    {
        byte[] decompressed = LZ4Codec.Unwrap(Convert.FromBase64String(s));
        return Encoding.UTF8.GetString(decompressed);
    }

    public static string md5(string data)
    {
        // A 16-byte digest prints as 47 dashed characters, which become 32 lowercase hex
        // characters once the dashes are removed.
        return BitConverter.ToString(hashData(data)).Replace("-", string.Empty).ToLower();
    }

    private static byte []hashData(string data)
    {
        MD5 md5 = new MD5CryptoServiceProvider();
        UTF8Encoding encoder = new UTF8Encoding();

        return md5.ComputeHash(encoder.GetBytes(data));
    }

}
