/*
 * Confirms a command with an OK/Cancel question box owned by a window given as a native handle.
 * Execute turns _parentWnd into the WPF Window hosted under that handle and shows _title with the
 * content built from the parameter. It runs the base command's action on OK or the cancel action
 * on Cancel, then sets bcompleted. Unlike the sibling commands, the caption here is _title alone.
 */
using BPAClientServices;
using BPAClientServices.BpaMessageBoxControl;
using BPAClientServices.Interfaces;
using BPAClientServices.ViewModelBase.Commands;
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

namespace BPAClientControl.Services.Commands
{
    public class RelayYesCancelCommand<T> : RelayCommandExcAsync<T>
    {
        protected string _title;
        protected Func<T, string> _content;
        protected Action<T> _cancelAction;
        protected bool? bcompleted = null;
        protected int _parentWnd;
        public RelayYesCancelCommand(Action<T> yesAction, Action<T> cancelAction, Predicate<T> canexec, ITaskProcessor apicaller, ISystemContainerItem cont, string title, Func<T, string> content, int parentWnd) :
            base(yesAction, canexec, apicaller, cont)
        {
            _title = title;
            _content = content;
            _cancelAction = cancelAction;
            _parentWnd = parentWnd;
        }

        public override void Execute(object parameter)
        {
            // The handle's root visual is cast with as, so a handle whose root is not a Window
            // passes null as the owner.
            var result = BpaMessageBox.ShowQuestion(_title, _content((T)parameter)
                 , System.Windows.MessageBoxButton.OKCancel, HwndSource.FromHwnd(new System.IntPtr(_parentWnd)).RootVisual as System.Windows.Window);
            if (result == System.Windows.MessageBoxResult.Cancel)
            {
                _cancelAction((T)parameter);
            }
            if (result == System.Windows.MessageBoxResult.OK)
            {
                _exec((T)parameter);
            }
            // Any result, including one that ran neither action, marks the command completed.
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
