/*
 * Assembles the parameters for a native import/export job and runs that job on the COM worker
 * thread. The constructor builds one closure over the stores, the connector factory and the time
 * and user sources. DoImportExportsParamsJob runs that closure through the ComThreadRunner. The
 * closure unwraps thread-marshalling wrappers to their inner COM objects, takes IUnknown pointers
 * for them, fills an ImportExportDto from the public callback and option properties, calls the
 * job, and then releases the pointers. The properties are read only when the closure runs, so they
 * must be set before DoImportExportsParamsJob is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.Threaded;
using FennoRen.Bpa.BpaApi.Solution;
using SolutionLib.Packages;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure
{
	class NativeTksBasedImportExportParamsBuilder
	{
		public NativeTksBasedImportExportParamsBuilder(
						IInProcessComConfigStoreProvider mainStore,
						IInProcessComRepositoryStoreProvider repoStore,
						IInProcessComLogStoreProvider logStore,
						Func<IWTYPESLib.IClientConnector> getClientConnector,
						ICurrentTime currentTime,
						ICurrentUserProvider currentUserProvider,
						Func<IServerTimeSource> getServerTime,
						ComThreadRunner comThreadRunner)
		{
			_comThreadRunner = comThreadRunner;

			// Built once, but it reads every public property at the moment it runs, so changing a
			// property between jobs changes the next job's parameters.
			_doImportArgsJob = job =>
			{
				//NOTE: without TKS installed through MSI in System32, will have invalid type
				var clientConnectorThread = getClientConnector();

				// Each pointer starts as IntPtr.Zero so the finally block can tell which ones were
				// acquired before a failure.
				IntPtr mainStoreIntPtr = IntPtr.Zero;
				IntPtr repoStoreIntPtr = IntPtr.Zero;
				IntPtr logStoreIntPtr = IntPtr.Zero;
				IntPtr clientConnectorIntPtr = IntPtr.Zero;

				// The wrapper looks up SolutionExportDialogNoUICallback on each invocation; if the
				// property is null at that moment, the null-conditional call yields null.
				var exportSolutionDialog = new ExportDialogNoUICallback((parameters, root) => SolutionExportDialogNoUICallback?.Invoke(parameters, root));
				// The handle keeps the callback object reachable while native code holds it as
				// ExportSolutionDialogGCHandle; it is freed only after the job returns.
				var handle = GCHandle.Alloc(exportSolutionDialog);

				try
				{
					// Unwrap swaps a ThreadedBase wrapper for its inner object, so the pointer
					// refers to the underlying COM object. GetIUnknownForObject adds a reference,
					// which ReleasePtr balances.
					mainStoreIntPtr = Marshal.GetIUnknownForObject(Unwrap(mainStore.Store));
					repoStoreIntPtr = Marshal.GetIUnknownForObject(Unwrap(repoStore.Store));
					logStoreIntPtr = Marshal.GetIUnknownForObject(Unwrap(logStore.Store));
					clientConnectorIntPtr = Marshal.GetIUnknownForObject(Unwrap(clientConnectorThread));
					var currentUser = currentUserProvider.GetCurrentUser();
					var param = new ImportExportDto()
					{
						CurrentUserName = currentUser.Name,
						ClientConnectorIntPtr = clientConnectorIntPtr,
						StoreMainIntPtr = mainStoreIntPtr,
						StoreRepositoryIntPtr = repoStoreIntPtr,
						StoreLogIntPtr = logStoreIntPtr,
						ExportSolutionDialogGCHandle = GCHandle.ToIntPtr(handle),
						GetTimeNow = () =>
						{
							// The 64-bit file time is split into two 32-bit halves. For example,
							// 0x0000000100000002 gives low 2 and high 1; a low half above
							// 0x7FFFFFFF keeps its bits but reads as a negative int.
							long fileTime = getServerTime().RequestServerTime().UtcTime.ToFileTime();
							return new FILETIME
							{
								dwLowDateTime = (int)(fileTime & 0xFFFFFFFFL),
								dwHighDateTime = (int)(fileTime >> 32)
							};
						}
					};
					// ContextIds must be set: a null list makes Select throw before the job runs,
					// and the finally block still releases the pointers taken so far.
					param.ContextEids = ContextIds.Select(e => new ImportEntryId(e)).ToArray();
					param.CurrentUserEid = new ImportEntryId(currentUser.UserId);
					param.TksBasedFilePath = TksBasedFilePath;
					param.GetSolutionPassword = GetSolutionPasswordCallback;
					// When no callback is set, the default returns 1 for every package.
					param.CustomiseImportingSolutionPackage = ImportSolutionPackageCallback ??
																										(solutionPackageAsIntPtr32Int => 1);
					// The default mapper does nothing and leaves the mapped flag as the caller
					// passed it.
					param.ImportUserEntryImportActionMapper = ImportUserEntryImportActionMapper ?? ((TableOfContentExportEntryHeader[] entries, ref bool mapped) => { });
					param.ExportUserEntriesProcessor = ExportUserEntriesProcessor ?? ((ref TableOfContentExportEntryHeader[] entries) => true);
					param.ShowMessageBox = ShowMessageBoxCallback ?? ((szText, uiType) => 1);
					param.ImportProgressHandlers = ImportProgressHandlers;
					// A null callback counts as false.
					param.DisableOnImport = ShowDisableOnImportCallback?.Invoke() == true;
					param.ImportTasks = ImportTasks;
					job(param);
				}
				finally
				{
					// Zero pointers are skipped, so a failure partway through the setup releases
					// only the references that were actually added.
					ReleasePtr(mainStoreIntPtr);
					ReleasePtr(logStoreIntPtr);
					ReleasePtr(repoStoreIntPtr);
					ReleasePtr(clientConnectorIntPtr);
				}
				handle.Free();
			};
		}

		private readonly Action<Action<INativeTksBasedImportExportParams>> _doImportArgsJob;
		private readonly ComThreadRunner _comThreadRunner;

		/// <summary>
		/// If already on the worker thread, this runs the closure inline; otherwise it queues the
		/// closure and blocks until it finishes.
		/// </summary>
		public void DoImportExportsParamsJob(Action<INativeTksBasedImportExportParams> job)
		{
			//for thread synchronisation with Dispose method
			_comThreadRunner.RunSync(() => _doImportArgsJob(job));
		}

		public Func<object, object, string> SolutionExportDialogNoUICallback { get; set; }
		public ShowMessageBoxHandler ShowMessageBoxCallback { get; set; }
		public GetSolutionPasswordHandler GetSolutionPasswordCallback { get; set; }

		public TableOfContentExportEntryHeaderMappingByRefDelegate ExportUserEntriesProcessor { get; set; }
		public ImportSolutionPackageHandler ImportSolutionPackageCallback { get; set; }
		public TableOfContentExportEntryHeaderMappingDelegate ImportUserEntryImportActionMapper { get; set; }
		public string TksBasedFilePath { get; set; }
		public List<IEntryId> ContextIds { get; set; }
		public IEntryId CurrentUserId { get; set; }
		public IExportDialogProgressDialogWrapper ImportProgressHandlers { get; set; }
		public Func<bool> ShowDisableOnImportCallback { get; set; }
		public bool ImportTasks { get; set; }

		/// <summary>
		/// Returns InnerForThread when the argument is a ThreadedBase of the same interface type;
		/// any other object, including null, is returned unchanged.
		/// </summary>
		internal static T Unwrap<T>(T nativeOrThreaded) where T : class
		{
			var threaded = nativeOrThreaded as ThreadedBase<T>;
			if (threaded != null)
			{
				return threaded.InnerForThread;
			}

			return nativeOrThreaded;
		}

		/// <summary>
		/// Zero pointers are ignored; a non-zero pointer gets one Marshal.Release, matching one
		/// GetIUnknownForObject.
		/// </summary>
		internal static void ReleasePtr(IntPtr ptr)
		{
			if (ptr != IntPtr.Zero)
			{
				Marshal.Release(ptr);
			}
		}
	}
}
