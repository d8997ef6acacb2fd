/*
 * Asks a Yes/No question before running a command. The caption combines the main window title with
 * _title, and the message comes from _content applied to the parameter. Yes runs the action held
 * by the base command, and No runs _noAction. The fields are protected so RelayYesNoCancelCommand
 * can reuse the title, content, no action and completion flag.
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
    public class RelayYesNoCommand<T> : RelayCommandExcAsync<T>
    {
        protected string _title;
        protected Func<T, string> _content;
        protected Action<T> _noAction;
        /// <summary>
        /// Stays null until Execute first finishes, so IsCompleted defers to the base command until
        /// then and reports true afterwards.
        /// </summary>
        protected bool? bcompleted = null;

        public RelayYesNoCommand(Action<T> yesAction, Action<T> noAction, Predicate<T> canExec,
            ITaskProcessor apicaller, ISystemContainerItem cont, string title, Func<T, string> content) :
            base(yesAction, canExec, apicaller, cont)
        {
            _title = title;
            _content = content;
            _noAction = noAction;
        }
        public override void Execute(object parameter)
        {
            var result = BpaMessageBox.ShowQuestion(
                   string.Concat(Application.Current.MainWindow?.Title, " - ", _title), _content((T)parameter)
                   , System.Windows.MessageBoxButton.YesNo);
            if (result == System.Windows.MessageBoxResult.No)
            {
                _noAction((T)parameter);
            }
            if (result == System.Windows.MessageBoxResult.Yes)
            {
                _exec((T)parameter);
            }
            // Set even when the dialog returns neither Yes nor No.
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
