/*
 * Wraps a command action in an OK/Cancel confirmation. Execute shows a question box whose message
 * comes from the content callback applied to the parameter. It runs the base command's action on
 * OK or the cancel action on Cancel, then marks the command completed. IsCompleted returns the
 * base value until the first Execute and reports true after it.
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
    public class RelayOkCancelCommand<T> : RelayCommandExcAsync<T>
    {
        protected string _title;
        protected Func<T, string> _content;
        protected Action<T> _cancelAction;
        protected bool? bcompleted = null;
        public RelayOkCancelCommand(Action<T> yesAction, Action<T> cancelAction, Predicate<T> canExec,
            ITaskProcessor apicaller, ISystemContainerItem cont, string title, Func<T, string> content) :
            base(yesAction, canExec, apicaller, cont)
        {
            _title = title;
            _content = content;
            _cancelAction = cancelAction;
        }

        public override void Execute(object parameter)
        {
            // The caption joins the main window title and _title with " - ". With no main window,
            // string.Concat treats the null title as empty, so the caption is " - " followed by
            // _title.
            var result = BpaMessageBox.ShowQuestion(
                   string.Concat(Application.Current.MainWindow?.Title, " - ", _title), _content((T)parameter)
                   , System.Windows.MessageBoxButton.OKCancel);
            if (result == System.Windows.MessageBoxResult.Cancel)
            {
                _cancelAction((T)parameter);
            }
            if (result == System.Windows.MessageBoxResult.OK)
            {
                _exec((T)parameter);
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
