/*
 * Pairs two sessions, one used directly and one whose calls go through the shared scheduler, and
 * wraps child objects such as task items, folders and categories in their threaded wrappers. Only
 * the client connector is fetched from both sessions, and every other member uses the scheduled
 * session alone.
 */
using FennoRen.Bpa.BpaApi;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.TcapiSessionProviders;
using IWCLTCPLib;
using IWTYPESLib;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Threaded
{
	class TCAPISessionThreaded : ThreadedBase<TCAPISession>, TCAPISession
	{
		private readonly TCAPISession _innerMainThread;

		public TCAPISessionThreaded(TCAPISession innerMainThread, TCAPISession inner, ComThreadScheduler scheduler, ITcapiSessionData tcapiSessionData) : base(inner, scheduler)
		{
			this._innerMainThread = innerMainThread;
			innerMainThread.NoAutoReconnectUI = tcapiSessionData.NoAutoReconnectUI;
			inner.NoAutoReconnectUI = tcapiSessionData.NoAutoReconnectUI;
		}

		public IClientConnector GetClientConnector()
		{
			IClientConnector clientConnectorObjectMainThread = null;
			// The direct session is tried with as, so a session lacking ITCAPIExtendedAccess
			// leaves the direct connector null. The scheduled session below is cast outright and
			// would throw InvalidCastException in that case.
			var extendedAccess = this._innerMainThread as ITCAPIExtendedAccess;
			if (extendedAccess != null) clientConnectorObjectMainThread = (IClientConnector)extendedAccess.GetExtendedObject(15616u);
			return this.RunFunction(() =>
			{
				var extendedObject =
					((ITCAPIExtendedAccess)this.Inner).GetExtendedObject(15616u);
				return new ClientConnectorThreaded(
					clientConnectorObjectMainThread,
					(IClientConnector)extendedObject,
					this.TaskScheduler);
			});
		}

		public ITCAPIContext GetTCAPIContext()
		{
			return this.RunFunction(() => new TCAPIContextThreaded((ITCAPIContext)this.Inner, this.TaskScheduler));
		}

		public int ResolveTaskID(string TaskPath)
		{
			return this.RunFunction(() => this.Inner.ResolveTaskID(TaskPath));
		}

		public ITCAPITaskItem OpenTaskItem(object TaskPathID)
		{
			return this.RunFunction(() => new TCAPITaskItemThreaded(this.Inner.OpenTaskItem(TaskPathID), this.TaskScheduler));
		}

		public void ImportTaskFile(string FileName, object DestinationFolder, object Options)
		{
			this.RunVoid(() => this.Inner.ImportTaskFile(FileName, DestinationFolder, Options));
		}

		public ITCAPITaskFolders Folders => this.RunFunction(() => new TCAPITaskFoldersThreaded(this.Inner.Folders, this.TaskScheduler));

		public ITCAPICategories Categories => this.RunFunction(() => new TCAPICategoriesThreaded(this.Inner.Categories, this.TaskScheduler));

		/// <summary>
		/// Setter only, so the value cannot be read back through this wrapper.
		/// </summary>
		public bool NoAutoReconnectUI
		{
			set => this.RunVoid(() => this.Inner.NoAutoReconnectUI = value);
		}

		public event ITCAPISessionEvents_NotifyAsyncCallCompleteEventHandler NotifyAsyncCallComplete
		{
			// Subscriptions go to the inner session through RunVoid, and the handler delegate is
			// passed on unwrapped.
			add => this.RunVoid(() => this.Inner.NotifyAsyncCallComplete += value);
			remove => this.RunVoid(() => this.Inner.NotifyAsyncCallComplete -= value);
		}

		public event ITCAPISessionEvents_APINotifyEventHandler APINotify
		{
			add => this.RunVoid(() => this.Inner.APINotify += value);
			remove => this.RunVoid(() => this.Inner.APINotify -= value);
		}

		public event ITCAPISessionEvents_NotifyAsyncCallComplete2EventHandler NotifyAsyncCallComplete2
		{
			add => this.RunVoid(() => this.Inner.NotifyAsyncCallComplete2 += value);
			remove => this.RunVoid(() => this.Inner.NotifyAsyncCallComplete2 -= value);
		}
	}
}
