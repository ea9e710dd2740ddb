/*
 * Encrypts text to Base64 and decrypts it back with DES under one fixed key and IV, so
 * Decode(Encode(s)) returns s. UTF-8 bytes go in, and the default padding fills the last 8-byte
 * block; for example, "111111" is 6 bytes, which makes one block and 12 Base64 characters.
 */
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// 密码和注册文件的加密：DES加密后以Base64保存
/// </summary>
public class DesClass
{
    /// <summary>
    /// Each string is eight ASCII characters, which gives the 8-byte key and IV that DES takes.
    /// </summary>
    private static readonly byte[] Key = Encoding.ASCII.GetBytes("Mr#Bk26q");
    private static readonly byte[] IV = Encoding.ASCII.GetBytes("r0Om!sLt");

    public static string Encode(string text)
    {
        byte[] data = Encoding.UTF8.GetBytes(text);
        using (DES des = DES.Create())
        using (ICryptoTransform encryptor = des.CreateEncryptor(Key, IV))
        {
            return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
        }
    }

    public static string Decode(string text)
    {
        // Text that is not Base64 throws FormatException here, before any decryption.
        byte[] data = Convert.FromBase64String(text);
        using (DES des = DES.Create())
        using (ICryptoTransform decryptor = des.CreateDecryptor(Key, IV))
        {
            return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
        }
    }
}
