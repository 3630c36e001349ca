// 替身：代替此处不提供的 CefSharp.Wpf 包（内嵌 Chromium）。浏览器引擎不重建，没有渲染器，
// 只含本项目调用或实现的成员，让登录窗口与主窗口的代码能编译、运行。
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace CefSharp
{
    public enum LogSeverity { Default, Disable = 99 }

    public enum CefState { Default, Enabled, Disabled }

    public enum CefMenuCommand { }

    public enum CefEventFlags { }

    public interface IWebBrowser { }

    public interface IBrowser { }

    public interface IFrame { }

    public interface IContextMenuParams { }

    public interface IRunContextMenuCallback { }

    public interface IDownloadItemCallback { }

    public interface IMenuModel
    {
        bool Clear();
    }

    public interface IBeforeDownloadCallback
    {
        void Continue(string downloadPath, bool showDialog);
    }

    public class DownloadItem
    {
        public string SuggestedFileName { get; set; }
    }

    public interface IContextMenuHandler
    {
        void OnBeforeContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model);

        bool OnContextMenuCommand(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags);

        void OnContextMenuDismissed(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame);

        bool RunContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback);
    }

    public interface IDownloadHandler
    {
        void OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback);

        void OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback);
    }

    public class CefSettings
    {
        public string Locale { get; set; }
        public string AcceptLanguageList { get; set; }
        public LogSeverity LogSeverity { get; set; }
        public string CachePath { get; set; }
        public Dictionary<string, string> CefCommandLineArgs { get; } = new Dictionary<string, string>();
    }

    public static class Cef
    {
        /// <summary>
        /// 没有浏览器引擎可启动：只接受设置
        /// </summary>
        public static bool Initialize(CefSettings settings)
        {
            return true;
        }
    }

    public class BrowserSettings
    {
        public CefState Plugins { get; set; }
        public CefState WebSecurity { get; set; }
        public string DefaultEncoding { get; set; }
        public string AcceptLanguageList { get; set; }
    }

    public class FrameLoadEndEventArgs : EventArgs { }
}

namespace CefSharp.Wpf
{
    /// <summary>
    /// 浏览器控件：设置地址时先发出 AddressChanged，再像页面已加载完一样发出 FrameLoadEnd
    /// </summary>
    public class ChromiumWebBrowser : Control
    {
        public static readonly DependencyProperty AddressProperty = DependencyProperty.Register(
            nameof(Address), typeof(string), typeof(ChromiumWebBrowser),
            new PropertyMetadata(null, (d, e) => ((ChromiumWebBrowser)d).OnAddressChanged(e)));

        public event DependencyPropertyChangedEventHandler AddressChanged;

        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;

        public IContextMenuHandler MenuHandler { get; set; }
        public IDownloadHandler DownloadHandler { get; set; }
        public BrowserSettings BrowserSettings { get; set; } = new BrowserSettings();

        public string Address
        {
            get { return (string)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }

        private void OnAddressChanged(DependencyPropertyChangedEventArgs e)
        {
            AddressChanged?.Invoke(this, e);
            FrameLoadEnd?.Invoke(this, new FrameLoadEndEventArgs());
        }

        /// <summary>
        /// 没有渲染器：不执行脚本
        /// </summary>
        public void ExecuteScriptAsync(string script)
        {
        }

        /// <summary>
        /// 没有渲染器：没有开发者工具
        /// </summary>
        public void ShowDevTools()
        {
        }
    }
}
