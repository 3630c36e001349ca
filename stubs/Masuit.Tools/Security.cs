// 替代：代替此处不提供的 Masuit.Tools 包，只含本项目调用的 DES 与 RSA 加密，由 System.Security.Cryptography 完成。
using System;
using System.Security.Cryptography;
using System.Text;

namespace Masuit.Tools.Security
{
    public static class Encrypt
    {
        /// <summary>
        /// DES 加密（8 位密钥），返回 base64 文本
        /// </summary>
        public static string DesEncrypt(string text, string key)
        {
            return Convert.ToBase64String(Des(key, true, Encoding.UTF8.GetBytes(text)));
        }

        /// <summary>
        /// DES 解密 DesEncrypt 得到的 base64 文本
        /// </summary>
        public static string DesDecrypt(string text, string key)
        {
            return Encoding.UTF8.GetString(Des(key, false, Convert.FromBase64String(text)));
        }

        private static byte[] Des(string key, bool encrypt, byte[] bytes)
        {
            using (var des = DES.Create())
            {
                des.Key = des.IV = Encoding.ASCII.GetBytes(key);
                using (var transform = encrypt ? des.CreateEncryptor() : des.CreateDecryptor())
                {
                    return transform.TransformFinalBlock(bytes, 0, bytes.Length);
                }
            }
        }
    }

    public static class RsaCrypt
    {
        /// <summary>
        /// 用 XML 格式的公钥做 RSA（PKCS#1 v1.5）加密，返回 base64 文本
        /// </summary>
        public static string RSAEncrypt(string text, string publicKey)
        {
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(publicKey);
                return Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(text), false));
            }
        }
    }
}
