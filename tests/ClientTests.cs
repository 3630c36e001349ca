using CefSharp;
using CheckUpdate;
using Masuit.Tools.Security;
using Newtonsoft.Json.Linq;
using TelmeLor.ERP.Util;
using Xunit;

namespace TelmeLor.ERP.Tests
{
    /// <summary>
    /// 登录、检查更新与浏览器处理器；登录与更新对着进程内启动的 ERP 替身服务
    /// </summary>
    public class ClientTests
    {
        static ClientTests()
        {
            ErpServer.Program.Start(Constant.ServerUrl);
        }

        private static JObject Login(string password)
        {
            var data = new { LoginAccount = "admin", PassWord = RsaCrypt.RSAEncrypt(password, Constant.Rsa_PublicKey) };
            return HttpUtil.Request(Constant.Url_Login, data, "", "", 10000);
        }

        [Fact]
        public void Login_RightPasswordGetsAppInfoAndNewToken_WrongOneAndUnreachableServerAreRefused()
        {
            JObject first = Login("admin123");
            Assert.Equal(200, first["code"].ToObject<int>());
            Assert.Equal("TelmeLor ERP", first["bI"]["jzAppInfo"]["appName"].ToObject<string>());
            string token = first["bI"]["jzAppInfo"]["tK"].ToObject<string>();
            Assert.False(string.IsNullOrEmpty(token));
            Assert.NotEqual(token, Login("admin123")["bI"]["jzAppInfo"]["tK"].ToObject<string>());

            JObject wrong = Login("wrong");
            Assert.NotEqual(200, wrong["code"].ToObject<int>());
            Assert.Equal("用户名或密码错误", wrong["message"].ToObject<string>());

            JObject unreachable = HttpUtil.Request("http://127.0.0.1:1/api/login", new { LoginAccount = "admin" }, "", "", 10000);
            Assert.NotEqual(200, unreachable["code"].ToObject<int>());
            Assert.False(string.IsNullOrEmpty(unreachable["message"].ToObject<string>()));
        }

        [Fact]
        public void CheckUpdate_ServerHasNewerVersion()
        {
            string ver = string.Empty;
            Assert.True(new CheckUpdateUtil().Start(ref ver));
            Assert.Equal("1.1.0", ver);
        }

        [Fact]
        public void MenuHandler_ClearsDefaultMenu()
        {
            var model = new FakeMenuModel();
            new MenuHandler().OnBeforeContextMenu(null, null, null, null, model);
            Assert.True(model.Cleared);
        }

        [Fact]
        public void DownloadHandler_ContinuesWithSuggestedNameAndDialog()
        {
            var callback = new FakeDownloadCallback();
            new DownloadHandler().OnBeforeDownload(null, null, new DownloadItem { SuggestedFileName = "订单.xlsx" }, callback);
            Assert.Equal("订单.xlsx", callback.DownloadPath);
            Assert.True(callback.ShowDialog);
        }

        private class FakeMenuModel : IMenuModel
        {
            public bool Cleared;

            public bool Clear()
            {
                Cleared = true;
                return true;
            }
        }

        private class FakeDownloadCallback : IBeforeDownloadCallback
        {
            public string DownloadPath;
            public bool ShowDialog;

            public void Continue(string downloadPath, bool showDialog)
            {
                DownloadPath = downloadPath;
                ShowDialog = showDialog;
            }
        }
    }
}
