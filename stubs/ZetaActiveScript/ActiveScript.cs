// Stand-in for the ZetaActiveScript library, which is not served as a package: the declarations of
// the Windows Active Scripting COM interfaces (activscp.h) that the BPA API's VBScript validator
// uses, in their vtable order, for a 32-bit process.
using System;
using System.Runtime.InteropServices;
using EXCEPINFO = System.Runtime.InteropServices.ComTypes.EXCEPINFO;

namespace ZetaActiveScript
{
    public enum SCRIPTSTATE : uint
    {
        SCRIPTSTATE_UNINITIALIZED = 0,
        SCRIPTSTATE_STARTED = 1,
        SCRIPTSTATE_CONNECTED = 2,
        SCRIPTSTATE_DISCONNECTED = 3,
        SCRIPTSTATE_CLOSED = 4,
        SCRIPTSTATE_INITIALIZED = 5,
    }

    [ComImport, Guid("DB01A1E3-A42B-11cf-8F20-00805F2CD064"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IActiveScriptSite
    {
        void GetLCID(out uint id);
        void GetItemInfo([In, MarshalAs(UnmanagedType.BStr)] string name, [In, MarshalAs(UnmanagedType.U4)] uint returnMask, [MarshalAs(UnmanagedType.IUnknown)] out object item, IntPtr ppti);
        void GetDocVersionString(out string v);
        void OnScriptTerminate(ref object result, ref EXCEPINFO info);
        void OnStateChange(SCRIPTSTATE state);
        void OnScriptError([In, MarshalAs(UnmanagedType.IUnknown)] object err);
        void OnEnterScript();
        void OnLeaveScript();
    }

    [ComImport, Guid("EAE1BA61-A4ED-11cf-8F20-00805F2CD064"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IActiveScriptError
    {
        void GetExceptionInfo(out EXCEPINFO excepinfo);
        void GetSourcePosition(out uint sourceContext, out uint lineNumber, out int characterPosition);
        void GetSourceLineText([MarshalAs(UnmanagedType.BStr)] out string sourceLine);
    }

    [ComImport, Guid("BB1A2AE1-A4F9-11cf-8F20-00805F2CD064"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IActiveScript
    {
        void SetScriptSite([In, MarshalAs(UnmanagedType.Interface)] IActiveScriptSite site);
        void GetScriptSite(ref Guid riid, out IntPtr ppvObject);
        void SetScriptState(SCRIPTSTATE state);
        void GetScriptState(out SCRIPTSTATE state);
        void Close();
    }

    [ComImport, Guid("BB1A2AE2-A4F9-11cf-8F20-00805F2CD064"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IActiveScriptParse
    {
        void InitNew();
        void AddScriptlet([MarshalAs(UnmanagedType.LPWStr)] string defaultName, [MarshalAs(UnmanagedType.LPWStr)] string code, [MarshalAs(UnmanagedType.LPWStr)] string itemName, [MarshalAs(UnmanagedType.LPWStr)] string subItemName, [MarshalAs(UnmanagedType.LPWStr)] string eventName, [MarshalAs(UnmanagedType.LPWStr)] string delimiter, uint sourceContextCookie, uint startingLineNumber, uint flags, [MarshalAs(UnmanagedType.BStr)] out string name, out EXCEPINFO excepinfo);
        void ParseScriptText([MarshalAs(UnmanagedType.LPWStr)] string code, [MarshalAs(UnmanagedType.LPWStr)] string itemName, IntPtr context, [MarshalAs(UnmanagedType.LPWStr)] string delimiter, uint sourceContextCookie, uint startingLineNumber, uint flags, IntPtr result, out EXCEPINFO excepinfo);
    }
}
