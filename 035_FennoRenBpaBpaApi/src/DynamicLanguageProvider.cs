/*
 * Wraps a localisation object loaded by reflection from a DLL found through a 32-bit registry
 * value, and falls back to returning the given text when the value or the file is absent. The
 * constructor swaps three delegates from pass-through defaults to reflected calls. The resolve
 * methods call those delegates, and the overload with arguments then fills inserts with the Win32
 * FormatMessage API through NativeFormat.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace FennoRen.Bpa.BpaApi {
    internal class DynamicLanguageProvider : ILanguageProvider {
        /// <summary>
        /// These pass-through defaults stay in place when no DLL is loaded; the reflected
        /// replacements ignore the default-text argument.
        /// </summary>
        private readonly Func<string, string> _getHashStringFunc = (s) => s;
        private readonly Func<uint, uint, string, string> _getStringDefault = (c, r, s) => s;
        private readonly Func<uint, uint, string, object[], string> _getStringDefaultArgs = (c, r, s, a) => s;


        public DynamicLanguageProvider(ISystemRegistry32 systemRegistry32, IManagedObjectFactory managedObjectFactory, IFileSystem fileSystem) {
            var oembinDir = systemRegistry32.GetStringValue("SOFTWARE\\Allador Software\\TaskCentre", "OEMEXEPath");

            if (string.IsNullOrEmpty(oembinDir)) return;

            // GetDirectoryName takes the parent of the stored path, so the DLL is looked for
            // beside a stored file, or one level above a stored folder that has no trailing
            // separator.
            var taskBinDir = System.IO.Path.GetDirectoryName(oembinDir);
            var languageProviderAssemblyFileFullName = System.IO.Path.Combine(taskBinDir, "iwtsmcpp.dll");

            if (fileSystem.FileExists(languageProviderAssemblyFileFullName)) {
                var (languageProvider, asmType) = managedObjectFactory.CreateObject("Allador.Utils.LanguageProvider", languageProviderAssemblyFileFullName);
                var getHashString = asmType.GetMethod("GetHashString", new[] {
                    typeof(string)
                });
                var getStringDefault = asmType.GetMethod("GetString", new[] {
                    typeof(uint), typeof(uint)
                });
                var getStringDefaultArgs = asmType.GetMethod("GetString", new[] {
                    typeof(uint), typeof(uint), typeof(object[])
                });

                this._getHashStringFunc = (s) => (string) getHashString.Invoke(languageProvider, new object[] {
                    s
                });
                this._getStringDefault = (c, r, s) => (string) getStringDefault.Invoke(languageProvider, new object[] {
                    c, r
                });
                this._getStringDefaultArgs = (c, r, s, a) => (string) getStringDefaultArgs.Invoke(languageProvider, new object[] {
                    c, r, a
                });
            }
        }


        public string ResolveHashString(string hashString) {
            return _getHashStringFunc(hashString);
        }

        /// <summary>
        /// Without the DLL the args delegate returns defaultValue, so defaultValue itself is then
        /// treated as a FormatMessage template, with %1, %2 and so on replaced by the arguments'
        /// ToString text; a null argument makes ToString throw.
        /// </summary>
        public string ResolveStringDefault(uint componentId, uint resourceId, string defaultValue, params object[] paramArray) {
            var message = _getStringDefaultArgs(componentId, resourceId, defaultValue, paramArray);
            // An empty lookup result returns defaultValue as it is, without formatting.
            if (string.IsNullOrEmpty(message))
            { 
                return defaultValue;
            }

            return NativeFormat(message, paramArray.Select(i=>i.ToString())
                .ToArray());
        }

        public string ResolveStringDefault(uint componentId, uint resourceId, string defaultValue) {
            var result = _getStringDefault(componentId, resourceId, defaultValue);
            if (string.IsNullOrEmpty(result)) {
                return defaultValue;
            }

            return result;
        }
        /// <summary>
        /// The format text is copied to unmanaged ANSI memory, matching the import's default ANSI
        /// marshalling, and is freed in the finally block whether formatting succeeds or throws.
        /// Output is limited to the 2048-character buffer.
        /// </summary>
        private string NativeFormat(string formatExpression, params string[] formatArgs) {
            var lpBuffer = new StringBuilder(1024 * 2);
            var formatExprPtr = Marshal.StringToHGlobalAnsi(formatExpression);
            try {
                var size = FormatMessage(0x00000400 /*FORMAT_MESSAGE_FROM_STRING*/ |
                                         0x00002000 /*FORMAT_MESSAGE_ARGUMENT_ARRAY*/,
                    formatExprPtr, 0, 0, lpBuffer, 1024 * 2, formatArgs);

                // A zero size means failure: the last Win32 error code is passed to a second call
                // as the message id, and whatever text the buffer then holds goes into the
                // exception.
                if (0 == size) {
                    FormatMessage(0x1000, IntPtr.Zero, (uint) Marshal.GetLastWin32Error(), 0, lpBuffer, 1024 * 2, null);
                    throw new ApplicationException("FormatMessage Error:" + lpBuffer);
                }

                return lpBuffer.ToString();
            } finally {
                Marshal.FreeHGlobal(formatExprPtr);
            }
        }

        /// <summary>
        /// SetLastError lets GetLastWin32Error read the error code after a failed call.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern uint FormatMessage(uint dwFlags, IntPtr lpSource, uint dwMessageId, uint dwLanguageId, [Out] StringBuilder lpBuffer, uint nSize, string[] Arguments);
    }
}
