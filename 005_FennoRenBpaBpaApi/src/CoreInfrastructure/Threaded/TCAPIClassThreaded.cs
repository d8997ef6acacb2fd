/*
 * Holds two TCAPIClass objects, one built directly in the constructor and one from the factory
 * given to ThreadedBase, and logs both on so that a session exists on each side.
 */
using System;
using System.Threading.Tasks;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.TcapiSessionProviders;
using IWCLTCPLib;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Threaded
{
	class TCAPIClassThreaded : ThreadedBase<ITCAPI>, ITCAPI, IDisposable
	{
		private readonly TCAPIClass _tcapiClassMainThread;
		private readonly ITcapiSessionData _tcapiSessionData;

		public TCAPIClassThreaded(ComThreadScheduler comThreadScheduler, ITcapiSessionData tcapiSessionData) : base(() => new TCAPIClass(), comThreadScheduler)
		{
			this._tcapiClassMainThread = new TCAPIClass();
			this._tcapiSessionData = tcapiSessionData;
		}

		public TCAPISession Logon(LOGONTYPE LOGONTYPE, object ServerName, object UserName, object Password, object Domain)
		{
			// The directly built instance logs on first on the calling thread; the scheduled
			// instance then logs on with the same arguments inside RunFunction, and both sessions
			// go into one TCAPISessionThreaded.
			var sessionMainThread = this._tcapiClassMainThread.Logon(LOGONTYPE, ServerName, UserName, Password, Domain);
			return this.RunFunction(() => new TCAPISessionThreaded(sessionMainThread, this.Inner.Logon(LOGONTYPE, ServerName, UserName, Password, Domain), this.TaskScheduler, this._tcapiSessionData));
		}

		public void Dispose()
		{
			// Disposes only the scheduler, which is the one shared by every session and child
			// wrapper created through this object.
			this.TaskScheduler.Dispose();
		}

		public bool ConnectCallbackOnLogon
		{
			get => this.RunFunction(() => this.Inner.ConnectCallbackOnLogon);
			set => this.RunVoid(() => this.Inner.ConnectCallbackOnLogon = value);
		}
	}
}
