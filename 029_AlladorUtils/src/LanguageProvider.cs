/*
 * Wraps a native CLangDll pointer and resolves keys of the form "text#number" through
 * GetStringDefault. Disposal releases the native object and clears the pointer, so later releases
 * do nothing.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;


namespace Allador.Utils
{
	public partial class LanguageProvider : IDisposable
	{
        protected unsafe CLangDll* m_langDll;

        private void DisposeCore()
		{
            this.ReleaseNativeDll();
		    GC.SuppressFinalize(this);
		}

        private unsafe void ReleaseNativeDll()
        {
            CLangDll* ptr = this.m_langDll;
			if (ptr != null)
			{
				CLangDll* thisPtr = ptr;
				Module1.afk(thisPtr);
                Module1.delete((void *)thisPtr, 32UL);
                // Nulling the field makes any repeated call, from Dispose or DisposeCore, skip the
                // native calls.
                this.m_langDll = null;
            }
        }

        public string GetHashString(string hashString)
		{
			string[] parts = hashString.Split(new char[]
			{
				'#'
			});
			string result;
			if (parts.Length == 1)
			{
					result = hashString;
			}
			else
			{
					uint number;
					try
					{
							number = uint.Parse(parts[1]);
					}
					catch (FormatException)
					{
							// A suffix that does not parse as a number falls back to the text
							// before '#'.
							result = parts[0];
							return result;
					}
					// The number splits into a group and an index in thousands, so 2005 gives
					// group 2 and index 5, with parts[0] as the fallback text.
					uint group = number / 1000U;
					result = this.GetStringDefault(group, number - group * 1000U, parts[0]);
			}
			return result;
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
                this.ReleaseNativeDll();
				GC.SuppressFinalize(this);
			}
			else
			{
                // When not disposing, only the native pointer is released.
                this.ReleaseNativeDll();
            }
		}

		public void Dispose()
		{
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        
	}
}
