/*
 * Declares a COM interface for an object selector window: it is initialized with a host and parent
 * window, holds root providers added and removed by ID, updates or removes node branches per
 * provider, and exposes show, position, pin, collapse and UI-state controls.
 */
namespace BPAClientServices.Interfaces.CompatibilityLayer
{
	using System;
	using System.Runtime.InteropServices;

	using IWTYPESLib;

	[ComImport]
	[Guid("B190CEBE-9B57-4D67-A36D-1062BB87355F")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IObjectSelector2_Client
	{
		void Init(IObjectSelectorHost pHost, uint ulhWndParent);
		void Show();
		void Hide();
		void SetTitle(string bstrTitle);
		void ChangeHost(IObjectSelectorHost pHost, IntPtr ppHostPrevious);
		void Enable();
		void Disable();
		void ShowDragIcon(int bShow);
		/// <summary>
		/// The ID written here is what RemoveRootProvider later takes to remove the same provider.
		/// </summary>
		void AddRootProvider(IObjectSelectorProvider_Client pProvider, out uint lpdwID);
		void RemoveRootProvider(uint dwID);
		void Refresh(uint dwReserved1);
		void SetPosition(uint dwx, uint dwy, uint dwcx, uint dwcy, uint dwFlags);
		void GetHWND(out uint phWnd);
		void AlignWithWindow(uint ulhWnd);
		void UnloadObjSel();
		void SetStyle(_OBJSELSTYLE style);
		void AddNewNodeBranch(IObjectSelectorProvider_Client pParentProvider, IObjectSelectorProvider_Client pProvider);
		void RemoveNodeBranch(IObjectSelectorProvider_Client pProvider);
		void UpdateNode(IObjectSelectorProvider_Client pProvider, int bRebuildChildren);
		void DeleteNode(IObjectSelectorProvider_Client pProvider);
		/// <summary>
		/// Flags are ints where nonzero means set, as with the Win32 BOOL type.
		/// </summary>
		void SetUIStateBit(_UISTATEMASK uisUiState, int bSet);
		void GetUIStateBit(_UISTATEMASK uisUiState, out int pbIsSet);
		void GetCurrentActiveWindow(ref uint lpdwWnd);
		void SetTaskEditorHWND(uint ulhWnd);
		void SetToolboxHWND(uint ulhWnd);
		void GetPinState(out int pbPinned);
		void GetCollapseState(out int pbCollapse);
		void SetCollapseState(int bCollapse);
	}
}
