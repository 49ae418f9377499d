/*
 * Turns an lb_user into bytes with BinaryFormatter, encrypts them with
 * Utility.Security.DESEncrypt, and can Base64-encode the result as cookie text. Decryption runs
 * the same steps in reverse order. Overloads without a key use Utility.WebConfig.PasswordKey, so
 * both directions need the same key for a round trip. Deserialization goes through a nested binder
 * that resolves each type name in the stream and rejects types outside an allowed set. A failure
 * while decoding comes out as a plain Exception with one fixed message, and the inner exception is
 * dropped.
 */
using System;
using System.Linq;
using BeldeRia.Entity;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using BeldeRia.Utility;

namespace BeldeRia.Service.User
{
    public static class SecurityCookie
    {
        /// <summary>
        /// 加密用户对象
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public static byte[] Encrypt(lb_user user)
        {
            return SecurityCookie.Encrypt(user, Utility.WebConfig.PasswordKey);
        }

        /// <summary>
        /// 加密用户对象
        /// </summary>
        /// <param name="user"></param>
        /// <param name="passwordKey"></param>
        /// <returns></returns>
        public static byte[] Encrypt(lb_user user, string passwordKey)
        {
            MemoryStream ms = new MemoryStream();
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            binaryFormatter.Serialize(ms, user);
            // Rewinds the stream after Serialize. Without this, Read would start at the end and
            // leave the array zero-filled.
            ms.Position = 0;
            byte[] bytes = new byte[ms.Length];
            ms.Read(bytes, 0, bytes.Length);
            ms.Close();
            return Utility.Security.DESEncrypt(bytes, passwordKey);
        }

        public static string EncryptToBase64(lb_user user)
        {
            return Convert.ToBase64String(SecurityCookie.Encrypt(user));
        }

        public static string EncryptToBase64(lb_user user, string passwordKey)
        {
            return Convert.ToBase64String(SecurityCookie.Encrypt(user, passwordKey));
        }

        /// <summary>
        /// 解密用户对象
        /// </summary>
        /// <param name="bs"></param>
        /// <returns></returns>
        public static lb_user Decrypt(byte[] bs)
        {
            return SecurityCookie.Decrypt(bs, Utility.WebConfig.PasswordKey);
        }

        /// <summary>
        /// 解密用户对象
        /// </summary>
        /// <param name="bs"></param>
        /// <param name="passwordKey"></param>
        /// <returns></returns>
        public static lb_user Decrypt(byte[] bs, string passwordKey)
        {
            try
            {
                MemoryStream ms = new MemoryStream();
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                // The binder is set before Deserialize, so every type named in the stream is
                // checked by UserTypeBinder.
                binaryFormatter.Binder = new UserTypeBinder();
                byte[] bytes = Utility.Security.DESDecrypt(bs, passwordKey);
                ms.Write(bytes, 0, bytes.Length);
                ms.Flush();
                ms.Position = 0;
                // The as cast gives null when the stream holds an allowed type other than lb_user,
                // so callers can receive null rather than an exception.
                lb_user user = binaryFormatter.Deserialize(ms) as lb_user;
                return user;
            }
            catch
            {
                // A DES failure, a binder rejection and a malformed stream all become this same
                // Exception, and the original is discarded.
                throw new Exception("错误的Cookie信息.");
            }
        }

        public static lb_user DecryptFromBase64(string s)
        {
            try
            {
                // Bad Base64 and any exception from Decrypt are caught here and replaced by a new
                // Exception with the same message.
                return SecurityCookie.Decrypt(Convert.FromBase64String(s));
            }
            catch
            { throw new Exception("错误的Cookie信息."); }
        }

        public static lb_user DecryptFromBase64(string s, string passwordKey)
        {
            try
            {
                return SecurityCookie.Decrypt(Convert.FromBase64String(s), passwordKey);
            }
            catch { throw new Exception("错误的Cookie信息."); }
        }

        /// <summary>
        /// 只允许反序列化用户实体及基础类型
        /// </summary>
        private sealed class UserTypeBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // GetType returns null for an unresolvable name, which is rejected the same way as
                // a disallowed type.
                Type type = Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
                if (type == null || !IsAllowed(type))
                    throw new SerializationException("不允许的类型.");
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                // Arrays are judged by their element type, so int[][] recurses twice and ends at
                // int.
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                // Any type from the assembly that defines lb_user passes, nested types included.
                if (type.Assembly == typeof(lb_user).Assembly)
                    return true;
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(DateTime)
                    || type == typeof(decimal) || type == typeof(Guid) || type == typeof(TimeSpan))
                    return true;
                // Generic collections and Nullable<> pass only if every type argument passes. For
                // example, List<string> is allowed, but Dictionary<string, object> is refused
                // because object fails every check.
                if (type.IsGenericType && (type.Namespace == "System.Collections.Generic" || type.GetGenericTypeDefinition() == typeof(Nullable<>)))
                    return type.GetGenericArguments().All(IsAllowed);
                return false;
            }
        }
    }
}
