// 替身：代替此处不提供的 HandyControl 包，只含登录窗口与主窗口用到的控件与提示，由 WPF 自身的控件完成。
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("https://handyorg.github.io/handycontrol", "HandyControl.Controls")]

namespace HandyControl.Controls
{
    public class TextBox : System.Windows.Controls.TextBox
    {
    }

    /// <summary>
    /// WPF 的 PasswordBox 是密封类：本控件显示一个，并转交它的密码
    /// </summary>
    public class PasswordBox : ContentControl
    {
        private readonly System.Windows.Controls.PasswordBox _passwordBox = new System.Windows.Controls.PasswordBox();

        public PasswordBox()
        {
            Content = _passwordBox;
        }

        public string Password
        {
            get { return _passwordBox.Password; }
            set { _passwordBox.Password = value; }
        }
    }

    public static class Growl
    {
        /// <summary>
        /// 弹出警告提示
        /// </summary>
        public static void Warning(string message, string caption)
        {
            System.Windows.MessageBox.Show(message, caption ?? string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }

    public static class MessageBox
    {
        /// <summary>
        /// 询问用户，返回确定或取消
        /// </summary>
        public static MessageBoxResult Ask(string messageBoxText, string caption)
        {
            return System.Windows.MessageBox.Show(messageBoxText, caption ?? string.Empty, MessageBoxButton.OKCancel, MessageBoxImage.Question);
        }
    }
}
