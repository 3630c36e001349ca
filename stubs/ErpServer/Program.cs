// 替身：代替 ERP 后端的小程序（HttpListener），只应答客户端用到的登录（POST api/login）与检查更新（GET api/version）。
// 账号、下发的应用信息、jzWsPort、最新版本与 RSA 私钥都在旁边的 ErpServer.json 里。
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace ErpServer
{
    public static class Program
    {
        private static readonly JObject Data = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ErpServer.json")));

        /// <summary>
        /// 在第一个参数给出的前缀上监听，没有参数时用客户端的 ServerUrl
        /// </summary>
        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["ServerUrl"];
            Start(prefix);
            Console.WriteLine("ERP 替身服务在 " + prefix + " 监听，按回车键退出");
            Console.ReadLine();
        }

        /// <summary>
        /// 开始监听，在后台逐个应答请求
        /// </summary>
        public static HttpListener Start(string prefix)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context = listener.GetContext();
                    try
                    {
                        Answer(context);
                    }
                    catch (Exception)
                    {
                        context.Response.StatusCode = 500;
                        context.Response.Close();
                    }
                }
            });
            return listener;
        }

        private static void Answer(HttpListenerContext context)
        {
            string method = context.Request.HttpMethod;
            string path = context.Request.Url.AbsolutePath;
            JObject reply;
            if (method == "GET" && path.EndsWith("/api/version"))
            {
                reply = new JObject { ["code"] = 200, ["version"] = Data["version"] };
            }
            else if (method == "POST" && path.EndsWith("/api/login"))
            {
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    reply = Login(JObject.Parse(reader.ReadToEnd()));
                }
            }
            else
            {
                context.Response.StatusCode = 404;
                reply = new JObject { ["code"] = 404, ["message"] = "接口不存在" };
            }

            byte[] body = Encoding.UTF8.GetBytes(reply.ToString());
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        /// <summary>
        /// 用私钥解出密码，核对账号；成功时下发应用信息与本次登录的新令牌
        /// </summary>
        private static JObject Login(JObject request)
        {
            string password;
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString((string)Data["privateKey"]);
                password = Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String((string)request["PassWord"]), false));
            }

            bool match = Data["accounts"].Any(a => (string)a["loginAccount"] == (string)request["LoginAccount"] && (string)a["passWord"] == password);
            if (!match)
                return new JObject { ["code"] = 401, ["message"] = "用户名或密码错误" };

            var appInfo = (JObject)Data["jzAppInfo"].DeepClone();
            appInfo["tK"] = Guid.NewGuid().ToString("N");
            return new JObject { ["code"] = 200, ["bI"] = new JObject { ["jzAppInfo"] = appInfo, ["jzWsPort"] = Data["jzWsPort"] } };
        }
    }
}
