/*
 * Declares a COM interface for an event provider's configuration component, mirroring the action
 * interface in this namespace with event-named members: Init, data get and set, attribute updates,
 * configuration UI and post-save notification.
 */
namespace BPAClientServices.Interfaces.CompatibilityLayer
{
	using System;
	using System.Runtime.InteropServices;
	using System.Windows.Interop;

	using IWTYPESLib;

	/// <summary>
	/// As a ComImport interface, member order must stay aligned with the native vtable.
	/// </summary>
	[ComImport]
	[Guid("263E6E72-7B1B-4E75-A003-998F61233F62")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IEVPConfigLoc
	{
		void Init(IStoreMain pCfgStore, IStoreMain pLogStore, IAPConfigCallback pCallback, IWENTRYID eidCurrentUser, int bNewTask, IntPtr pOEMData, uint cbOEMData);
		void GetEvProvIcon(_ICONTYPE itypIconType, [ComAliasName("IWTYPESLib.wireHICON")] IntPtr phIcon);
		void NewEvent(IWENTRYID eidTask, IWENTRYID eidEntry, string bstrDisplayName, string bstrDescription, string bstrAPName);
		void SetEventData(IWENTRYID eidTask, IWENTRYID eidEntry, uint cbData, IntPtr pData);
		void UpdateEventAttributes(string bstrDisplayName, string bstrDescription, string bstrEVPName);
		void GetEventData(out IWENTRYID lpeidEntry, out IWENTRYID lpeidParent, out uint pcbData, IntPtr ppData);
		void GetEventName(out string pbstrEventName);
		void GetUIFlags(out UIFLAGS lpdwUIFlags);
		void ShowConfigUI(uint ulWndParent, int bNewEvent, int nCmdShow, out uint lpulWnd);
		/// <summary>
		/// TranslateAccelerator keeps its HRESULT as the return value rather than throwing.
		/// </summary>
		[PreserveSig]
		int TranslateAccelerator(ref MSG lpMsg);
		void NotifyPostSave(uint dwFlags);
	}
}
