/*
 * Declares the calls a client makes on a server connection: logon, task scheduling and running,
 * status and time queries, stored variables, licensing, agent registration, record locks and data
 * streaming. Results come back through out and ref parameters, not return values. Variable-length
 * results go through an IntPtr slot that receives a pointer to native data, alongside a count.
 */
using System;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.Licensing.LicensingNatives;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.Threaded;
using FennoRen.Bpa.BpaApi.ServerNotifications;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IClientConnector4
    {
        void ScheduleNow(int taskId);
        void GetTaskID(string strTaskPath, out int plTaskID);
        /// <summary>
        /// Logon, LogonAsUser and NamedLogon each return the user's entry id through an out
        /// parameter. They differ in whether a user name, password and domain are passed.
        /// </summary>
        void Logon(string strServer, out IWTYPESLib.IWENTRYID peidUserEntry);
        void LogonAsUser(string strServer, string strUserName, string strPassword, string strDomain,
			out IWTYPESLib.IWENTRYID peidUserEntry);
        void GetWindowsUser(out string strUserName, out string strDomain);
        void GetSessionID(out uint pdwSessionID);
        void GetStore(IWTYPESLib._STORETYPE StoreType, out IWTYPESLib.IStoreMain ppStore);
        void GetStoreMainThread(IWTYPESLib._STORETYPE StoreType, out IWTYPESLib.IStoreMain ppStore);
        void RequestStatusList(uint dwReserved1, out uint pdwSlots, out uint pdwStructs, IntPtr ppStatusEntries);
        void RequestServerTime(uint dwReserved1, out IWTYPESLib._FILETIME pSystemTime,
			out IWTYPESLib._FILETIME pLocalTime, out IWTYPESLib._IW_TIME_ZONE_INFORMATION pTzi);
        void NamedLogon(string strServer, string strUserName, string strPassword,
			out IWTYPESLib.IWENTRYID peidUserEntry);
        void TerminateTask(Guid guidTaskInstance);
        void GetMainLicense(out IWTYPESLib._LICENSEENTRY pLicInfo);
        void GetServerOptions(out uint pcbData, IntPtr ppbData);
        /// <summary>
        /// pbData is a ref to the first byte, so the cbData bytes must sit in one contiguous
        /// buffer, such as ref array[0].
        /// </summary>
        void SetServerOptions(uint cbData, ref byte pbData);
        void DoSysTask(uint dwSysTaskCmd, ref IWTYPESLib._SYSTASKPARAMS pParams);
        void GetLoggedOnUsers(out uint pdwUsers, IntPtr pprgEntries);
        void SendInformCBNotifications(uint dwCBNotificationsBitmask);
        void SetVariable(string bstrContext, string bstrVarName, object varValue);
        void GetVariable(string bstrContext, string bstrVarName, out object pVarVal);
        void RenameVariable(string bstrContext, string bstrVarName, string bstrNewVarName);
        void RemoveVariable(string bstrContext, string bstrVarName);
        void RemoveAllVariables(string bstrContext);
        void UpgradeMainKey(string bstrKey);
        void AddProductKey(string bstrKey);
        void DelProductKey(string bstrKey);
        void UnregisterAgent(IWTYPESLib.IWENTRYID id, string instanceName, string computerName);
        void EnumProductLicenseEntries(out uint lpdwEntries, IntPtr pprgLicenses);
        void GetLicenseDetails(string bstrKey, out IWTYPESLib._LPLICENSEDETAILS pLicDetails);
        /// <summary>
        /// This overload and the next take the LicensingNatives structures instead of the
        /// IWTYPESLib ones, and GetLicenseDetails fills its structure by ref rather than out.
        /// </summary>
        void GetMainLicense(out LICENSEENTRY pLicInfo);
        void GetLicenseDetails(string bstrKey, ref LICENSEDETAILS pLicDetails);
        void RSLock(IWTYPESLib.IWENTRYID eidEntry, int bRow,
			ref IWTYPESLib.RSLS_LOCKTYPE prsLockType, out IWTYPESLib.ENTRYTYPE pParentType,
			out IWTYPESLib.RSLS_LOCKTYPE prsParentLockType);
        void RSUnLock(IWTYPESLib.IWENTRYID eidEntry);
        void RegisterAgent(Guid guidEvProv, string strEPAInstanceName, string strComputerName,
			out IWTYPESLib.IWENTRYID lpeidAgent, out string pbstrUsername, out string pbstrPassword);
        /// <summary>
        /// Differs from UnregisterAgent in letter case and signature, so C# keeps them as two
        /// members; this one returns the instance and computer names.
        /// </summary>
        void UnRegisterAgent(IWTYPESLib.IWENTRYID eidAgent, out string pbstrEPAInstanceName,
			out string pbstrComputerName);
        /// <summary>
        /// lpcbData is passed by ref, so the callee can both read it and rewrite it along with the
        /// data at ppData.
        /// </summary>
        void RunSync(ref uint lpcbData, IntPtr ppData);
        void RunAsync(uint dwInstanceID, ref uint lpcbData, IntPtr ppData);
        void QueueTask(ref uint lpcbData, IntPtr ppData);
        void DoSysTaskEx(uint dwSysTaskCmd, ref uint lpcbData, IntPtr ppData);
        void StreamDataPacket(IWTYPESLib.IWSTREAMTYPE StreamType, uint dwPacketNo, uint cbTotalDataSize,
			uint cbPacketData, ref byte pPacketData);
    }
}
