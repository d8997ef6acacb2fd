/*
 * Wraps a native helper pointer behind ITcServer. The schedule store property and the reconnection
 * attempt pass that pointer to Module1, and NotifyReconnection fires the connection event for its
 * subscribers.
 */
using System;
using System.Data.SqlClient;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
#pragma warning disable 109

namespace RenroLor {
	public partial class TcServerNativeAccessor : NativeObject, ITcServer, IInitializable, IDisposable {
		unsafe TcServerNativeAccessorHelper* m_pTcServerNativeAccessorHelper;
		private NewTcConnection _onNewTcConnection;
		public virtual event NewTcConnection OnNewTcConnection {
			// Synchronized add and remove lock on the instance, so subscriptions made at the same
			// time do not overwrite each other's combined delegate.
			[MethodImpl(MethodImplOptions.Synchronized)] add { _onNewTcConnection = (NewTcConnection)Delegate.Combine(_onNewTcConnection, value); }
			[MethodImpl(MethodImplOptions.Synchronized)] remove { _onNewTcConnection = (NewTcConnection)Delegate.Remove(_onNewTcConnection, value); }
		}
		[SpecialName]
		protected virtual void raise_OnNewTcConnection() {
			// Copying to a local means a remove on another thread between the null check and
			// Invoke cannot leave a null delegate to call.
			NewTcConnection p = _onNewTcConnection;
			if (p != null) p.Invoke();
		}
		public virtual unsafe IScheduleEntryStoreServices ScheduleEntryStore {
			get {
				// Each get builds a new wrapper around the store pointer that Module1 returns for
				// this helper.
				return new ScheduleEntryStoreServices((IntPtr)Module1.GetScheduleEntryStore((void*)m_pTcServerNativeAccessorHelper));
			}
		}
		private System.Action _notifyReconnected;

		private bool _shutdownRequested = false;
		public virtual void RequestShutdown() 
		{
			_shutdownRequested = true;
		}

		public void NotifyReconnection()
		{
			raise_OnNewTcConnection();
		}
		
		public unsafe int AttemptReconnection() { return Module1.AttemptReconnection(m_pTcServerNativeAccessorHelper); }

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
			// Explicit disposal takes the managed branch, and the false path takes the native one.
			if (disposing) DisposeManagedResources();
			else {
				ReleaseNativeResources();
			}
		}
		public void Dispose() { Dispose(true); GC.SuppressFinalize(this);}
		private static string _connectionString;
	}
}
#pragma warning restore 109
