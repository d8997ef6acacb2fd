/*
 * Runs an asynchronous relay command only after the user confirms it in a question box. Execute
 * builds the message from the parameter, shows the question, and calls base.Execute only on Yes.
 * Any other answer stores a completed flag, and IsCompleted reports that flag instead of the base
 * state until a later confirmed run clears it. The first class can also let a No answer close the
 * item through its CmdClose command and clear its HasChanged flag. The second class first runs a
 * check, and any non-null result is shown as information and treated as No.
 */
using BPAClientServices.BpaMessageBoxControl;
using BPAClientServices.Interfaces;
using BPAClientServices.ViewModelBase.Commands;
using System;
using System.Windows;

namespace BPAClientControl.Services.Commands
{
    /// <summary>
    /// Command providing for confirmed execution
    /// </summary>
    public class RelayConfirmCommand<T> : RelayCommandExcAsync<T>
    {
        /// <summary>
        /// When true, the question keeps plain Yes/No buttons even if the item could be closed;
        /// when false, a closable item gets Yes/No/Cancel.
        /// </summary>
        private readonly bool _yesno;
        private readonly string _title;
        private readonly Func<T, string> _content;
        /// <summary>
        /// Null means IsCompleted falls through to the base command; true records a declined or
        /// cancelled confirmation.
        /// </summary>
        private bool? bcompleted = null;

        public RelayConfirmCommand(Action<T> execute, Predicate<T> canExec, ITaskProcessor apicaller, ISystemContainerItem cont, string title, Func<T, string> content, bool yesno) : base(execute, canExec, apicaller, cont)
        {
            _yesno = yesno;
            _title = title;
            _content = content;
        }

        public override void Execute(object parameter)
        {
            bool execute = false;
            MessageBoxResult yesno;
            var msg = _content.Invoke((T)parameter);
            MessageBoxButton buttons = MessageBoxButton.YesNo;
            if (parameter is IConfigurableItemCommands)
            {
                var cmdparm = (IConfigurableItemCommands)parameter;
                // Cancel is offered only when the item's close command can run. For example, with
                // _yesno false and CmdClose enabled the user sees Yes/No/Cancel: No closes the
                // item, and Cancel leaves it open.
                if (cmdparm.CmdClose.CanExecute(parameter))
                {
                    if (!_yesno)
                        buttons = MessageBoxButton.YesNoCancel;
                }
                yesno = BpaMessageBox.ShowQuestion(Application.Current.MainWindow?.Title + " - " + _title, msg, buttons);
                if (yesno == MessageBoxResult.No)
                    cmdparm.CmdClose.Execute(parameter);
            }
            else
            {
                yesno = BpaMessageBox.ShowQuestion(Application.Current.MainWindow?.Title + " - " + _title, msg, buttons);
            }
            // Only Yes runs the command. No also clears HasChanged on an IConfigurableItem, so the
            // item no longer counts as modified. Cancel changes nothing but still marks the
            // command completed.
            if (yesno == MessageBoxResult.Yes)
            {
                execute = true;
            }
            else if (yesno == MessageBoxResult.No)
            {
                var cfg = parameter as IConfigurableItem;
                if (cfg != null)
                    cfg.HasChanged = false;
            }
            if (execute)
            {
                bcompleted = null;
                base.Execute(parameter);
            }
            else
                bcompleted = true;
        }

        /// <summary>
        /// Set when the user declines; cleared again when a later Execute runs the base command.
        /// </summary>
        public override bool IsCompleted => bcompleted == null ? base.IsCompleted : bcompleted.Value;
    }

    /// <summary>
    /// Command providing for confirmed execution but with additional Test on inpt parameter
    /// </summary>
    public class RelayConfirmCommandEx<T, T2> : RelayCommandExcAsync<T>
    {
        private readonly string _title;
        private readonly string _title2;
        private readonly Func<T, string> _content;
        private readonly Func<T2, string> _content2;
        private bool? _bCompleted = null;
        private readonly Func<T, T2> _canExecute2;

        public RelayConfirmCommandEx(Action<T> execute, Predicate<T> canExec, ITaskProcessor apiCaller, ISystemContainerItem cont, string title, Func<T, string> content, Func<T, T2> canExecute2, string title2, Func<T2, string> content2) : base(execute, canExec, apiCaller, cont)
        {
            _title = title;
            _title2 = title2;
            _content = content;
            _content2 = content2;
            _canExecute2 = canExecute2;
        }
        public override bool IsCompleted => _bCompleted == null ? base.IsCompleted : _bCompleted.Value;

        public override void Execute(object parameter)
        {
            bool execute = false;
            MessageBoxResult yesno;
            var msg = _content.Invoke((T)parameter);
            MessageBoxButton buttons = MessageBoxButton.YesNo;
            // A null result means the check passed and the user is asked. Any other value goes to
            // _content2 for an information message, and the action is treated as declined without
            // a question.
            var test = _canExecute2.Invoke((T)parameter);
            if (test == null)
            {
                yesno = BpaMessageBox.ShowQuestion(Application.Current.MainWindow?.Title + " - " + _title, msg, buttons);
            }
            else
            {
                BpaMessageBox.ShowInformation(Application.Current.MainWindow?.Title + "- " + _title2, _content2.Invoke(test));
                yesno = MessageBoxResult.No;
            }
            if (yesno == MessageBoxResult.Yes)
            {
                execute = true;
            }
            if (execute)
            {
                _bCompleted = null;
                base.Execute(parameter);
            }
            else
                _bCompleted = true;
        }

    }
}
