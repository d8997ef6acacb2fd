/*
 * COM interface for one node of the object selector tree: each provider gives its icon, name and
 * flags, returns child providers by index up to its child count, and receives node events.
 */
namespace BPAClientServices.Interfaces.CompatibilityLayer
{
	using System;
	using System.Runtime.InteropServices;

	using IWTYPESLib;

	[ComImport]
	[Guid("BEDA5207-AA1F-4DA3-AE83-55DF1F2E3043")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IObjectSelectorProvider_Client
	{
		void GetNodeIcon(out uint lpdwhIcon);
		void GetNodeName(out string pbStrNodeName);
		void GetChildCount(out uint lpdwCount);
		void GetChildProvider(uint dwIndex, out IObjectSelectorProvider_Client ppProvider);
		void GetFlags(out uint lpdwFlags);
		void SetObjSelPtr(IObjectSelector2_Client pObjSel);
		void NotifyNodeEvent(OSNODEEVENT dwEventID, uint dwhWndTreeViewCtrl, _UISTATEMASK uiStateMask, uint dwParam1, uint dwParam2);
	}
}
