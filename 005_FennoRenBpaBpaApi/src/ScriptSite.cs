/*
 * Acts as the host callback object for a COM script engine and keeps only the description of the
 * last reported script error. Callers read ErrorText after asking the engine to parse the script.
 */
using System;
using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi
{
    internal class ScriptSite : ZetaActiveScript.IActiveScriptSite
    {
        /// <summary>
        /// Stays null until the engine reports an error to this site. A null value is how callers
        /// recognise a clean parse.
        /// </summary>
        public string ErrorText { get; set; }

        #region Implementation of IActiveScriptSite

        public void GetDocVersionString(out string v)
        {
            throw new NotImplementedException();
        }

        public void GetItemInfo([In, MarshalAs(UnmanagedType.BStr)] string name, [In, MarshalAs(UnmanagedType.U4)] uint returnMask, [MarshalAs(UnmanagedType.IUnknown)] out object item, IntPtr ppti)
        {
            throw new NotImplementedException();
        }

        public void GetLCID(out uint id)
        {
            throw new NotImplementedException();
        }

        public void OnEnterScript()
        {
            throw new NotImplementedException();
        }

        public void OnLeaveScript()
        {
            throw new NotImplementedException();
        }

        public void OnScriptError([In, MarshalAs(UnmanagedType.IUnknown)] object err)
        {
            var errorscripting = (ZetaActiveScript.IActiveScriptError)err;

            errorscripting.GetExceptionInfo(out var extendInfoScript);
            errorscripting.GetSourcePosition(out var scriptCookie, out var culmunNumber, out var characersSrt);
            // Only the description is kept; the source position read above is discarded. A later
            // error overwrites an earlier one.
            ErrorText = extendInfoScript.bstrDescription;
        }

        public void OnScriptTerminate(ref object result, ref System.Runtime.InteropServices.ComTypes.EXCEPINFO info)
        {
            throw new NotImplementedException();
        }

        public void OnStateChange(ZetaActiveScript.SCRIPTSTATE state)
        {

        }

        #endregion        
    }
}
