/*
 * Backs a yes/no confirmation for moving a named item to a target, and runs the supplied action
 * only when the user answers yes. Close is not set by the constructor: whoever shows the dialog
 * assigns it afterwards. Both commands call Close, so it must be set before either command runs,
 * or the dialog will not close.
 */
using System;
using System.Windows.Input;
using BPAClientServices.ViewModelBase.Commands;
using BPAClientServices.ViewModelBase.Services;

namespace BPAClientServices.Model
{
    public class ConfirmMoveToFolder
    {
        public string Name { get; }

        public string TargetName { get; }

        public Action Execute { get; }

        public ICommand CmdYes { get; }

        public ICommand CmdNo { get; }

        public Action Close { get; set; }

        /// <summary>
        /// Returns true if this operation was performed by the user
        /// </summary>
        public bool Executed { get; private set; }

        public ConfirmMoveToFolder(string name, string targetName, Action execute)
        {
            Name = name;
            TargetName = targetName;
            Execute = execute;

            // Yes runs the move first, then sets Executed, then closes, so a caller that reads
            // Executed after the close sees true only when the user confirmed.
            CmdYes = CreateCommand(() =>
            {
                Execute?.Invoke();
                Executed = true;
                Close?.Invoke();
            });

            CmdNo = CreateCommand(() =>
            {
                Close?.Invoke();
            });
        }

        public string WindowTitle => OemService.Instance.ClientName;

        private static ICommand CreateCommand<T>(Action<T> cb, Predicate<T> canExecute)
        {
            return new RelayCommand<T>(cb, canExecute);
        }

        private static ICommand CreateCommand<T>(Action<T> cb)
        {
            return new RelayCommand<T>(cb, _ => true);
        }

        /// <summary>
        /// Adapts a parameterless callback and predicate to RelayCommand&lt;object&gt; by ignoring
        /// the command parameter.
        /// </summary>
        private static ICommand CreateCommand(Action cb, Func<bool> canExecute)
        {
            return CreateCommand<object>(_ => cb(), _ => canExecute());
        }

        private static ICommand CreateCommand(Action cb)
        {
            return CreateCommand(cb, () => true);
        }
    }
}
