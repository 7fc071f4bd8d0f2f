using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encrypts the strings that NativeStorage keeps in PlayerPrefs (AES-256-CBC with a random IV
/// written in front of the cipher text, Base64 as a whole) and decrypts them again.
/// </summary>
public class TextEncrypt
{
    private static readonly byte[] key = new byte[]
    {
        0x5a, 0x21, 0x9c, 0x47, 0xe3, 0x0b, 0x7d, 0xb8, 0x16, 0xf2, 0x64, 0x3a, 0xc9, 0x8e, 0x51, 0x2f,
        0xa7, 0x3d, 0x90, 0x6c, 0x1e, 0xd5, 0x48, 0xbb, 0x72, 0x09, 0xe6, 0x35, 0x8a, 0xcf, 0x13, 0x5e,
    };

    public static string EncryptString(string text)
    {
        if (text == null)
        {
            text = string.Empty;
        }
        using (Aes aes = Aes.Create())
        {
            aes.Key = key;
            aes.GenerateIV();
            using (MemoryStream ms = new MemoryStream())
            {
                ms.Write(aes.IV, 0, aes.IV.Length);
                using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] plain = Encoding.UTF8.GetBytes(text);
                    cs.Write(plain, 0, plain.Length);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }
    }

    /// <summary>
    /// An empty string (a key that was never stored) or a text that is not ours gives "".
    /// </summary>
    public static string DecryptString(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return string.Empty;
        }
        try
        {
            byte[] data = Convert.FromBase64String(text);
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                byte[] iv = new byte[aes.BlockSize / 8];
                if (data.Length <= iv.Length)
                {
                    return string.Empty;
                }
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }
        catch (FormatException)
        {
            return string.Empty;
        }
        catch (CryptographicException)
        {
            return string.Empty;
        }
    }
}
