using System.Configuration;

namespace TelmeLor.ERP.Util
{
    /// <summary>
    /// 常量
    /// </summary>
    public static class Constant
    {
        /// <summary>
        /// 服务器地址，取自 App.config 的 ServerUrl
        /// </summary>
        public static readonly string ServerUrl = ConfigurationManager.AppSettings["ServerUrl"];

        /// <summary>
        /// 登录接口
        /// </summary>
        public static readonly string Url_Login = ServerUrl + "api/login";

        /// <summary>
        /// 加密登录密码的 RSA 公钥（XML 格式）
        /// </summary>
        public const string Rsa_PublicKey = "<RSAKeyValue><Modulus>woT41ONGpHtKtT2mDznNj1bdhP/gRe49LF7zRNJk9K78hLRqatuu1zLo86/ktbmbGrRnfxjy6KhYFXegW3EMP5Uox/WM0uGmY09TLlI1YGBaYO5vW36EjesTWC9nCbJTEBhKSAbSgiJt9vdkRku5J+5+pEddgwKW4Ovp2po2LJeM2z4oRlclT8YPra24pP3g7oLtUcG5qwBSaANFvv31m09q7ZLiVoOA4rprsXa6PwYENKTvw0/NTAGbJ2EVsUILMp8bWLPP+mB74F5ZE3BIYCYeEeMZsVRT/3aXXyLIcFkrIQEOpWSH9oLpk4i8ZCf0npNfVLfVyt7kFpK3QBIXBw==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
    }
}
