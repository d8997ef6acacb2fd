/*
 * Holds a pointer to an unmanaged ICustomObjectConfigMulti and a BSTR property name, both null
 * after construction. An explicit Dispose frees the BSTR, while the finalizer path calls a release
 * method that does nothing.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using RALVANO;
using RALVANO.Types;

namespace TCEventPlugIn
{
	#region Wrapper class for ICustomObjectConfigMulti
	/// <summary>
	/// Implementation of ICustomObjectInformation.
	/// </summary>
	internal class CustomDataConfig : ICustomObjectInformation, IDisposable {

        #region Private data members
        protected unsafe ICustomObjectConfigMulti* _pConfig = null;
		unsafe protected char *_bstrPropertyName;
		#endregion

		#region Constructor
		public unsafe CustomDataConfig() {
            this._pConfig = null;
            _bstrPropertyName = null;
		}
		#endregion

		#region Destructor
		~CustomDataConfig() {
            this.Dispose(false);
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Frees the BSTR through SysFreeString and nulls the field, so a second dispose finds null
		/// and skips the free.
		/// </summary>
		unsafe private void FreePropertyName ()
		{
			
			char *pc = this._bstrPropertyName;
			if (pc != null)
			{
                CoreSystemPlugIn.SysFreeString(pc);
				this._bstrPropertyName = null;
			}
		}

		private void ReleaseUnmanagedResources ()
		{
			return ;
		}
		#endregion

		#region Handling cleanups
		[HandleProcessCorruptedStateExceptions]
		unsafe protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if ((disposing != false))
			{
				this.FreePropertyName();
			}
			else
			{
				this.ReleaseUnmanagedResources();
			}
		}
		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
	#endregion
}
