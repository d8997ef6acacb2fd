using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using SQLitePCL;

namespace ZennoRen
{
    /// <summary>
    /// Registers the native e_sqlite3 library as the SQLitePCL provider before any connection is
    /// opened.
    /// </summary>
    internal class ZennoRenBatteries
    {
        public static void Init()
        {
            // The bundle finds the native e_sqlite3 library for the running platform and
            // architecture (Windows x86/x64/Arm, Linux, macOS) and registers it as the provider.
            Batteries_V2.Init();
        }

        private static class NativeMethods
        {
            public const uint LOAD_WITH_ALTERED_SEARCH_PATH = 0x00000008;

            [DllImport("kernel32", SetLastError = true)]
            public static extern IntPtr LoadLibrary(string lpFileName);
            
            [DllImport("kernel32.dll", SetLastError = true)]
            public static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);

            [DllImport("kernel32.dll", SetLastError = true)]
            [return: MarshalAs(UnmanagedType.Bool)]
            public static extern bool FreeLibrary(IntPtr hModule);
        }

        public class GetFunctionPointer : IGetFunctionPointer
        {
            private readonly IntPtr dll;

            public GetFunctionPointer(IntPtr dll)
            {
                this.dll = dll;
            }

            IntPtr IGetFunctionPointer.GetFunctionPointer(string name)
            {
                return NativeMethods.GetProcAddress(this.dll, name);
            }
        }
    }
}
