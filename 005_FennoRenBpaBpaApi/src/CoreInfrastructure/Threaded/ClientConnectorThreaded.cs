/*
 * Wraps a client connector COM object so that nearly every call on its connector, variable,
 * licensing, locking and registrar interfaces is forwarded to the inner object through
 * ThreadedBase's RunVoid, which is given the ComThreadScheduler. C# lambdas cannot capture out or
 * ref parameters, so each method gives the delegate locals to write into and copies them back to
 * its out and ref parameters after RunVoid returns. Stores from GetStore are wrapped in
 * StoreMainThreaded with the same scheduler, whereas GetStoreMainThread bypasses the scheduler and
 * uses a separately supplied connector. A few members always throw NotSupportedException.
 */
using System;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.Licensing.LicensingNatives;
using FennoRen.Bpa.BpaApi.ServerNotifications;
using ITSLicensing = FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.Licensing.LicensingNatives.ITSLicensing;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Threaded
{
	class ClientConnectorThreaded : ThreadedBase<IWTYPESLib.IClientConnector>,
		IWTYPESLib.IClientConnector,
		IWTYPESLib.IClientConnector2,
		IWTYPESLib.IClientConnector3,
		IClientConnector4,
		ISVAccessor,
		ITSLicensing,
		IWTYPESLib.ITSLicensing,
		IWTYPESLib.IRSLockingSys,
		IWTYPESLib.IEPARegistrar
	{
		/// <summary>
		/// May be null. In that case GetStoreMainThread throws instead of calling it.
		/// </summary>
		private readonly IWTYPESLib.IClientConnector _innerMainThread;

		public ClientConnectorThreaded(IWTYPESLib.IClientConnector innerMainThread, IWTYPESLib.IClientConnector inner, ComThreadScheduler scheduler) : base(inner, scheduler)
		{
			_innerMainThread = innerMainThread;
		}

		public void ScheduleNow(int taskId)
		{
			// Cast to the interface inside the delegate: if Inner does not implement
			// IClientConnector2, the InvalidCastException is raised there.
			RunVoid(() => ((IWTYPESLib.IClientConnector2) Inner).ScheduleNow(taskId));
		}

		public void GetTaskID(string strTaskPath, out int plTaskID)
		{
			// Always throws; the task ID cannot be looked up through this wrapper.
			throw new NotSupportedException();
		}

		public void Logon(string strServer, out IWTYPESLib.IWENTRYID peidUserEntry)
		{
			IWTYPESLib.IWENTRYID peidUserEntryOut = default(IWTYPESLib.IWENTRYID);

			RunVoid(() => Inner.Logon(strServer, out peidUserEntryOut));
			peidUserEntry = peidUserEntryOut;
		}

		public void LogonAsUser(string strServer, string strUserName, string strPassword, string strDomain,
			out IWTYPESLib.IWENTRYID peidUserEntry)
		{
			IWTYPESLib.IWENTRYID peidUserEntryOut = default(IWTYPESLib.IWENTRYID);

			RunVoid(() => Inner.LogonAsUser(strServer, strUserName, strPassword, strDomain, out peidUserEntryOut));
			peidUserEntry = peidUserEntryOut;
		}

		public void GetWindowsUser(out string strUserName, out string strDomain)
		{
			string strUserNameOut = null;
			string strDomainOut = null;

			RunVoid(() => Inner.GetWindowsUser(out strUserNameOut, out strDomainOut));
			strDomain = strDomainOut;
			strUserName = strUserNameOut;
		}

		public void GetSessionID(out uint pdwSessionID)
		{
			uint pdwSessionIDOut = 0;

			RunVoid(() => Inner.GetSessionID(out pdwSessionIDOut));
			pdwSessionID = pdwSessionIDOut;
		}

		public void GetStore(IWTYPESLib._STORETYPE StoreType, out IWTYPESLib.IStoreMain ppStore)
		{
			IWTYPESLib.IStoreMain ppStoreRes = null;

			RunVoid(() => Inner.GetStore(StoreType, out ppStoreRes));
			// The returned store is wrapped with this wrapper's scheduler, so calls on it are
			// routed the same way as calls on the connector.
			ppStore = new StoreMainThreaded(ppStoreRes, TaskScheduler);
		}

		public void GetStoreMainThread(IWTYPESLib._STORETYPE StoreType, out IWTYPESLib.IStoreMain ppStore)
		{
			if (_innerMainThread == null)
			{
				throw new ApplicationException("GetStoreMainThread called not from a main thread");
			}

			// Called directly on the calling thread, with no scheduler, and the store it returns
			// is handed back unwrapped.
			_innerMainThread.GetStore(StoreType, out ppStore);
		}

		public void RequestStatusList(uint dwReserved1, out uint pdwSlots, out uint pdwStructs, IntPtr ppStatusEntries)
		{
			uint pdwSlotsOut = 0;
			uint pdwStructsOut = 0;

			// ppStatusEntries is an address passed through as is; only the two counts go through
			// locals.
			RunVoid(() => Inner.RequestStatusList(dwReserved1, out pdwSlotsOut, out pdwStructsOut, ppStatusEntries));
			pdwSlots = pdwSlotsOut;
			pdwStructs = pdwStructsOut;
		}

		public void RequestServerTime(uint dwReserved1, out IWTYPESLib._FILETIME pSystemTime,
			out IWTYPESLib._FILETIME pLocalTime, out IWTYPESLib._IW_TIME_ZONE_INFORMATION pTzi)
		{
			IWTYPESLib._FILETIME pSystemTimeOut = default(IWTYPESLib._FILETIME);
			IWTYPESLib._FILETIME pLocalTimeOut = default(IWTYPESLib._FILETIME);
			IWTYPESLib._IW_TIME_ZONE_INFORMATION pTziOut = default(IWTYPESLib._IW_TIME_ZONE_INFORMATION);

			RunVoid(() => Inner.RequestServerTime(dwReserved1, out pSystemTimeOut, out pLocalTimeOut, out pTziOut));
			pSystemTime = pSystemTimeOut;
			pLocalTime = pLocalTimeOut;
			pTzi = pTziOut;
		}

		public void NamedLogon(string strServer, string strUserName, string strPassword,
			out IWTYPESLib.IWENTRYID peidUserEntry)
		{
			IWTYPESLib.IWENTRYID peidUserEntryOut = default(IWTYPESLib.IWENTRYID);

			RunVoid(() => Inner.NamedLogon(strServer, strUserName, strPassword, out peidUserEntryOut));
			peidUserEntry = peidUserEntryOut;
		}

		public void TerminateTask(Guid guidTaskInstance)
		{
			RunVoid(() => Inner.TerminateTask(guidTaskInstance));
		}

		public void GetMainLicense(out IWTYPESLib._LICENSEENTRY pLicInfo)
		{
			IWTYPESLib._LICENSEENTRY pLicInfoOut = default(IWTYPESLib._LICENSEENTRY);

			RunVoid(() => Inner.GetMainLicense(out pLicInfoOut));
			pLicInfo = pLicInfoOut;
		}

		public void GetServerOptions(out uint pcbData, IntPtr ppbData)
		{
			uint pcbDataOut = 0;

			// ppbData is passed through as an address; only the byte count is copied back.
			RunVoid(() => Inner.GetServerOptions(out pcbDataOut, ppbData));
			pcbData = pcbDataOut;
		}

		public unsafe void SetServerOptions(uint cbData, ref byte pbData)
		{
			// The reference is the first byte of the caller's block of cbData bytes: the block stays
			// pinned while the COM thread hands it on.
			fixed (byte* block = &pbData)
			{
				// A fixed local cannot be used inside a lambda, so the address is carried as an
				// IntPtr and turned back into a byte reference inside the delegate.
				var address = new IntPtr(block);
				RunVoid(() => Inner.SetServerOptions(cbData, ref *(byte*)address));
			}
		}

		public void DoSysTask(uint dwSysTaskCmd, ref IWTYPESLib._SYSTASKPARAMS pParams)
		{
			// The struct is copied in, the copy is updated by the call, and it is copied back to
			// the caller's ref parameter.
			IWTYPESLib._SYSTASKPARAMS pParamsRef = pParams;

			RunVoid(() => Inner.DoSysTask(dwSysTaskCmd, ref pParamsRef));
			pParams = pParamsRef;
		}

		public void GetLoggedOnUsers(out uint pdwUsers, IntPtr pprgEntries)
		{
			uint pdwUsersOut = 0;

			RunVoid(() => Inner.GetLoggedOnUsers(out pdwUsersOut, pprgEntries));
			pdwUsers = pdwUsersOut;
		}

		public void SendInformCBNotifications(uint dwCBNotificationsBitmask)
		{
			// Cast to IClientConnector4 inside the delegate, so an inner object that lacks it
			// fails with InvalidCastException at call time.
			RunVoid(() => ((IClientConnector4) Inner).SendInformCBNotifications(dwCBNotificationsBitmask));
		}

		public void SetVariable(string bstrContext, string bstrVarName, object varValue)
		{
			// All variable methods go through the ISVAccessor view of Inner, with the same
			// cast-at-call-time rule.
			RunVoid(() => ((ISVAccessor) Inner).SetVariable(bstrContext, bstrVarName, varValue));
		}

		public void GetVariable(string bstrContext, string bstrVarName, out object pVarVal)
		{
			object varValueOut = null;

			RunVoid(() => ((ISVAccessor) Inner).GetVariable(bstrContext, bstrVarName, out varValueOut));
			pVarVal = varValueOut;
		}

		public void RenameVariable(string bstrContext, string bstrVarName, string bstrNewVarName)
		{
			RunVoid(() => ((ISVAccessor) Inner).RenameVariable(bstrContext, bstrVarName, bstrNewVarName));
		}

		public void RemoveVariable(string bstrContext, string bstrVarName)
		{
			RunVoid(() => ((ISVAccessor) Inner).RemoveVariable(bstrContext, bstrVarName));
		}

		public void RemoveAllVariables(string bstrContext)
		{
			RunVoid(() => ((ISVAccessor) Inner).RemoveAllVariables(bstrContext));
		}

		public void UpgradeMainKey(string bstrKey)
		{
			// Forwarded through the IWTYPESLib ITSLicensing interface; the overloads further down
			// use the licensing-natives ITSLicensing instead.
			RunVoid(() => ((IWTYPESLib.ITSLicensing) Inner).UpgradeMainKey(bstrKey));
		}

		public void AddProductKey(string bstrKey)
		{
			RunVoid(() => ((IWTYPESLib.ITSLicensing) Inner).AddProductKey(bstrKey));
		}

		public void DelProductKey(string bstrKey)
		{
			RunVoid(() => ((IWTYPESLib.ITSLicensing) Inner).DelProductKey(bstrKey));
		}

		public void UnregisterAgent(IWTYPESLib.IWENTRYID id, string instanceName, string computerName)
		{
			RunVoid(() => ((IWTYPESLib.IEPARegistrar) Inner).UnRegisterAgent(id, out instanceName, out computerName));
		}

		public void EnumProductLicenseEntries(out uint lpdwEntries, IntPtr pprgLicenses)
		{
			uint lpdwEntriesOut = 0;

			// pprgLicenses is passed through as an address; only the entry count is copied back.
			RunVoid(() => ((IWTYPESLib.ITSLicensing) Inner).EnumProductLicenseEntries(out lpdwEntriesOut, pprgLicenses));
			lpdwEntries = lpdwEntriesOut;
		}

		public void GetLicenseDetails(string bstrKey, out IWTYPESLib._LPLICENSEDETAILS pLicDetails)
		{
			IWTYPESLib._LPLICENSEDETAILS pLicDetailsOut = default(IWTYPESLib._LPLICENSEDETAILS);

			RunVoid(() => ((IWTYPESLib.ITSLicensing) Inner).GetLicenseDetails(bstrKey, out pLicDetailsOut));
			pLicDetails = pLicDetailsOut;
		}

		/// <summary>
		/// Same name as the IWTYPESLib overload but a different struct type; the cast picks the
		/// licensing-natives interface on Inner.
		/// </summary>
		public void GetMainLicense(out LICENSEENTRY pLicInfo)
		{
			LICENSEENTRY pLicInfoOut = default(LICENSEENTRY);

			RunVoid(() => ((ITSLicensing) Inner).GetMainLicense(out pLicInfoOut));
			pLicInfo = pLicInfoOut;
		}

		public void GetLicenseDetails(string bstrKey, ref LICENSEDETAILS pLicDetails)
		{
			LICENSEDETAILS pLicDetailsRef = pLicDetails;

			// Here the details struct is a ref parameter, so the caller's value goes in and the
			// updated value comes back.
			RunVoid(() => ((ITSLicensing) Inner).GetLicenseDetails(bstrKey, ref pLicDetailsRef));
			pLicDetails = pLicDetailsRef;
		}

		public void RSLock(IWTYPESLib.IWENTRYID eidEntry, int bRow,
			ref IWTYPESLib.RSLS_LOCKTYPE prsLockType, out IWTYPESLib.ENTRYTYPE pParentType,
			out IWTYPESLib.RSLS_LOCKTYPE prsParentLockType)
		{
			// prsLockType is both input and output, so its local starts with the caller's value;
			// the two pure outputs start at zero.
			IWTYPESLib.RSLS_LOCKTYPE prsLockTypeRef = prsLockType;
			IWTYPESLib.ENTRYTYPE pParentTypeOut = 0;
			IWTYPESLib.RSLS_LOCKTYPE prsParentLockTypeOut = 0;


			RunVoid(
				() => ((IWTYPESLib.IRSLockingSys) Inner).RSLock(eidEntry, bRow, ref prsLockTypeRef, out pParentTypeOut,
					out prsParentLockTypeOut));
			prsLockType = prsLockTypeRef;
			pParentType = pParentTypeOut;
			prsParentLockType = prsParentLockTypeOut;
		}

		public void RSUnLock(IWTYPESLib.IWENTRYID eidEntry)
		{
			RunVoid(() => ((IWTYPESLib.IRSLockingSys) Inner).RSUnLock(eidEntry));
		}

		public void RegisterAgent(Guid guidEvProv, string strEPAInstanceName, string strComputerName,
			out IWTYPESLib.IWENTRYID lpeidAgent, out string pbstrUsername, out string pbstrPassword)
		{
			// These initial values are overwritten by the call's out arguments before being copied
			// to the caller.
			IWTYPESLib.IWENTRYID eidAgent = default(IWTYPESLib.IWENTRYID);
			string userName = "";
			string password = "";


			RunVoid(() =>

				((IWTYPESLib.IEPARegistrar) Inner).RegisterAgent(guidEvProv, strEPAInstanceName, strComputerName, out eidAgent,
					out userName, out password)
			);
			lpeidAgent = eidAgent;
			pbstrUsername = userName;
			pbstrPassword = password;
		}

		public void UnRegisterAgent(IWTYPESLib.IWENTRYID eidAgent, out string pbstrEPAInstanceName,
			out string pbstrComputerName)
		{
			string instanceName = "";
			string computerName = "";


			RunVoid(() => ((IWTYPESLib.IEPARegistrar) Inner).UnRegisterAgent(eidAgent, out instanceName, out computerName));
			pbstrComputerName = computerName;
			pbstrEPAInstanceName = instanceName;
		}


		/// <summary>
		/// Always throws, as do RunAsync, QueueTask and StreamDataPacket.
		/// </summary>
		public void RunSync(ref uint lpcbData, IntPtr ppData)
		{
			throw new NotSupportedException();
		}

		public void RunAsync(uint dwInstanceID, ref uint lpcbData, IntPtr ppData)
		{
			throw new NotSupportedException();
		}

		public void QueueTask(ref uint lpcbData, IntPtr ppData)
		{
			throw new NotSupportedException();
		}

		public void DoSysTaskEx(uint dwSysTaskCmd, ref uint lpcbData, IntPtr ppData)
		{
			// The incoming lpcbData is passed to the native call; the value it
			// sets is copied back.
			uint pcbDataOut = lpcbData;

			// Cast to IClientConnector3 inside the delegate; ppData is passed through as an
			// address.
			RunVoid(() => ((IWTYPESLib.IClientConnector3) Inner).DoSysTaskEx(dwSysTaskCmd, ref pcbDataOut, ppData));
			lpcbData = pcbDataOut;
		}

		public void StreamDataPacket(IWTYPESLib.IWSTREAMTYPE StreamType, uint dwPacketNo, uint cbTotalDataSize,
			uint cbPacketData, ref byte pPacketData)
		{
			throw new NotSupportedException();
		}
	}
}
