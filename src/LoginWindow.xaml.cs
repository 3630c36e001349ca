/*
 * The login window restores the remembered user name and, when "remember" was ticked, the password
 * from a JSON record under LoginData, then sets up window dragging and configures Chromium through
 * CefSharp. When the window has loaded it checks for updates, and if a newer version exists it
 * launches the updater and exits. Login checks the inputs, RSA-encrypts the password, posts it to
 * the login URL, and on code 200 saves the record, hides this window and opens MainWindow with the
 * response. The record is read and written through the same path helper, which creates the folder
 * and a default file on first use.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Masuit.Tools.Security;
using Newtonsoft.Json.Linq;
using TelmeLor.ERP.Util;
using TelmeLor.ERP.ViewModel;
using Newtonsoft.Json;
using CheckUpdate;
using Application = System.Windows.Application;
using CefSharp;
using CefSharp.Wpf;

namespace TelmeLor.ERP
{
    /// <summary>
    /// LoginWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LoginWindow : Window
    {
        /// <summary>
        /// Set in the constructor, so it always holds the most recently created login window for
        /// static access.
        /// </summary>
        public static Window CurrentWindow;

        public LoginWindow()
        {
            CurrentWindow = this;
            // Must run before InitWindow, because GetLoginCache writes into the UserName,
            // UserChecked and UserPassword controls this creates.
            this.InitializeComponent();

            //登录界面
            InitWindow();
        }

        private void InitWindow()
        {
            //获取登录记录
            GetLoginCache();
            DataContext = new LoginViewModel();

            // Lets the borderless window be dragged from anywhere; DragMove is called only while
            // the left button is down, since WPF throws otherwise.
            this.MouseDown += (sender, args) =>
            {
                if (args.LeftButton != MouseButtonState.Pressed) return;
                this.DragMove();
            };

            InitCef();
        }

        private void InitCef()
        {
            CefSettings settings = new CefSettings();
            settings.Locale = "ZH-CN";
            settings.AcceptLanguageList = "ZH-CN";
            settings.LogSeverity = CefSharp.LogSeverity.Disable;
            // The plugin location is resolved from the application folder and passed to Chromium
            // with the command-line switches below.
            string pluginPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PLUGIN_DIRECTORY", "PLUGIN_FILE");
            // Keeps browser cache data in a Cache folder next to the executable so it persists
            // between runs.
            settings.CachePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cache");
            settings.CefCommandLineArgs["enable-media-stream"] = "1";
            settings.CefCommandLineArgs.Add("PLUGIN_VERSION_SWITCH", "PLUGIN_VERSION");
            settings.CefCommandLineArgs.Add("PLUGIN_PATH_SWITCH", pluginPath);
            Cef.Initialize(settings);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //检查更新
            StartUpdate();
        }

        /// <summary>
        /// 获取登录记录文件路径
        /// </summary>
        private string GetLoginCachePath()
        {
            // Any IO or serialization failure yields an empty string, which both callers treat as
            // "no record" and skip.
            try
            {
                string loginDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LoginData");
                if(!Directory.Exists(loginDirectory))
                    Directory.CreateDirectory(loginDirectory);

                string loginPath = Path.Combine(loginDirectory, "PageData.json");
                // On first run it writes a record with empty name and password and Checked false,
                // so GetLoginCache finds all three keys when it parses.
                if (!File.Exists(loginPath))
                {
                    using (FileStream fs = new FileStream(loginPath, FileMode.Create, FileAccess.ReadWrite))
                    {
                        string jsonStr = JsonConvert.SerializeObject(new
                        {
                            UserName = string.Empty,
                            Password = string.Empty,
                            Checked = false
                        });

                        byte[] bytes = Encoding.UTF8.GetBytes(jsonStr);
                        fs.Write(bytes, 0, bytes.Length);
                        fs.Flush();
                    }
                }

                return loginPath;
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// 获取登录记录
        /// </summary>
        private void GetLoginCache()
        {
            // 读取设置
            try
            {
                string loginPath = GetLoginCachePath();
                if (!string.IsNullOrWhiteSpace(loginPath))
                {
                    JObject data = JObject.Parse(File.ReadAllText(loginPath));

                    UserName.Text = data["UserName"].Value<string>();
                    var isChecked = data["Checked"].Value<bool>();
                    UserChecked.IsChecked = isChecked;
                    // The password is decoded in reverse of SaveLoginCache: Base64, then DPAPI
                    // unprotect for the current Windows user, then UTF-8 text.
                    if (isChecked)
                        UserPassword.Password = Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(data["Password"].Value<string>()), null, DataProtectionScope.CurrentUser));
                }

                // The helper executable starts only after the record has been read successfully,
                // because any earlier exception jumps to the empty catch.
                Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HELPER_DIRECTORY", "HELPER_EXECUTABLE"));
            }
            catch
            {

            }
        }
        /// <summary>
        /// 保存登录记录
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="Password"></param>
        private void SaveLoginCache(string UserName, string Password, bool Checked)
        {
            // 写入设置
            try
            {
                string loginPath = GetLoginCachePath();
                if (string.IsNullOrWhiteSpace(loginPath)) return;

                // The user name is always kept, but the password is stored only when Checked is
                // true, as Base64 of DPAPI-protected UTF-8 bytes. Otherwise it is stored as an
                // empty string.
                var data = new
                {
                    UserName,
                    Password = Checked ? Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(Password), null, DataProtectionScope.CurrentUser)) : string.Empty,
                    Checked
                };

                string jsonStr = JsonConvert.SerializeObject(data);
                byte[] bytes = Encoding.UTF8.GetBytes(jsonStr);
                // FileMode.Create truncates the existing file, so a shorter JSON leaves no
                // trailing bytes from the previous record.
                using (FileStream fs = new FileStream(loginPath, FileMode.Create, FileAccess.ReadWrite))
                {
                    fs.Write(bytes, 0, bytes.Length);
                    fs.Flush();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 开启升级
        /// </summary>
        public static void StartUpdate()
        {
            try
            {
                string ver = string.Empty;
                var checkUpdateUtil = new CheckUpdateUtil();
                // Start fills ver through ref; when it returns false nothing more happens.
                // Otherwise ver becomes the updater's command-line argument.
                if (!checkUpdateUtil.Start(ref ver)) return;

                MessageBox.Show("发现新版本，即将开始升级！", "升级", MessageBoxButton.OK, MessageBoxImage.Asterisk);

                string execute = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Update\CheckUpdate.exe");
                if (!File.Exists(execute))
                {
                    MessageBox.Show("缺少升级操作级，升级失败！", "错误", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                Process.Start(execute, ver);
                // Ends this process right after the updater is started.
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "检查更新失败", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// 登录操作
        /// </summary>
        private void Login(object sender, RoutedEventArgs e)
        {
            var userName = UserName.Text;
            var userPassword = UserPassword.Password;

            if (string.IsNullOrWhiteSpace(userName))
            {
                Prompt.Content = "用户名为空！";
                return;
            }

            if (string.IsNullOrWhiteSpace(userPassword))
            {
                Prompt.Content = "密码为空！";
                return;
            }

            // The button stays disabled during the request, and both it and the prompt are reset
            // at the end whatever the result.
            LoginBtn.IsEnabled = false;
            Prompt.Content = "正在登录...";

            var encryptedPassword = RsaCrypt.RSAEncrypt(userPassword, Constant.Rsa_PublicKey);
            var jObject = HttpUtil.Request(Constant.Url_Login, new { LoginAccount = userName, PassWord = encryptedPassword }, "", "", 10000);
            // Only code 200 counts as success; any other code shows the response's message field
            // as a warning.
            int code = jObject["code"].ToObject<int>();
            if (code == 200)
            {
                // The plain password is passed here, and SaveLoginCache protects it. An unset
                // check box counts as false.
                SaveLoginCache(userName, userPassword, UserChecked.IsChecked.GetValueOrDefault());

                this.Hide();
                MainWindow mainWindow = new MainWindow(jObject, userName);
                mainWindow.Show();
            }
            else
            {
                HandyControl.Controls.Growl.Warning(jObject["message"].ToObject<string>(), "提示");
            }

            LoginBtn.IsEnabled = true;
            Prompt.Content = "";
        }

        /// <summary>
        /// 回车键触发登录操作
        /// </summary>
        private void tbSoftwareKey_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter) return;

            // Login ignores its sender and event arguments, so nulls are enough here.
            Login(null, null);
        }
    }
}
