/*
 * Turns an lb_user into cookie data and back. Encrypt serializes the user with
 * DataContractSerializer and passes the bytes to Security.DESEncrypt with a key, which is
 * WebConfig.PasswordKey unless one is given. The Base64 variants wrap this result as text. Decrypt
 * runs the same steps in reverse. Every failure on the way back surfaces as a plain Exception with
 * one fixed message, and the original exception is dropped.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using BeldeRia.Entity;
using BeldeRia.Utility;
using System.Security.Cryptography;


namespace BeldeRia.Service.User
{
    public static class SecurityCookie
    {
        public static byte[] Encrypt(lb_user user)
        {
            return Encrypt(user, WebConfig.PasswordKey);
        }

        public static byte[] Encrypt(lb_user user, string passwordKey)
        {
            MemoryStream ms = new MemoryStream();
            DataContractSerializer serializer = new DataContractSerializer(typeof(lb_user));
            serializer.WriteObject(ms, user);

            // WriteObject leaves the position at the end, so it is reset to 0 before the whole
            // buffer is read into a byte array sized to the stream length.
            ms.Position = 0;
            byte[] bytes = new byte[(int)ms.Length];
            ms.Read(bytes, 0, bytes.Length);
            ms.Close();

            return Security.DESEncrypt(bytes, passwordKey);
        }

        public static string EncryptToBase64(lb_user user)
        {
            return Convert.ToBase64String(Encrypt(user));
        }

        public static string EncryptToBase64(lb_user user, string passwordKey)
        {
            return Convert.ToBase64String(Encrypt(user, passwordKey));
        }

        public static lb_user Decrypt(byte[] bs)
        {
            return Decrypt(bs, WebConfig.PasswordKey);
        }

        public static lb_user Decrypt(byte[] bs, string passwordKey)
        {
            try
            {
                MemoryStream ms = new MemoryStream();
                DataContractSerializer serializer = new DataContractSerializer(typeof(lb_user));

                byte[] bytes = Security.DESDecrypt(bs, passwordKey);

                ms.Write(bytes, 0, bytes.Length);
                ms.Flush();
                ms.Position = 0;
                // If the object read is not an lb_user, the as cast gives null rather than an
                // exception.
                lb_user user = serializer.ReadObject(ms) as lb_user;
                return user;
            }
            catch
            {
                throw new Exception("错误的Cookie信息.");
            }
        }

        public static lb_user DecryptFromBase64(string s)
        {
            try
            {
                // Invalid Base64 throws FormatException here, which is caught and replaced like
                // any Decrypt error, so callers cannot tell the two apart.
                return Decrypt(Convert.FromBase64String(s));
            }
            catch
            {
                throw new Exception("错误的Cookie信息.");
            }
        }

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

    }

}
