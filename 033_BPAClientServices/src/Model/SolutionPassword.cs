/*
 * Backs a password prompt. CmdOK turns Password into a plain string, passes it to Execute and then
 * calls Close, while CmdCancel only calls Close; either callback may be left unset.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;
using System.Windows.Input;
using BPAClientServices.ViewModelBase.Commands;


namespace BPAClientServices.Model
{
    public class SolutionPassword
    {
        public Action<string> Execute { get; set; }
        public Action Close { get; set; }
        public ICommand CmdOK { get; }
        public ICommand CmdCancel { get; }
        public SecureString Password { get; set; }


        public SolutionPassword()
        {
            CmdOK = CreateCommand(() => { Execute?.Invoke(ReadPassword(Password)); Close?.Invoke(); });
            CmdCancel = CreateCommand(() => Close?.Invoke());
        }

        private string ReadPassword(SecureString password)
        {
            // A null or empty password returns an empty string without making an unmanaged copy.
            if (password == null || password.Length == 0) return string.Empty;
            // The BSTR copy is zeroed and freed in the finally block, even if the conversion
            // throws.
            IntPtr ptr = Marshal.SecureStringToBSTR(password);
            try
            {
                return Marshal.PtrToStringAuto(ptr);
            }
            finally
            {
                Marshal.ZeroFreeBSTR(ptr);
            }
        }

        private static ICommand CreateCommand<T>(Action<T> cb, Predicate<T> canExecute)
        {
            return new RelayCommand<T>(cb, canExecute);
        }

        private static ICommand CreateCommand<T>(Action<T> cb)
        {
            return new RelayCommand<T>(cb, _ => true);
        }

        private static ICommand CreateCommand(Action cb, Func<bool> canExecute)
        {
            // Wraps a parameterless action as a RelayCommand<object> that ignores its command
            // parameter.
            return CreateCommand<object>(_ => cb(), _ => canExecute());
        }

        private static ICommand CreateCommand(Action cb)
        {
            return CreateCommand(cb, () => true);
        }
    }
}
