/*
 * Implements the object selector interfaces returned by APConfigCallback. GetHWND reports window
 * handle 0 and GetPinState reports not pinned. ChangeHost reports no previous host, and
 * UnregisterHWND raises OnUnregistered with the handle it receives. Because APConfigCallback holds
 * a single Selector, one handler attached to OnUnregistered sees every unregistration made through
 * that callback.
 */
using System;
using IWTYPESLib;

namespace FennoRen.Bpa.BpaApi
{
    internal class Selector : IObjectSelector2, IObjectSelectorVisibilityMonitor
    {
        public void Init(IObjectSelectorHost pHost, uint ulhWndParent)
        {
            throw new NotImplementedException();
        }

        public void Show()
        {
            throw new NotImplementedException();
        }

        public void Hide()
        {
            throw new NotImplementedException();
        }

        public void SetTitle(string bstrTitle)
        {
            throw new NotImplementedException();
        }

        public void Enable()
        {
            throw new NotImplementedException();
        }

        public void Disable()
        {
            throw new NotImplementedException();
        }

        public void ShowDragIcon(int bShow)
        {
            throw new NotImplementedException();
        }

        public void AddRootProvider(IObjectSelectorProvider pProvider, out uint lpdwID)
        {
            throw new NotImplementedException();
        }

        public void RemoveRootProvider(uint dwID)
        {
            throw new NotImplementedException();
        }

        public void Refresh(uint dwReserved1)
        {
            throw new NotImplementedException();
        }

        public void SetPosition(uint dwx, uint dwy, uint dwcx, uint dwcy, uint dwFlags)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// A handle of 0 is what callers receive as this selector's window.
        /// </summary>
        public void GetHWND(out uint phWnd)
        {
            phWnd = 0;
        }

        public void AlignWithWindow(uint ulhWnd)
        {
            throw new NotImplementedException();
        }

        public void UnloadObjSel()
        {
            throw new NotImplementedException();
        }

        public void SetStyle(_OBJSELSTYLE style)
        {
            throw new NotImplementedException();
        }

        public void AddNewNodeBranch(IObjectSelectorProvider pParentProvider, IObjectSelectorProvider pProvider)
        {
            throw new NotImplementedException();
        }

        public void RemoveNodeBranch(IObjectSelectorProvider pProvider)
        {
            throw new NotImplementedException();
        }

        public void UpdateNode(IObjectSelectorProvider pProvider, int bRebuildChildren)
        {
            throw new NotImplementedException();
        }

        public void DeleteNode(IObjectSelectorProvider pProvider)
        {
            throw new NotImplementedException();
        }

        public void SetUIStateBit(_UISTATEMASK uisUiState, int bSet)
        {
            throw new NotImplementedException();
        }

        public void GetUIStateBit(_UISTATEMASK uisUiState, out int pbIsSet)
        {
            throw new NotImplementedException();
        }

        public void GetCurrentActiveWindow(ref uint lpdwWnd)
        {
            throw new NotImplementedException();
        }

        public void SetTaskEditorHWND(uint ulhWnd)
        {
            throw new NotImplementedException();
        }

        public void SetToolboxHWND(uint ulhWnd)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 0 is returned as the false value for the pinned flag.
        /// </summary>
        public void GetPinState(out int pbPinned)
        {
            pbPinned = 0;
        }

        public void GetCollapseState(out int pbCollapse)
        {
            throw new NotImplementedException();
        }

        public void SetCollapseState(int bCollapse)
        {
            throw new NotImplementedException();
        }

        public void RegisterHWND(uint ulhWnd)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Raised synchronously on the thread that calls UnregisterHWND, carrying the handle being
        /// unregistered.
        /// </summary>
        public event Action<uint> OnUnregistered;

        public void UnregisterHWND(uint ulhWnd)
        {
            // With no subscribers the call does nothing.
            OnUnregistered?.Invoke(ulhWnd);
        }

        public void GetRegisteredHWNDs(out uint pdwCount, IntPtr pprghWnd)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// pHost is not stored, and the previous host is reported as a null pointer.
        /// </summary>
        public void ChangeHost(IObjectSelectorHost pHost, ref IntPtr ppHostPrevious)
        {
            ppHostPrevious = IntPtr.Zero;
        }
    }
}
