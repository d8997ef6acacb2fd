/*
 * Declares a native notification record and a delegate that turns it, with an event type, into an
 * IServerNotifyInfo.
 */
using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi
{
    internal delegate IServerNotifyInfo ServerNotifyInfoFactory(
        ServerNotifyEventType notifyCode, NOTIFYINFO nativeInfo);
    
    /// <summary>
    /// Ansi strings take one byte per character, so four 4-byte integers plus two 128-byte strings
    /// give 16 + 256 = 272, the declared size.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Size = 272)]
    public struct NOTIFYINFO
    {
        public uint dwParam1;
        public uint dwParam2;
        public uint dwParam3;
        public uint dwParam4;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szParam5;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szParam6;
   };
}
