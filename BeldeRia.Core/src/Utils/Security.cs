/*
 * Encrypts and decrypts strings and byte arrays with DES, building a fresh
 * DESCryptoServiceProvider from a string key and IV on every call. Every overload turns key and IV
 * into bytes the same way: it appends a fixed filler, keeps the first eight characters, then keeps
 * the first eight UTF-8 bytes. An encrypt and decrypt pair therefore works only when both get the
 * same key and IV strings. The string overloads take UTF-8 plaintext and exchange Base64
 * ciphertext, the byte overloads pass raw bytes, and the two-argument forms reuse the key as the
 * IV.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace BeldeRia.Core.Utils
{
    /// <summary>
    /// 加密安全
    /// </summary>
    public class Security
    {
        #region DESEncrypt 加密
        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="originalValue">加密前字符串</param>
        /// <param name="key">加密密钥</param>
        /// <param name="IV">加密向量</param>
        /// <returns>加密后字符串</returns>
        public static string DESEncrypt(string originalValue, string key, string IV)
        {
            // Null is treated like an empty string rather than throwing.
            if (string.IsNullOrEmpty(originalValue))
            {
                originalValue = string.Empty;
            }
            key += "abcdefgh";
            IV += "01234567";
            // Shorter keys are completed from the filler and longer ones are cut, so keys that
            // share their first eight characters encrypt identically.
            key = key.Substring(0, 8);
            IV = IV.Substring(0, 8);
            // With the provider's default CBC mode and PKCS7 padding, output is rounded up to
            // whole 8-byte blocks: 5 input bytes give 8, and 8 input bytes give 16.
            SymmetricAlgorithm sa = new DESCryptoServiceProvider();
            // Take(8) counts bytes, not characters: a non-ASCII character encodes to two or more
            // UTF-8 bytes, so an eight-character key of three-byte characters uses only its first
            // two characters plus part of the third.
            sa.Key = System.Text.Encoding.UTF8.GetBytes(key).Take(8).ToArray();
            sa.IV = System.Text.Encoding.UTF8.GetBytes(IV).Take(8).ToArray();
            ICryptoTransform ct = sa.CreateEncryptor();

            byte[] bytIn = System.Text.Encoding.UTF8.GetBytes(originalValue);
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
            cs.Write(bytIn, 0, bytIn.Length);
            // FlushFinalBlock writes the last padded block, so reading ms before it would miss
            // that block; MemoryStream.ToArray still works after Close has also closed ms.
            cs.FlushFinalBlock();
            cs.Close();
            return Convert.ToBase64String(ms.ToArray());
        }
        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="originalValue">加密前字符串</param>
        /// <param name="key">加密密钥</param>
        /// <returns>加密后字符串</returns>
        public static string DESEncrypt(string originalValue, string key)
        {
            // Passing the key as the IV derives the IV from the same string, completed with the
            // IV's own filler.
            return DESEncrypt(originalValue, key, key);
        }

        /// <summary>
        /// 加密字节
        /// </summary>
        /// <param name="originalValue">加密前字节</param>
        /// <param name="key">加密密钥</param>
        /// <param name="IV">加密向量</param>
        /// <returns>加密后字节</returns>
        public static byte[] DESEncrypt(byte[] originalValue, string key, string IV)
        {
            // The key and IV are prepared exactly as in the string overload, so the same input
            // bytes give the same ciphertext bytes in both forms.
            key += "abcdefgh";
            IV += "01234567";
            key = key.Substring(0, 8);
            IV = IV.Substring(0, 8);
            SymmetricAlgorithm sa = new DESCryptoServiceProvider();
            sa.Key = System.Text.Encoding.UTF8.GetBytes(key).Take(8).ToArray();
            sa.IV = System.Text.Encoding.UTF8.GetBytes(IV).Take(8).ToArray();
            ICryptoTransform ct = sa.CreateEncryptor();

            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
            cs.Write(originalValue, 0, originalValue.Length);
            cs.FlushFinalBlock();
            cs.Close();
            return ms.ToArray();
        }
        /// <summary>
        /// 加密字节
        /// </summary>
        /// <param name="originalValue">加密前字节</param>
        /// <param name="key">加密密钥</param>
        /// <returns>加密后字节</returns>
        public static byte[] DESEncrypt(byte[] originalValue, string key)
        {
            return DESEncrypt(originalValue, key, key);
        }
        #endregion

        #region DESDecrypt 解密
        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="encryptedValue">解密前字符串</param>
        /// <param name="key">解密密钥</param>
        /// <param name="IV">加密向量</param>
        /// <returns>解密后字符串</returns>
        public static string DESDecrypt(string encryptedValue, string key, string IV)
        {
            key += "abcdefgh";
            IV += "01234567";
            key = key.Substring(0, 8);
            IV = IV.Substring(0, 8);
            SymmetricAlgorithm sa = new DESCryptoServiceProvider();
            sa.Key = System.Text.Encoding.UTF8.GetBytes(key).Take(8).ToArray();
            sa.IV = System.Text.Encoding.UTF8.GetBytes(IV).Take(8).ToArray();
            ICryptoTransform ct = sa.CreateDecryptor();

            // Unlike DESEncrypt, this does not map null to empty: Convert.FromBase64String throws
            // on null or malformed Base64.
            byte[] byt = Convert.FromBase64String(encryptedValue);
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
            cs.Write(byt, 0, byt.Length);
            // A wrong key or IV, or damaged input, typically fails the padding check here with a
            // CryptographicException.
            cs.FlushFinalBlock();
            cs.Close();
            // The bytes are read back as UTF-8, the encoding DESEncrypt used.
            return System.Text.Encoding.UTF8.GetString(ms.ToArray());
        }
        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="encryptedValue">解密前字符串</param>
        /// <param name="key">解密密钥</param>
        /// <returns>解密后字符串</returns>
        public static string DESDecrypt(string encryptedValue, string key)
        {
            // This decrypts output of the two-argument DESEncrypt, or of a three-argument call
            // that repeated the key as the IV.
            return DESDecrypt(encryptedValue, key, key);
        }

        /// <summary>
        /// 解密字节
        /// </summary>
        /// <param name="encryptedValue">解密前字节</param>
        /// <param name="key">解密密钥</param>
        /// <param name="IV">加密向量</param>
        /// <returns>解密后字节</returns>
        public static byte[] DESDecrypt(byte[] encryptedValue, string key, string IV)
        {
            key += "abcdefgh";
            IV += "01234567";
            key = key.Substring(0, 8);
            IV = IV.Substring(0, 8);
            SymmetricAlgorithm sa = new DESCryptoServiceProvider();
            sa.Key = System.Text.Encoding.UTF8.GetBytes(key).Take(8).ToArray();
            sa.IV = System.Text.Encoding.UTF8.GetBytes(IV).Take(8).ToArray();
            ICryptoTransform ct = sa.CreateDecryptor();

            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
            // The input here is raw cipher bytes, as returned by the byte DESEncrypt, not Base64
            // text.
            cs.Write(encryptedValue, 0, encryptedValue.Length);
            cs.FlushFinalBlock();
            cs.Close();
            return ms.ToArray();
        }
        /// <summary>
        /// 解密字节
        /// </summary>
        /// <param name="encryptedValue">解密前字节</param>
        /// <param name="key">解密密钥</param>
        /// <returns>解密后字节</returns>
        public static byte[] DESDecrypt(byte[] encryptedValue, string key)
        {
            return DESDecrypt(encryptedValue, key, key);
        }
        #endregion
    }
}
