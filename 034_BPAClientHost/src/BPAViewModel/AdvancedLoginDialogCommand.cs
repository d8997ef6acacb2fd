/*
 * Opens the advanced login dialog filled with the stored ports and writes both ports back only
 * when the dialog returns true. The command can always run and never raises CanExecuteChanged.
 */
using System;
using System.Windows.Input;
using BPAClientHost.BPAView;
using BPAClientServices.Interfaces;

namespace BPAClientHost.BPAViewModel
{
    internal class AdvancedLoginDialogCommand : ICommand
    {
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            var portManager = new PortDataManager();
            var advancedLogin = new AdvancedLogin
            {
                CommandPort = portManager.ReadCommandPort(),
                CallbackPort = portManager.ReadCallbackPort()
            };

            var configurationWindow  = new AdvancedLoginDlg {DataContext = advancedLogin};
            if (configurationWindow.ShowDialog() == true)
            {
                // WritePorts takes the callback port first and the command port second.
                portManager.WritePorts(advancedLogin.CallbackPort, advancedLogin.CommandPort);
            }
        }
    }
}
