/*
 * Declares a COM callback interface, identified by its GUID, through which a configuration
 * component asks for entry IDs, task parameters and variables, server and user details, dialog
 * window handles, icons and stores.
 */
namespace BPAClientServices.Interfaces.CompatibilityLayer
{
	using System;
	using System.Runtime.InteropServices;

	using IWTYPESLib;

	/// <summary>
	/// As a ComImport interface deriving from IUnknown, the order of the members below must match
	/// the native interface; reordering or inserting one shifts every later call.
	/// </summary>
	[ComImport]
	[Guid("FEF89E8D-B5C7-445F-9AB3-43EA0AB893E5")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAPConfigCallback2_Client : IAPConfigCallback
	{
		/// <summary>
		/// Methods without PreserveSig throw a COMException when the native side returns a failing
		/// HRESULT, so failures reach callers as exceptions.
		/// </summary>
		void GetProviderUnk(IWENTRYID eidEntry, Guid iid, IntPtr ppUnk);
		void OnDismissDialog(IWENTRYID eidEntry, DISMISS_DLG_FLAGS DlgFlags, string bstrDisplayName, string bstrDescription);
		void EnableMainWnd(int bEnable, uint dwFlags);
		void ValidateNameUI(uint ulWnd, IWENTRYID eidAction, ref string strActionName, out int lpbValid);
		void GetAPDRoot(Guid guidGlobal, out IWENTRYID lpeid, IntPtr lpcbData, IntPtr lppData);
		void GetObjectSelectorObject(out IObjectSelector2_Client pObjectSelector);
		void RequestServerTime(uint dwReserved1, IntPtr pSystemTime, IntPtr pLocalTime, IntPtr pTzi);
		void GetTaskParameters(out uint pdwCount, IntPtr pprgParams);
		void GetTaskVariables(out uint pdwCount, IntPtr pprgParams);
		void GetGlobalOptionsData(out uint pcbData, IntPtr ppbData);
		void GetTaskID(out uint pdwID);
		void GetUserEntryID(out IWENTRYID peidUser);
		/// <summary>
		/// out string parameters arrive as BSTRs that interop converts to managed strings.
		/// </summary>
		void GetServerName(out string pbstr);
		void GetRepositoryStore(out IStoreMain ppReposStore);
		void GetActiveDialoghWnd(out uint pulhWndDialog);
		void SetActiveDialoghWnd(uint ulhWndDialog, out uint pulhWndDialogPrevious);
		void GetParamInfo(out uint lpdwCount, IntPtr ppParamInfo);
		void GetTaskName(out string pbstr);
		void GetFolderName(out string pbstr);
		void GetActionName(IWENTRYID eidAction, out string pbstrActionName);
		void GetStandardActionProps(string bstrActionName, IWENTRYID eidAction, uint dwStartCustomPropCount, uint dwEndCustomPropCount, out uint lpdwNumPropEntries, IntPtr ppParam, out uint lpdwNumStandardProps);
		void GetActionPropIcon(ushort vt, out uint lpdwhIcon);
		void GetOEMString(string bstrType, out string pbstrVal);
		void GetClientConnector(out IClientConnector ppClientConnector);
		void GetActionMethodIconResource(uint dwResId, out uint pdwhIcon);
		void CreateThisStepMethodObjects(out uint pdwObjectCount, IntPtr prgpMethodNodes);
	}
}
