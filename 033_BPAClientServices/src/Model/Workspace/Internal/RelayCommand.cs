/*
 * Wraps delegates as ICommand objects. The plain command is always enabled and calls its action,
 * while the generic one accepts null or T parameters but only runs for a T value. Neither raises
 * CanExecuteChanged.
 */
using System;
using System.Windows.Input;

#nullable enable

namespace BPAClientServices.Model.Workspace.Internal
{
    internal class RelayCommand : ICommand
    {
        #region Fields

        private readonly Action? cb;

        #endregion

        /// <summary>
        /// Handlers are discarded, so bound controls never re-query CanExecute.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
            }
            remove
            {
            }
        }

        public RelayCommand(
            Action? cb)
        {
            this.cb = cb;
        }

        #region ICommand Members

        public bool CanExecute(object? parameter)
        {
            return true;
        }

        public void Execute(object? parameter)
        {
            // A null action makes execution do nothing.
            cb?.Invoke();
        }

        #endregion
    }

    internal class RelayCommand<T> : ICommand
    {
        #region Fields

        private readonly Action<T>? cb;

        #endregion

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public RelayCommand(
            Action<T>? cb)
        {
            this.cb = cb;
        }

        #region ICommand Members

        public bool CanExecute(object? parameter)
        {
            // Null counts as executable, yet Execute ignores it, because "is T" fails for null;
            // for RelayCommand<string>, null is enabled but runs nothing.
            return parameter == null || parameter is T;
        }

        public void Execute(object? parameter)
        {
            if (
                parameter is T t)
            {
                cb?.Invoke(t);
            }
        }

        #endregion
    }
}
