/*
 * Declares an internal COM interface for an action's configuration component: Init hands it the
 * stores, callback and current user, and its other members create or set action data, show
 * configuration UI and save.
 */
namespace BPAClientServices.Interfaces.CompatibilityLayer
{
	using System;
	using System.Runtime.InteropServices;
	using System.Windows.Interop;

	using IWTYPESLib;

	/// <summary>
	/// Member order must match the native vtable, as with every ComImport interface.
	/// </summary>
	[ComImport]
	[Guid("6441D52B-AA26-4689-A21F-A5ED9B62F560")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IAPConfigLoc
	{
		void Init(IStoreMain pCfgStore, IStoreMain pLogStore, IAPConfigCallback pCallback, IWENTRYID eidCurrentUser, int bNewTask, IntPtr pOEMData, uint cbOEMData);
		/// <summary>
		/// The icon comes back as a raw handle in an IntPtr.
		/// </summary>
		void GetActionIcon(_ICONTYPE itypIconType, [ComAliasName("IWTYPESLib.wireHICON")] out IntPtr phIcon);
		void NewAction(IWENTRYID eidTask, IWENTRYID eidEntry, string bstrDisplayName, string bstrDescription, string bstrAPName);
		void SetActionData(IWENTRYID eidTask, IWENTRYID eidEntry, uint cbData, IntPtr pData);
		void GetOutParamInfo(out uint lpdwCount, out IntPtr ppParamInfo);
		void SetParamInfo(uint dwParamCount, IntPtr pParamInfo);
		void UpdateActionAttributes(string bstrDisplayName, string bstrDescription, string bstrAPName);
		void ConfigUI(uint ulWndParent, int bNewAction, uint dwXpos, uint dwYpos);
		void GetActionData(out IWENTRYID lpeidEntry, out IWENTRYID lpeidParent, out uint pcbData, out IntPtr ppData);
		void SaveAction();
		void GetSelectedInParams(out uint lpdwParams, out IntPtr ppParams);
		void GetActionName(out string pbstrActionName);
		void GetUIFlags(out UIFLAGS lpdwUIFlags);
		void ShowConfigUI(uint ulWndParent, int bNewAction, int nCmdShow, out uint lpulWnd);
		/// <summary>
		/// PreserveSig returns the raw HRESULT instead of throwing, so the caller must check the
		/// int itself.
		/// </summary>
		[PreserveSig]
		int TranslateAccelerator(ref MSG lpMsg);
		void NotifyPostSave(uint dwFlags);
	}
}
