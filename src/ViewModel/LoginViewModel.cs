/*
 * Holds the login form's user name and password as bindable properties that notify views through
 * MvvmLight's Set, and exposes commands built lazily on first read; the close command ends the
 * whole process.
 */
using GalaSoft.MvvmLight;
using System;
using GalaSoft.MvvmLight.Command;
using Masuit.Tools.Security;
using Newtonsoft.Json.Linq;
using System.Windows;
using System.Windows.Controls;

namespace TelmeLor.ERP.ViewModel
{
    public class LoginViewModel : ViewModelBase
    {

        private string _username;
        public string UserName
        {
            get { return _username; }
            set
            {
                // Set stores the value and raises PropertyChanged for UserName only when it
                // differs from the current one, so bound controls refresh.
                this.Set(() => UserName, ref _username, value);
            }
        }
        private string _password;
        public string PassWord
        {
            get { return _password; }
            set { this.Set(() => PassWord, ref _password, value); }
        }
        private RelayCommand signCommand;

        public RelayCommand SignCommand
        {
            get
            {

                if (signCommand == null)
                {
                    signCommand = new RelayCommand(
                        () =>
                        {

                        });
                }

                return signCommand;
            }
        }
        private RelayCommand closeCommand;

        public RelayCommand CloseCommand
        {
            get
            {

                // The command is created on the first read and cached, so every binding shares one
                // instance.
                if (closeCommand == null)
                {
                    closeCommand = new RelayCommand(
                        () =>
                        {
                            // Exits the process at once with code 0, skipping the normal
                            // window-closing path.
                            Environment.Exit(0);
                        });
                }

                return closeCommand;
            }
        }



    }
}
