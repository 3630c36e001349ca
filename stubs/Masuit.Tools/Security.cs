// 替代：代替此处不提供的 Masuit.Tools 包，只含本项目调用的 RSA 加密，由 System.Security.Cryptography 完成。
using System;
using System.Security.Cryptography;
using System.Text;

namespace Masuit.Tools.Security
{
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
