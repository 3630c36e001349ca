using System;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using TelmeLor.ERP.Util;

namespace CheckUpdate
{
    /// <summary>
    /// 检查更新
    /// </summary>
    public class CheckUpdateUtil
    {
        /// <summary>
        /// 服务器的最新版本比本客户端新时，返回 true 并把它写入 ver
        /// </summary>
        public bool Start(ref string ver)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                string latest = JObject.Parse(client.DownloadString(Constant.ServerUrl + "api/version"))["version"].ToObject<string>();
                if (new Version(latest) <= typeof(CheckUpdateUtil).Assembly.GetName().Version)
                    return false;

                ver = latest;
                return true;
            }
        }
    }
}
