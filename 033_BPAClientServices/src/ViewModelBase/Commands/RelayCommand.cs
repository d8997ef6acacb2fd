/*
 * Command types for views. The base holds an action and an optional predicate and runs on the
 * calling thread. The Exc variants queue the action on a task processor and flag an item busy
 * around it. The parameterless forms wrap argument-free delegates. Views get these through the
 * static factory, which forwards to whatever implementation the host stored in ExtFactory, so that
 * property must be set before the first Create call.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using BPAClientServices.Interfaces;

namespace BPAClientServices.ViewModelBase.Commands
{
    /// <summary>
    /// Command that runs its action on the calling (UI) thread; the base of every relay command.
    /// </summary>
    public class RelayCommand<T> : ICommand
    {
        protected readonly Action<T> _exec;
        protected readonly Predicate<T> _canExec;

        public RelayCommand(Action<T> execute, Predicate<T> canExec = null)
        {
            _exec = execute;
            _canExec = canExec;
        }

        /// <summary>
        /// WPF's CommandManager drives the re-query, not the command, so CanExecute is asked again
        /// on focus and input changes without any code here raising the event.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// A null parameter still reaches the predicate as default(T), which is 0 for int and null
        /// for classes. A parameter of another type disables the command without calling the
        /// predicate.
        /// </summary>
        public virtual bool CanExecute(object parameter)
        {
            if (_canExec == null)
                return true;
            if (parameter == null)
                return _canExec(default(T));
            return parameter is T t && _canExec(t);
        }

        public virtual void Execute(object parameter)
        {
            // An argument of the wrong type, or null, is replaced by default(T) rather than
            // rejected, so with a value-type T the action receives zero.
            _exec?.Invoke(parameter is T t ? t : default(T));
        }

        /// <summary>
        /// True once the last execution has finished.
        /// </summary>
        public virtual bool IsCompleted => true;
    }

    /// <summary>
    /// Parameterless relay command run on the calling thread.
    /// </summary>
    public class RelayCommand : RelayCommand<object>
    {
        public RelayCommand(Action execute, Func<bool> canExecute = null)
            : base(execute == null ? (Action<object>)null : _ => execute(),
                  canExecute == null ? (Predicate<object>)null : _ => canExecute())
        {
        }

        /// <summary>
        /// The wrapped predicate ignores its argument, so the parameter is passed through without
        /// the base class's type test.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            return _canExec == null || _canExec(parameter);
        }
    }

    /// <summary>
    /// Relay command whose action is queued on the API task processor; the container (or item)
    /// is marked busy while it runs.
    /// </summary>
    public class RelayCommandExcAsync<T> : RelayCommand<T>
    {
        protected readonly ITaskProcessor _apiCaller;
        protected readonly ISystemItem _context;
        private Task _task;

        public RelayCommandExcAsync(Action<T> execute, Predicate<T> canExec, ITaskProcessor apiCaller, ISystemItem cont)
            : base(execute, canExec)
        {
            _apiCaller = apiCaller;
            _context = cont;
        }

        public override void Execute(object parameter)
        {
            var arg = parameter is T t ? t : default(T);
            // Without a task processor the action runs inline and the busy flag is left untouched.
            if (_apiCaller == null)
            {
                _exec?.Invoke(arg);
                return;
            }
            // The flag is set on the calling thread before queuing, so the item shows busy until
            // the queued work's finally clears it, even when the action throws.
            if (_context != null)
                _context.IsBusy = true;
            _task = _apiCaller.Execute(() =>
            {
                try
                {
                    _exec?.Invoke(arg);
                }
                finally
                {
                    if (_context != null)
                        _context.IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Reads true before the first run. Only the latest queued task is tracked, so once a newer
        /// run starts, an earlier run that is still going no longer counts.
        /// </summary>
        public override bool IsCompleted => _task == null || _task.IsCompleted;
    }

    /// <summary>
    /// Parameterless form of <see cref="RelayCommandExcAsync{T}"/>.
    /// </summary>
    public class RelayCommandExcParameterless : RelayCommandExcAsync<object>
    {
        public RelayCommandExcParameterless(Action execute, Func<bool> canExec, ITaskProcessor apiCaller, ISystemItem itemCtx)
            : base(execute == null ? (Action<object>)null : _ => execute(),
                  canExec == null ? (Predicate<object>)null : _ => canExec(), apiCaller, itemCtx)
        {
        }

        public override bool CanExecute(object parameter)
        {
            // As in RelayCommand, the wrapped predicate ignores its argument, so no type test is
            // applied.
            return _canExec == null || _canExec(parameter);
        }
    }

    /// <summary>
    /// Static access to the command factory the host registers at start (<see cref="ExtFactory"/>).
    /// </summary>
    public static class RelayCmdFactory
    {
        /// <summary>
        /// Null until the host assigns it, and every Create method below dereferences it.
        /// </summary>
        public static IRelayCommandFactory ExtFactory { get; set; }

        public static ICommand CreateCommand(Action execute, Func<bool> canExec = null, ISystemItem itemCtx = null)
        {
            return ExtFactory.CreateCommand(execute, canExec, itemCtx);
        }

        public static RelayCommand<T> CreateCommand<T>(Action<T> execute, Predicate<T> canExec = null, ISystemContainerItem container = null)
        {
            return ExtFactory.CreateCommand(execute, canExec, container);
        }

        public static RelayCommand<T> CreateConfigurationCommand<T>(Func<T, object> execute, Predicate<T> canExec, bool modal, ISystemContainerItem container = null)
        {
            return ExtFactory.CreateConfigurationCommand(execute, canExec, modal, container);
        }

        public static RelayCommand<T> CreateDisplayWindowCommand<T>(Func<T, object> execute, Predicate<T> canExec, bool modal, ISystemContainerItem container = null)
        {
            return ExtFactory.CreateDisplayWindowCommand(execute, canExec, modal, container);
        }

        public static ICommand CreateYesNoCommand<T>(Action<T> yesAction, Action<T> noAction, Predicate<T> canExec, string title, Func<T, string> content)
        {
            return ExtFactory.CreateYesNoCommand(yesAction, noAction, canExec, title, content);
        }

        public static ICommand CreateOkCancelCommand<T>(Action<T> yesAction, Action<T> cancelAction, Predicate<T> canExec, string title, Func<T, string> content)
        {
            return ExtFactory.CreateOkCancelCommand(yesAction, cancelAction, canExec, title, content);
        }

        public static ICommand CreateYesNoCancelCommand<T>(Action<T> yesAction, Action<T> noAction, Action<T> cancelAction, Predicate<T> canExec, string title, Func<T, string> content)
        {
            return ExtFactory.CreateYesNoCancelCommand(yesAction, noAction, cancelAction, canExec, title, content);
        }

        public static ICommand CreateConfirmationCommand<T>(Action<T> execute, Predicate<T> canExec, string title, Func<T, string> content, bool yesNo = false)
        {
            return ExtFactory.CreateConfirmationCommand(execute, canExec, title, content, yesNo);
        }

        public static ICommand CreateConfirmationCommand<T, T2>(Action<T> execute, Predicate<T> canExec, string title, Func<T, string> content, Func<T, T2> canExec2, string title2, Func<T2, string> content2)
        {
            return ExtFactory.CreateConfirmationCommand(execute, canExec, title, content, canExec2, title2, content2);
        }
    }
}
