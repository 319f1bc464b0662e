/*
 * Encrypts strings with DES: Encrypt turns UTF-16 text into Base64 ciphertext and Decrypt reverses
 * it, so both sides must use the same key string.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
public static class Encryption
{
    public static string Encrypt(string encryptKey, string str)
    {
        var des = new DESCryptoServiceProvider();

        // Encoding.Unicode gives two bytes per character, so only a four-character key yields the
        // eight bytes DES accepts. The same bytes are passed as both key and IV.
        byte[] key = Encoding.Unicode.GetBytes(encryptKey);
        byte[] buffer = Encoding.Unicode.GetBytes(str);
        MemoryStream ms = new MemoryStream();
        CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(key, key), CryptoStreamMode.Write);
        cs.Write(buffer, 0, buffer.Length);
        cs.FlushFinalBlock();

        return Convert.ToBase64String(ms.ToArray());
    }

    public static string Decrypt(string decryptKey, string str)
    {
        var des = new DESCryptoServiceProvider();

        byte[] key = Encoding.Unicode.GetBytes(decryptKey);
        byte[] buffer = Convert.FromBase64String(str);
        MemoryStream ms = new MemoryStream();
        CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(key, key), CryptoStreamMode.Write);
        cs.Write(buffer, 0, buffer.Length);
        cs.FlushFinalBlock();

        return Encoding.Unicode.GetString(ms.ToArray());
    }
}
