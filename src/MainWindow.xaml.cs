/*
 * Hosts a CefSharp browser that first loads a blank page, injects login data from the supplied
 * JSON into the page's local and session storage, and builds the login URL from the WMC flag. The
 * browser's event handlers drive the flow: frame loads run the script only on the blank page and
 * hide the loading overlay a second after the login URL loads. Reaching the logout page sets
 * _isClosing and closes the window, and Window_Closing reads that flag to choose between
 * confirming process exit and reshowing the login window.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using CefSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TelmeLor.ERP
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow
    {
        private string UserName;
        private JObject _loginInfo;

        /// <summary>
        /// Set only when the logout page is reached, so that Window_Closing returns to the login
        /// window instead of asking to exit.
        /// </summary>
        private bool _isClosing = false;
        JObject _globalConfigJObj;

        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// loginInfo must contain bI.jzAppInfo and bI.jzWsPort. InitializeBrowser runs after
        /// InitializeComponent because it uses the Browser control. The parameterless constructor
        /// leaves _globalConfigJObj null, which the F12 handler checks for.
        /// </summary>
        public MainWindow(JObject loginInfo, string userName)
        {
            _loginInfo = loginInfo;
            UserName = userName;
            InitializeComponent();
            InitializeBrowser();
        }

        /// <summary>
        /// 初始化浏览器ChromiumWebBrowser配置
        /// </summary>
        private void InitializeBrowser()
        {
            BrowserSettings setting = new BrowserSettings();
            setting.Plugins = CefState.Enabled;//开启Flash播放器插件
            setting.WebSecurity = CefState.Disabled;

            string url = "http://app.example/login.htm";

            StringBuilder jsScript = new StringBuilder();

            jsScript.AppendLine("function setSession_(jzAppInfo){ sessionStorage.setItem('jzAppInfo', JSON.stringify(jzAppInfo)); }");

            // Throws if bI or jzAppInfo is missing; the object is kept for the F12 handler.
            _globalConfigJObj = (JObject)_loginInfo["bI"]["jzAppInfo"];

            Title = $"{_globalConfigJObj["appName"]?.ToObject<string>()}";

            // SerializeObject yields quoted, escaped JavaScript literals, so the values can be
            // embedded directly in the script.
            jsScript.AppendLine($"localStorage.setItem('userName', {JsonConvert.SerializeObject(UserName)});");

            jsScript.AppendLine($"setSession_({JsonConvert.SerializeObject(_globalConfigJObj)});");

            jsScript.AppendLine($"sessionStorage.setItem('jzWsPort', {JsonConvert.SerializeObject(_loginInfo["bI"]["jzWsPort"].ToObject<string>())});");

            // A missing enableWMC key throws here.
            var enableWmc = _globalConfigJObj[@"enableWMC"].ToObject<bool>();

            if (enableWmc)
            {
                // With tK "abc" the URL becomes login.htm?userInfo=abc&client=wmc; the token is
                // appended without URL encoding.
                url = url + @"?userInfo=" + _globalConfigJObj["tK"].ToObject<string>() + "&client=wmc";
            }
            else
            {
                url = url + "?client=web";
            }

            // This same string is compared with Browser.Address in FrameLoadEnd, so the two must
            // match exactly for the overlay to hide.
            jsScript.AppendLine($"window.sessionStorage.setItem('url',{JsonConvert.SerializeObject(url)});");

            jsScript.AppendLine("");

            //右键菜单菜单
            Browser.MenuHandler = new MenuHandler();

            this.Browser.BrowserSettings = setting;
            this.Browser.BrowserSettings.DefaultEncoding = "UTF-8";
            this.Browser.BrowserSettings.AcceptLanguageList = "zh-CN,zh;q=0.8";

            this.Browser.DownloadHandler = new DownloadHandler();

            // The blank page loads first so the storage script runs on the same origin before the
            // login page.
            Browser.Address = "http://app.example/blank.htm";

            Browser.AddressChanged += (sender, args) => {

                // Only an exact match closes the window; a query string or fragment on the logout
                // URL does not.
                if (args.NewValue?.ToString() != "http://app.example/logout.htm")
                    return;

                Dispatcher.Invoke(() =>
                {
                    _isClosing = true;
                    this.Close();
                }
                );

            };

            // FrameLoadEnd fires once per frame on a CEF thread, so Address is read through the
            // Dispatcher.
            Browser.FrameLoadEnd += (s, e) =>
            {

                Dispatcher.Invoke(() =>
                {
                    if (Browser.Address == "http://app.example/blank.htm")
                    {
                        Browser.ExecuteScriptAsync(jsScript.ToString());
                    }

                    if (Browser.Address == url)
                    {
                        // The one-second wait runs off the UI thread, and only the visibility
                        // change is marshalled back.
                        Task.Run(() =>
                        {

                            Thread.Sleep(1000);

                            this.Dispatcher.Invoke(() => Loading.Visibility = Visibility.Hidden);

                        });
                    }
                });

            };
        }

        void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try {
                if (_globalConfigJObj != null&&e.Key==Key.F12)
                {
                    // Dev tools open only when chromeDevTools is the string "1"; any exception is
                    // swallowed.
                    var enableChromeDevTools = _globalConfigJObj[@"chromeDevTools"]?.Value<string>() ?? "";
                    if (enableChromeDevTools.Equals("1"))
                    {
                        Browser.ShowDevTools();
                    }
                    return;
                }

            }
            catch { }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try { 
                // Opens the shortcut with its associated program; a missing file is ignored.
                System.Diagnostics.Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Shortcuts", "个人工作台.url"));
            }
            catch { }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (!_isClosing)
            {
                // OK ends the whole process, not just this window; any other answer cancels the
                // close.
                var result = HandyControl.Controls.MessageBox.Ask("您确认是否退出当前系统吗？", null);
                if (result == MessageBoxResult.OK)
                {
                    Environment.Exit(0);
                }
                else
                {
                    e.Cancel = true;
                }
            }
            else
            {
                if (LoginWindow.CurrentWindow != null)
                {
                    LoginWindow.CurrentWindow.Show();
                }
                if (LoginWindow.CurrentWindow != null)
                {
                    LoginWindow.CurrentWindow.Activate();
                }
            }
        }
    }
}
