/*
 * Holds a pointer to an unmanaged event type registry that is null at construction; Dispose()
 * releases it through ReleaseRegistry, and Dispose(false) releases nothing.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TCEventPlugIn
{
	/// <summary>
	/// Summary description for RegisterTool.
	/// </summary>
	internal partial class RegisterTool : IDisposable
	{
		#region Private members
		protected unsafe ATL.PTEventTypeRegistry* m_pRegTool;
		#endregion

		#region Constructor/destructor
		public unsafe RegisterTool()
		{
			m_pRegTool = null;
		}
		#endregion

		#region Protected methods
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
			if (disposing)
			{
				ReleaseRegistry();
			}
        }
		#endregion

		#region IDisposable Members
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
