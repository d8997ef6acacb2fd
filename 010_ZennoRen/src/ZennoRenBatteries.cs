/*
 * Loads the native e_sqlite3 library and registers it as the SQLitePCL provider used by
 * Microsoft.Data.Sqlite. Init first tries the file next to this assembly, then a load by bare
 * name, and throws if neither works. The provider then resolves each SQLite function by name
 * through GetFunctionPointer, which calls GetProcAddress on the loaded handle. FreezeProvider
 * keeps this provider in place afterwards.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using SQLitePCL;

namespace ZennoRen
{
    internal class ZennoRenBatteries
    {
        public static void Init()
        {
            IntPtr dll = NativeMethods.LoadLibrary(
                Path.Combine(
                    Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                    "e_sqlite3.dll"));

            if (dll == IntPtr.Zero)
            {
                // Falls back to the Windows default DLL search when the file is not beside the
                // assembly.
                dll = NativeMethods.LoadLibrary("e_sqlite3.dll");
            }

            if (dll == IntPtr.Zero)
            {
                throw new Exception("Failed to load library: e_sqlite3");
            }

            var getFunctionPointer = new GetFunctionPointer(dll);
            
            SQLite3Provider_dynamic_cdecl.Setup("e_sqlite3", getFunctionPointer);
            raw.SetProvider(new SQLite3Provider_dynamic_cdecl());
            raw.FreezeProvider(true);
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

        /// <summary>
        /// Adapter the dynamic provider calls for each export name; a missing export comes back as
        /// a zero pointer from GetProcAddress.
        /// </summary>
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
