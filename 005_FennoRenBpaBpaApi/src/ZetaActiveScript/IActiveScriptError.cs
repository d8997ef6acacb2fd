/*
 * Declares the Windows Active Scripting error interface, through which a script engine describes
 * an error to its host: exception details, source context with line and character position, and
 * the text of the failing source line.
 */
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace ZetaActiveScript
{
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("EAE1BA61-A4ED-11cf-8F20-00805F2CD064")]
    internal interface IActiveScriptError
    {
        void GetExceptionInfo([MarshalAs(UnmanagedType.Struct)] out System.Runtime.InteropServices.ComTypes.EXCEPINFO info);

        void GetSourcePosition(
            [MarshalAs(UnmanagedType.U4)] out uint sourceContext,
            [MarshalAs(UnmanagedType.U4)] out uint lineNumber,
            [MarshalAs(UnmanagedType.U4)] out int characterPosition);

        void GetSourceLineText(out string sourceLine);
    }
}
