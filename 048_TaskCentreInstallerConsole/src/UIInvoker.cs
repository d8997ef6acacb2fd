using System;
using System.Windows.Forms;

namespace TaskCentre_Installer_Console
{
    /// <summary>
    /// Marshals actions onto a control's UI thread when required.
    /// </summary>
    internal class UIInvoker
    {
        /// <summary>
        /// 1) Calls invocation on the object which invoker was created on
        /// 2) Calling invocation on the control that hasn't any invoker. 
        /// </summary>
        public static void CallInvokeAvare(Control invoker, Action action)
        {
            // BeginInvoke is asynchronous, so the action may run after this returns; a null
            // invoker runs the action inline on the calling thread.
            if (invoker != null && invoker.InvokeRequired)
            {
                invoker.BeginInvoke(action);
            }
            else
            {
                action.Invoke();
            }
        }
    }
}
