/*
 * Extends the yes/no command with a third choice. Execute shows a Yes/No/Cancel question built
 * from the inherited title and content callback. It then runs the inherited no action, the base
 * command's action, or the cancel action stored here, to match the button pressed. Because
 * bcompleted is inherited, this IsCompleted override reads the same field the parent class sets.
 */
using BPAClientServices;
using BPAClientServices.BpaMessageBoxControl;
using BPAClientServices.Interfaces;
using BPAClientServices.ViewModelBase.Commands;
using System;
using System.Windows;
using System.Windows.Threading;

namespace BPAClientControl.Services.Commands
{
    public class RelayYesNoCancelCommand<T> : RelayYesNoCommand<T>
    {
        private Action<T> _cancelAction;
        public RelayYesNoCancelCommand(Action<T> yesAction, Action<T> noAction, Action<T> cancelAction, Predicate<T> canExec,
         ITaskProcessor apicaller, ISystemContainerItem cont, string title, Func<T, string> content) :
         base(yesAction, noAction, canExec, apicaller, cont, title, content)
        {
            _cancelAction = cancelAction;
        }

        public override void Execute(object parameter)
        {
            var result = BpaMessageBox.ShowQuestion(
                   string.Concat(Application.Current.MainWindow?.Title, " - ", _title), _content((T)parameter)
                   , System.Windows.MessageBoxButton.YesNoCancel);
            // The three results are tested separately, so one action runs for Yes, No or Cancel,
            // and none runs for any other result.
            if (result == System.Windows.MessageBoxResult.No)
            {
                _noAction((T)parameter);
            }
            if (result == System.Windows.MessageBoxResult.Yes)
            {
                _exec((T)parameter);
            }
            if (result == System.Windows.MessageBoxResult.Cancel)
            {
                _cancelAction((T)parameter);
            }
            bcompleted = true;
        }

        public override bool IsCompleted
        {
            get
            {
                if (bcompleted == null)
                {
                    return base.IsCompleted;
                }
                else
                {
                    return (bool)bcompleted;
                }
            }
        }
    }
}
