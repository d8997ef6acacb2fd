/*
 * Serves a legacy COM tool as its object-selector client. The constructor builds a tool window
 * holding the browser control in legacy step mode. Init stores the host and makes the tool's
 * window the owner, and the tool then moves, shows, hides, titles, enables and closes it through
 * the interface. Window handles given later are kept in _parentHwnd and reported back as the
 * active window. UI-state bits and the collapse flag are only stored and reported; provider and
 * node calls change nothing here.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using BPAClientControl.BPAView.Controls;
using BPAClientServices.Interfaces;
using BPAClientServices.Interfaces.CompatibilityLayer;
using IWTYPESLib;

namespace BPAClientControl.BPAViewModel
{
    /// <summary>
    /// The object browser a legacy (COM) tool's step dialog hosts: a window showing the browser
    /// control in legacy step mode, placed, shown and hidden as the tool asks. Drops go to the
    /// tool through its host interface.
    /// </summary>
    [ComVisible(true)]
    public class Browser : IObjectSelector2_Client, ILayoutObjectData
    {
        /// <summary>
        /// Holds only bits set through SetUIStateBit; any other bit reads as 0.
        /// </summary>
        private readonly Dictionary<_UISTATEMASK, bool> _uiState = new Dictionary<_UISTATEMASK, bool>();
        private readonly Window _window;
        /// <summary>
        /// Last handle given by Init, AlignWithWindow or SetTaskEditorHWND; GetCurrentActiveWindow
        /// hands it back.
        /// </summary>
        private uint _parentHwnd;
        /// <summary>
        /// Only stored and reported through the collapse-state calls.
        /// </summary>
        private bool _collapsed;

        public Browser(object dataContext)
        {
            // Starts at 250 by 400; the dataContext passed in becomes the browser control's
            // DataContext.
            _window = new Window
            {
                WindowStyle = WindowStyle.ToolWindow,
                ShowInTaskbar = false,
                Content = new BPAView.Controls.Browser(BrowserMode.LegacyStepMode) { DataContext = dataContext },
                Width = 250,
                Height = 400
            };
        }

        public IObjectSelectorHost Host { get; private set; }

        /// <summary>
        /// Starts as Normal and is only read and written from outside.
        /// </summary>
        public WindowState State { get; set; } = WindowState.Normal;

        /// <summary>
        /// Built from the window's current Width and Height, so it follows SetPosition.
        /// </summary>
        public Size Size => new Size(_window.Width, _window.Height);

        public Size PreviousSize { get; set; }

        /// <summary>
        /// A fixed key for this window's layout data.
        /// </summary>
        public string LayoutID => "LegacyBrowser";

        /// <summary>Folded: a narrow tool window; unfolded: the normal one.</summary>
        public void UpdateWindowStyle(WindowState state)
        {
            // Any state other than Normal makes the window fixed-size; State itself is not changed
            // here.
            _window.ResizeMode = state == WindowState.Normal ? ResizeMode.CanResize : ResizeMode.NoResize;
        }

        public void Init(IObjectSelectorHost pHost, uint ulhWndParent)
        {
            Host = pHost;
            _parentHwnd = ulhWndParent;
            // The helper sets the tool's window as the Win32 owner of this WPF window, keeping it
            // above that window; the helper itself is not kept.
            new WindowInteropHelper(_window) { Owner = new IntPtr(ulhWndParent) };
        }

        public void Show() => _window.Show();
        public void Hide() => _window.Hide();
        public void SetTitle(string bstrTitle) => _window.Title = bstrTitle;
        public void ChangeHost(IObjectSelectorHost pHost, IntPtr ppHostPrevious) => Host = pHost;
        public void Enable() => _window.IsEnabled = true;
        public void Disable() => _window.IsEnabled = false;
        public void ShowDragIcon(int bShow) { }

        public void AddRootProvider(IObjectSelectorProvider_Client pProvider, out uint lpdwID)
        {
            lpdwID = 0;
        }

        public void RemoveRootProvider(uint dwID) { }
        public void Refresh(uint dwReserved1) { }

        /// <summary>
        /// The values become Left, Top, Width and Height unchanged; dwFlags is not read.
        /// </summary>
        public void SetPosition(uint dwx, uint dwy, uint dwcx, uint dwcy, uint dwFlags)
        {
            _window.Left = dwx;
            _window.Top = dwy;
            _window.Width = dwcx;
            _window.Height = dwcy;
        }

        public void GetHWND(out uint phWnd)
        {
            // EnsureHandle creates the window handle even if the window has not been shown yet;
            // the cast keeps only its low 32 bits.
            phWnd = (uint)new WindowInteropHelper(_window).EnsureHandle().ToInt64();
        }

        public void AlignWithWindow(uint ulhWnd) => _parentHwnd = ulhWnd;
        /// <summary>
        /// After Close the window cannot be shown again; a later Show call throws.
        /// </summary>
        public void UnloadObjSel() => _window.Close();
        public void SetStyle(_OBJSELSTYLE style) { }
        public void AddNewNodeBranch(IObjectSelectorProvider_Client pParentProvider, IObjectSelectorProvider_Client pProvider) { }
        public void RemoveNodeBranch(IObjectSelectorProvider_Client pProvider) { }
        public void UpdateNode(IObjectSelectorProvider_Client pProvider, int bRebuildChildren) { }
        public void DeleteNode(IObjectSelectorProvider_Client pProvider) { }

        /// <summary>
        /// Any nonzero bSet counts as set.
        /// </summary>
        public void SetUIStateBit(_UISTATEMASK uisUiState, int bSet) => _uiState[uisUiState] = bSet != 0;

        public void GetUIStateBit(_UISTATEMASK uisUiState, out int pbIsSet)
        {
            // A bit never set, or set to false, reports 0.
            pbIsSet = _uiState.TryGetValue(uisUiState, out var set) && set ? 1 : 0;
        }

        public void GetCurrentActiveWindow(ref uint lpdwWnd) => lpdwWnd = _parentHwnd;
        public void SetTaskEditorHWND(uint ulhWnd) => _parentHwnd = ulhWnd;
        public void SetToolboxHWND(uint ulhWnd) { }
        /// <summary>
        /// Always reports pinned.
        /// </summary>
        public void GetPinState(out int pbPinned) => pbPinned = 1;
        public void GetCollapseState(out int pbCollapse) => pbCollapse = _collapsed ? 1 : 0;
        public void SetCollapseState(int bCollapse) => _collapsed = bCollapse != 0;
    }
}
