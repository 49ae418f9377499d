/*
 * Converts an lb_user into an encrypted cookie payload and back again. Encryption serializes the
 * user with DataContractSerializer into a memory stream, copies the bytes out and passes them to
 * Security.DESEncrypt. Decryption runs Security.DESDecrypt on the bytes and then deserializes the
 * result. The overloads without a key fall back to WebConfig.PasswordKey, and the Base64 variants
 * only wrap the byte forms so the value can be stored as text.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Web;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Utils;

namespace BeldeRia.Core.User
{
    public static class SecurityCookie
    {
        #region 加密Cookie信息
        /// <summary>
        /// 加密Cookie信息用于存内Cookie中
        /// </summary>
        /// <param name="user">用户信息</param>
        /// <returns></returns>
        public static byte[] Encrypt(lb_user user)
        {
            // Uses the configured key, so the result can be read back by Decrypt(byte[]) or by any
            // Decrypt overload given that same key.
            return Encrypt(user, WebConfig.PasswordKey);
        }

        /// <summary>
        /// 加密Cookie信息用于存内Cookie中
        /// </summary>
        /// <param name="user">用户信息</param>
        /// <returns></returns>
        public static byte[] Encrypt(lb_user user, string passwordKey)
        {
            MemoryStream ms = new MemoryStream();
            DataContractSerializer bf = new DataContractSerializer(typeof(lb_user));
            bf.WriteObject(ms, user);
            // Rewind after writing; without this, Read would start at the end of the stream and
            // copy nothing.
            ms.Position = 0;
            // ms.Length is the full serialized size, so the array holds exactly the bytes the
            // serializer wrote.
            byte[] bs = new byte[ms.Length];
            ms.Read(bs, 0, bs.Length);
            ms.Dispose();
            return Security.DESEncrypt(bs, passwordKey);
        }

        /// <summary>
        /// 加密Cookie信息用于存内Cookie中
        /// </summary>
        /// <param name="user">用户信息</param>
        /// <returns></returns>
        public static string EncryptToBase64(lb_user user)
        {
            return Convert.ToBase64String(Encrypt(user));
        }

        /// <summary>
        /// 加密Cookie信息用于存内Cookie中
        /// </summary>
        /// <param name="user">用户信息</param>
        /// <returns></returns>
        public static string EncryptToBase64(lb_user user, string passwordKey)
        {
            return Convert.ToBase64String(Encrypt(user, passwordKey));
        }
        #endregion 加密Cookie信息

        #region 解密Cookie信息
        /// <summary>
        /// 解密Cookie信息
        /// </summary>
        /// <param name="bs">加密数组</param>
        /// <returns></returns>
        public static lb_user Decrypt(byte[] bs)
        {
            // Pairs with Encrypt(lb_user): both read WebConfig.PasswordKey, so data written with a
            // different key will fail here.
            return Decrypt(bs, WebConfig.PasswordKey);
        }

        /// <summary>
        /// 解密Cookie信息
        /// </summary>
        /// <param name="bs">加密数组</param>
        /// <returns></returns>
        public static lb_user Decrypt(byte[] bs, string passwordKey)
        {
            try
            {
                MemoryStream ms = new MemoryStream();
                DataContractSerializer bf = new DataContractSerializer(typeof(lb_user));
                // Decrypt first, then load the plaintext into the stream and rewind it so that
                // ReadObject parses from the start.
                byte[] data = Security.DESDecrypt(bs, passwordKey);
                ms.Write(data, 0, data.Length);
                ms.Flush();
                ms.Position = 0;
                lb_user user = bf.ReadObject(ms) as lb_user;
                ms.Dispose();
                return user;
            }
            catch
            {
                // Any failure, whether a wrong key, corrupted bytes or malformed serialized data,
                // is replaced by one generic Exception with a fixed message, and the original
                // exception is not attached.
                throw new Exception("错误的Cookie信息.");
            }
        }

        /// <summary>
        /// 解密Cookie信息
        /// </summary>
        /// <param name="s">加密的Base64字符</param>
        /// <returns></returns>
        public static lb_user DecryptFromBase64(string s)
        {
            try
            {
                // A FormatException from invalid Base64 is caught here and turned into the same
                // generic exception, so callers can't tell a malformed string from a failed
                // decryption.
                return Decrypt(Convert.FromBase64String(s));
            }
            catch
            {
                throw new Exception("错误的Cookie信息.");
            }
        }

        /// <summary>
        /// 解密Cookie信息
        /// </summary>
        /// <param name="s">加密的Base64字符</param>
        /// <returns></returns>
        public static lb_user DecryptFromBase64(string s, string passwordKey)
        {
            try
            {
                return Decrypt(Convert.FromBase64String(s), passwordKey);
            }
            catch
            {
                throw new Exception("错误的Cookie信息.");
            }
        }
        #endregion 解密Cookie信息
    }
}
