/*
 * Computes MD5 digests of byte arrays, strings and file contents and checks them against expected
 * digests, either as raw bytes or as lowercase hex text. String and file input is turned into
 * bytes and passed to the byte-array getMd5Hash. The verify methods call the matching get method
 * and return false whenever it yields null, and the string forms run the digest through
 * HashToString. Null or empty input, a missing file and a read error are logged and answered with
 * null instead of an exception.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class MD5
{
    /// <summary>
    /// Returns the 16-byte MD5 digest. Null or zero-length input gives null, so an empty buffer has
    /// no digest here, and every caller must expect null.
    /// </summary>
    public static byte[] getMd5Hash(byte[] input)
    {
        if (input == null || input.Length == 0)
        {
            UnityEngine.Debug.Log("Can't compute md5 for empty buffer.");
            return null;
        }
        MD5CryptoServiceProvider md5Hash = new MD5CryptoServiceProvider();
        byte[] bytes = md5Hash.ComputeHash(input);
        return bytes;
    }
    public static byte[] getMd5Hash(string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            UnityEngine.Debug.Log("Can't compute md5 for empty string.");
            return null;
        }
        // The bytes come from Encoding.Default, so the digest of a given text depends on which
        // encoding that is on the running platform.
        byte[] bytes = Encoding.Default.GetBytes(input);
        return getMd5Hash(bytes);
    }
    public static byte[] getMd5HashForFile(string filePath)
    {
        if (!File.Exists(filePath))
        {
            UnityEngine.Debug.Log("Can't compute md5 for an unexists file.");
            return null;
        }
        try
        {
            // An existing but empty file reads as zero bytes, which getMd5Hash turns into null
            // just like a missing file.
            byte[] bytes = File.ReadAllBytes(filePath);
            return getMd5Hash(bytes);
        }
        catch (System.Exception exp)
        {
            UnityEngine.Debug.LogError(exp.ToString());
            return null;
        }
    }


    public static bool verifyMd5Hash(byte[] input, byte[] md5Hash)
    {
        byte[] bys = getMd5Hash(input);
        if (bys == null)
        {
            return false;
        }
        // SequenceEqual checks length and every byte in order. A null expected array makes it
        // throw ArgumentNullException rather than return false.
        return bys.SequenceEqual(md5Hash);
    }
    public static bool verifyMd5Hash(string input, byte[] md5Hash)
    {
        byte[] bys = getMd5Hash(input);
        if (bys == null)
        {
            return false;
        }
        return bys.SequenceEqual(md5Hash);
    }
    public static bool verifyMd5HashForFile(string filePath, byte[] md5Hash)
    {
        byte[] bys = getMd5HashForFile(filePath);
        if (bys == null)
        {
            return false;
        }
        return bys.SequenceEqual(md5Hash);
    }

    public static string getMd5String(byte[] input)
    {
        if (input == null || input.Length == 0)
        {
            UnityEngine.Debug.Log("Can't compute md5 for empty buffer.");
            return null;
        }
        byte[] md5Hash = getMd5Hash(input);
        string md5String = HashToString(md5Hash);
        return md5String;
    }
    public static string getMd5String(string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            UnityEngine.Debug.Log("Can't compute md5 for empty string.");
            return null;
        }
        byte[] md5Hash = getMd5Hash(input);
        string md5String = HashToString(md5Hash);
        return md5String;
    }
    public static string getMd5StringForFile(string filePath)
    {
        byte[] md5Hash = getMd5HashForFile(filePath);
        // A missing, unreadable or empty file gives a null digest, and HashToString passes null
        // through, so the result is null in those cases.
        string md5String = HashToString(md5Hash);
        return md5String;
    }


    public static bool verifyMd5String(byte[] input, string md5String)
    {
        string curMd5String = getMd5String(input);
        if (string.IsNullOrEmpty(curMd5String))
        {
            return false;
        }
        // OrdinalIgnoreCase lets an uppercase expected value match the lowercase output of
        // HashToString. A null expected string compares unequal, so the method returns false.
        StringComparer comparer = StringComparer.OrdinalIgnoreCase;
        return 0 == comparer.Compare(curMd5String, md5String);
    }
    public static bool verifyMd5String(string input, string md5String)
    {
        string curMd5String = getMd5String(input);
        if (string.IsNullOrEmpty(curMd5String))
        {
            return false;
        }
        StringComparer comparer = StringComparer.OrdinalIgnoreCase;
        return 0 == comparer.Compare(curMd5String, md5String);
    }
    public static bool verifyMd5StringForFile(string filePath, string md5String)
    {
        string curMd5String = getMd5StringForFile(filePath);
        if (string.IsNullOrEmpty(curMd5String))
        {
            return false;
        }
        StringComparer comparer = StringComparer.OrdinalIgnoreCase;
        return 0 == comparer.Compare(curMd5String, md5String);
    }



    public static string HashToString(byte[] md5Hash)
    {
        if (md5Hash == null)
        {
            return null;
        }
        // Each byte becomes two lowercase hex digits through the "x2" format, e.g. 0x0A gives
        // "0a", so a 16-byte digest yields a 32-character string.
        StringBuilder sb = new StringBuilder(md5Hash.Length * 2 + 1);
        for (int i = 0; i < md5Hash.Length; i++)
        {
            sb.Append(md5Hash[i].ToString("x2"));
        }
        return sb.ToString();
    }
    public static byte[] StringToHash(string md5String)
    {
        UnityEngine.Debug.LogError("Unimplement method MD5.StringToHash.");
        throw new NotImplementedException("Unimplement method MD5.StringToHash.");
    }
}
