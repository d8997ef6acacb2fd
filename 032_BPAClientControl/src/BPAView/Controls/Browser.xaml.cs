/*
 * Shows tree views of tools, environment nodes and system items, and turns a dragged tree item
 * into drop text for an object-selector host. A left press records a TreeViewDragDrop. Mouse moves
 * then start either a standard WPF drag or a "virtual" drag, which captures the mouse and draws a
 * native drag image. The mouse-up ends a virtual drag and hands the text to the host through
 * whichever host interface it implements. GetDragData and BuildSrcScript build that text by
 * walking from the dragged item up through its parent tree items, reading flags and names from
 * each provider. The fold and unfold buttons resize the model's browser window through
 * UpdateBrowserUI, and the _host, _dragDrop and _captured fields are shared by the press, move and
 * up handlers, which rely on running in that order.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using BPAClientControl.BPAViewModel;
using BPAClientControl.Properties;
using BPAClientServices.Interfaces;
using BPAClientServices.Interfaces.CompatibilityLayer;
using BPAClientServices.Model;
using BPAClientServices.Services;
using IWTYPESLib;
using mshtml;
using BpaBrowserNode = BPAClientServices.Model.BrowserNode;

// ReSharper disable InconsistentNaming
// ReSharper disable MemberCanBePrivate.Global

namespace BPAClientControl.BPAView.Controls
{
    public partial class Browser : UserControl, IDockedObjectSelector
    {
        #region Fields

        /// <summary>
        /// Fixed at construction; it decides docked versus legacy behaviour in the constructor, in
        /// UserControl_Loaded and in the double-click handler.
        /// </summary>
        private readonly BrowserMode _mode;

        /// <summary>
        /// Set by ChangeHost or Init. DoDragDrop uses it to choose between host drag paths and the
        /// custom data formats, and the mouse-up uses it for the plain OnDrop fallback.
        /// </summary>
        private IObjectSelectorHost _host;
        /// <summary>
        /// Saved when folding and restored when unfolding; UserControl_Loaded also fills it from
        /// the saved legacy layout. If Normal is requested before either happens, the window is
        /// sized to 0 by 0.
        /// </summary>
        private Size _unfoldedSize;

        /// <summary>
        /// Shared by all instances and filled once in the static constructor with a single image at
        /// index 0, which ImageList_BeginDrag uses during a virtual drag.
        /// </summary>
        private static readonly System.Windows.Forms.ImageList ImageList;

        // Drag source type values of the object selector interfaces
        private const _OBJECTSELECTORDRAGSOURCETYPE ObjectSourceMask = (_OBJECTSELECTORDRAGSOURCETYPE) 127;
        /// <summary>
        /// The masks are tested with a bitwise AND against a node's type; a nonzero result puts the
        /// type in that group, and a type may fall in several.
        /// </summary>
        private const _OBJECTSELECTORDRAGSOURCETYPE NodeSourceMask = (_OBJECTSELECTORDRAGSOURCETYPE) 16256;
        private const _OBJECTSELECTORDRAGSOURCETYPE ScriptSourceMask = (_OBJECTSELECTORDRAGSOURCETYPE) 3932160;
        /// <summary>
        /// Used when a provider does not implement IObjectSelectorExtendedProvider; it falls inside
        /// NodeSourceMask, so GetDragData treats such providers as nodes.
        /// </summary>
        private const _OBJECTSELECTORDRAGSOURCETYPE DefaultNodeSource = (_OBJECTSELECTORDRAGSOURCETYPE) 128;
        private const _OBJECTSELECTORDRAGSOURCETYPE RuntimeNodeSource = (_OBJECTSELECTORDRAGSOURCETYPE) 512;
        private const _OBJECTSELECTORDRAGSOURCETYPE VariableScriptSource = (_OBJECTSELECTORDRAGSOURCETYPE) 524288;
        private const _OBJECTSELECTORDRAGSOURCETYPE FormulaScriptSource = (_OBJECTSELECTORDRAGSOURCETYPE) 1048576;
        /// <summary>
        /// These three source types are passed to OnDropText for system items, which carry no
        /// BrowserNode type of their own.
        /// </summary>
        private const _OBJECTSELECTORDRAGSOURCETYPE SystemVariableSource = (_OBJECTSELECTORDRAGSOURCETYPE) 256;
        private const _OBJECTSELECTORDRAGSOURCETYPE SystemFunctionSource = (_OBJECTSELECTORDRAGSOURCETYPE) 384;
        private const _OBJECTSELECTORDRAGSOURCETYPE SystemFormulaSource = (_OBJECTSELECTORDRAGSOURCETYPE) 512;

        // Host drag type that asks for the virtual (captured mouse) drag
        private const _OBJECTSELECTORDRAGTYPE VirtualDragType = (_OBJECTSELECTORDRAGTYPE) 1;

        // SWP_NOMOVE | SWP_NOZORDER | SWP_NOOWNERZORDER | SWP_NOSENDCHANGING
        private const uint BrowserPositionFlags = 0x606;

        /// <summary>
        /// Runs once before the first instance is built. It registers the dependency properties
        /// declared without initializers below and loads the drag image.
        /// </summary>
        static Browser()
        {
            ImageList = new System.Windows.Forms.ImageList();
            // ShowTabTools defaults to false and calls ShowTabTools_Changed on every change.
            ShowTabToolsProperty = DependencyProperty.Register("ShowTabTools", typeof (bool), typeof (Browser),
                new FrameworkPropertyMetadata(false, ShowTabTools_Changed));
            // FilteredSteps has no default value and calls FilteredSteps_Changed when it changes.
            FilteredStepsProperty = DependencyProperty.Register("FilteredSteps",
                typeof (IList<IToolStepConfig>), typeof (Browser), new FrameworkPropertyMetadata((PropertyChangedCallback)
                    FilteredSteps_Changed));
            ImageList.Images.Add(BPAClientControl.Properties.Resources.drag);
        }

        /// <summary>
        /// The parameterless constructor gives docked mode.
        /// </summary>
        public Browser() : this(BrowserMode.DockedBrowserMode)
        {
        }

        public Browser(BrowserMode mode)
        {
            // InitializeComponent must run before the named XAML elements such as foldButton and
            // cbBrowserScope are touched.
            InitializeComponent();

            _mode = mode;

            if (mode == BrowserMode.DockedBrowserMode)
            {
                foldButton.Visibility = Visibility.Collapsed;
                unfoldButton.Visibility = Visibility.Collapsed;
                // Docked mode hides the fold buttons and removes the third scope entry, so that
                // entry exists only in legacy mode.
                cbBrowserScope.Items.Remove(cbBrowserScope.Items[2]);
            }
        }

        #endregion

        #region Dependency Properties

        public bool ShowTabTools
        {
            get { return (bool) GetValue(ShowTabToolsProperty); }
            set { SetValue(ShowTabToolsProperty, value); }
        }

        /// <summary>
        /// A plain bool property with default false and no change callback.
        /// </summary>
        private static readonly DependencyProperty PropertyFilteredStepsProperty =
            DependencyProperty.Register("PropertyFilteredSteps", typeof (bool), typeof (Browser),
                new FrameworkPropertyMetadata(false));

        public bool PropertyFilteredSteps
        {
            get { return (bool) GetValue(PropertyFilteredStepsProperty); }
            set { SetValue(PropertyFilteredStepsProperty, value); }
        }

        public IList<IToolStepConfig> FilteredSteps
        {
            get { return (IList<IToolStepConfig>) GetValue(FilteredStepsProperty); }
            set { SetValue(FilteredStepsProperty, value); }
        }

        public static readonly DependencyProperty ShowTabToolsProperty;
        public static readonly DependencyProperty FilteredStepsProperty;

        /// <summary>
        /// A non-null list switches the scope combo to its third entry; setting null leaves the
        /// current selection alone.
        /// </summary>
        private static void FilteredSteps_Changed(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                var browser = (Browser)obj;
                browser.cbBrowserScope.SelectedIndex = 2;
            }
        }

        /// <summary>
        /// Either new value ends with the tools tab selected.
        /// </summary>
        private static void ShowTabTools_Changed(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                var browser = (Browser) obj;
                browser.tabTools.IsSelected = true;
            }
            else
            {
                var browser = (Browser)obj;
                browser.tabTools.IsSelected = true;
            }

        }

        #endregion

        #region TreeViewDragData

        /// <summary>
        /// Holds the press point and the pressed tree item for one left-button press. A new
        /// instance is made on each press over a draggable item.
        /// </summary>
        public class TreeViewDragDrop
        {
            public readonly Point Start;
            public readonly TreeViewItem Item;
            private bool _active;

            public TreeViewDragDrop(Point start, TreeViewItem item)
            {
                Start = start;
                Item = item;
            }

            /// <summary>
            /// Returns true once the pointer has moved past the system minimum drag distance on
            /// either axis. For example, with a horizontal minimum of 4 and a move of 5 in X, it
            /// returns true whatever Y did.
            /// </summary>
            public bool IsDragDistance(Point position)
            {
                return Math.Abs(position.X - Start.X) > SystemParameters.MinimumHorizontalDragDistance ||
                       Math.Abs(position.Y - Start.Y) > SystemParameters.MinimumVerticalDragDistance;
            }

            /// <summary>
            /// Guards against re-entry. DragDrop.DoDragDrop pumps messages while it runs, so a
            /// nested mouse move could call this again; the nested call returns at once, and
            /// _active is reset even if the callback throws.
            /// </summary>
            public void TryExecute(Action cb)
            {
                if (_active)
                {
                    return;
                }

                _active = true;

                try
                {
                    cb();
                }
                finally
                {
                    _active = false;
                }
            }
        }

        #endregion

        #region Interface Implementation

        /// <summary>
        /// Replaces the host used by DoDragDrop, the move handler and the fallback drop.
        /// </summary>
        public void ChangeHost(IObjectSelectorHost pHost)
        {
            _host = pHost;
        }

        #endregion

        #region DRAG & DROP

        /// <summary>
        /// Returns the BrowserNode's type, or 0 for any other data, so every mask test fails for
        /// non-node data.
        /// </summary>
        private static _OBJECTSELECTORDRAGSOURCETYPE GetDragSourceType(object draggedItemData)
        {
            if (draggedItemData is BpaBrowserNode data)
                return data.Type;
            return 0;
        }

        /// <summary>
        /// Checks the data in a fixed order: a plain string, a LangItem XmlElement, then a provider
        /// client, unwrapping a BrowserNode first. For example, the string "Abc" gives the text
        /// "{=Abc}" and the short text "Abc". Providers whose type is outside the node and script
        /// masks, and data of any other kind, get an empty DragData.
        /// </summary>
        private DragData GetDragData(TreeViewItem item, string rootName)
        {
            var data = item.DataContext;

            // If c# string (means a samplevalue)
            if (data is string value1)
                return new DragData("{=" + value1 + "}", value1);

            // If Language definition LangItem node
            if (data is XmlElement dataxml && dataxml.LocalName == "LangItem")
                return new DragData("{=" + dataxml.InnerText + "}", dataxml.InnerText);

            // Could be tv -> tvi -> BrowserNode -> IObjectSelectorProviderClient
            if (data is BpaBrowserNode node)
                data = node.Provider;

            // Could be tv -> tvi -> IObjectSelectorProviderClient
            if (!(data is IObjectSelectorProvider_Client nodeinfo))
                return new DragData();

            // Only extended providers report their own type; all others fall back to
            // DefaultNodeSource.
            _OBJECTSELECTORDRAGSOURCETYPE selectortype;
            if (data is IObjectSelectorExtendedProvider extendedProvider)
                extendedProvider.GetNodeType(out selectortype);
            else
                selectortype = DefaultNodeSource;

            // Null profile env. node
            if ((selectortype & NodeSourceMask) > 0 ||
                (selectortype & ScriptSourceMask) > 0)
            {
                // OSI_SIMPLEPREFIX is tested first and wins over OSI_NODEMETHODNAME. For example,
                // the node name "Foo" gives "Foo" under the first flag and "{=Foo()}" under the
                // second.
                nodeinfo.GetFlags(out var flags);
                nodeinfo.GetNodeName(out var nodename);

                if ((flags & (uint) _OBJECTSELECTORITEMFLAG.OSI_SIMPLEPREFIX) > 0)
                    return new DragData(nodename, nodename);

                if ((flags & (uint) _OBJECTSELECTORITEMFLAG.OSI_NODEMETHODNAME) > 0)
                    return new DragData(@"{=" + nodename + "()}", nodename);

                // With neither flag set, the full path from the ancestors is built.
                BuildSrcScript(item, data, rootName, out var src, out var srcshort);
                return new DragData(src, srcshort);
            }

            return new DragData();
        }

        /// <summary>
        /// Builds the dragged item's text, then prepends each ancestor's text, joining segments
        /// with "." unless the child segment starts with ("). For example, "Name" under "Customer"
        /// under "Data" gives {=Data.Customer.Name}, or {=System.Data.Customer.Name} when rootName
        /// is "System". If "Col1" has OSI_METHODAPPEND under "Table" and "DB", the result is
        /// {=DB.Table("Col1")}. The short text is only the dragged item's own text.
        /// </summary>
        private void BuildSrcScript(TreeViewItem draggedItem, object node, string rootName, out string dragText, out string dragTextShort)
        {
            // Tracks whether the current leading segment was wrapped as ("..."); the next ancestor
            // then attaches directly, without a dot.
            var itemscript = string.Empty;
            var srctext = string.Empty;
            var srctextshort = string.Empty;
            var openquote = false;
            // Counts the segments so far. Because it is 1 when the direct parent is handled, a
            // suppressed direct parent is still written, and only higher ancestors are hidden.
            var depth = 0;

            // GetDragData calls this only after confirming the data is a provider client, so this
            // cast is not null there.
            var _itemnode = node as IObjectSelectorProvider_Client;
            _itemnode.GetFlags(out var itemflags);
            _itemnode.GetNodeName(out var nodename);

            _OBJECTSELECTORDRAGSOURCETYPE selectortype;
            if (node is IObjectSelectorExtendedProvider extendedProvider)
                extendedProvider.GetNodeType(out selectortype);
            else
                selectortype = DefaultNodeSource;

            // A dragged item with OSI_SUPPRESSNODEFORSELECTION leaves both its script and the
            // short text empty, so the script comes only from its ancestors.
            if ((itemflags & (uint) _OBJECTSELECTORITEMFLAG.OSI_SUPPRESSNODEFORSELECTION) !=
                (uint) _OBJECTSELECTORITEMFLAG.OSI_SUPPRESSNODEFORSELECTION)
            {
                var nodetext = string.Empty;
                // With OSI_CUSTOMNODETEXT the provider's custom text replaces the node name. If
                // the provider lacks ICustomItemTextSupport, the marker text below goes into the
                // script.
                if ((itemflags & (uint) _OBJECTSELECTORITEMFLAG.OSI_CUSTOMNODETEXT) ==
                    (uint) _OBJECTSELECTORITEMFLAG.OSI_CUSTOMNODETEXT)
                {
                    if (node is ICustomItemTextSupport nodeidcustom)
                        nodeidcustom.GetCustomItemText(ref nodetext);
                    else
                        nodetext = "!CustomTextInterfaceError!";
                }
                else
                    nodetext = nodename;

                srctextshort = nodetext;
                // Method-append wraps the text as ("text"), so the parent attaches directly, as in
                // Table("Col1").
                if ((itemflags & (uint) _OBJECTSELECTORITEMFLAG.OSI_METHODAPPEND) ==
                    (uint) _OBJECTSELECTORITEMFLAG.OSI_METHODAPPEND)
                {
                    itemscript = "(\"";
                    itemscript += nodetext;
                    itemscript += "\")";

                    openquote = true;
                }
                else
                    itemscript = nodetext;
            }

            // Counts the dragged item as the first segment before the ancestors are visited.
            ++depth;

            // Climbs the tree until it reaches the TreeView itself, a parent that is not a
            // provider client, or a parent flagged OSI_DISCARDTHISROOTFORDRAG.
            for (var treeviewitem = GetTreeViewItemParent(draggedItem); treeviewitem != null; treeviewitem = GetTreeViewItemParent(treeviewitem))
            {
                var parentnode = treeviewitem.DataContext;
                var parentnodetext = string.Empty;

                // Could be tv -> tvi -> BrowserNode -> IObjectSelectorProviderClient
                if (parentnode is BpaBrowserNode _bNode)
                    parentnode = _bNode.Provider;

                if (!(parentnode is IObjectSelectorProvider_Client parentnodeinfo))
                    break;

                // Some nodes do not supports GetFlags => default value no flags.
                uint parentflags = 0;
                // A NotImplementedException from GetFlags leaves the parent's flags at 0; any
                // other exception still escapes.
                try
                {
                    parentnodeinfo.GetFlags(out parentflags);
                }
                catch (NotImplementedException)
                {
                }

                string parentnodename;
                // The cast requires DataContext to be a ProcessDesignerModel and throws otherwise.
                var tc = ((ProcessDesignerModel) DataContext).ThisTask;

                // A parent that is the active step's config, matched by APIID, is named "ThisStep"
                // instead of its own node name. This name is only used when the parent has no
                // custom text.
                if (tc.ActiveApConfigPresent && parentnode is ToolStepConfig parentstepconfig &&
                    parentstepconfig.APIID == tc.ActiveApConfig.APIID)
                    parentnodename = "ThisStep";
                else
                    parentnodeinfo.GetNodeName(out parentnodename);

                // ReSharper disable once JoinDeclarationAndInitializer
                bool usedot;
                string newitemscript;

                // A suppressed ancestor above the direct parent adds an empty segment and no dot.
                if ((parentflags & (uint) _OBJECTSELECTORITEMFLAG.OSI_SUPPRESSNODEFORSELECTION) ==
                    (uint) _OBJECTSELECTORITEMFLAG.OSI_SUPPRESSNODEFORSELECTION && depth > 1) // hide root node item
                {
                    parentnodetext = "";
                    usedot = true;
                }
                else
                {
                    if ((parentflags & (uint) _OBJECTSELECTORITEMFLAG.OSI_CUSTOMNODETEXT) ==
                        (uint) _OBJECTSELECTORITEMFLAG.OSI_CUSTOMNODETEXT)
                    {
                        if (parentnodeinfo is ICustomItemTextSupport parentnodeidcustom)
                            parentnodeidcustom.GetCustomItemText(ref parentnodetext);
                        else
                            parentnodetext = "!CustomTextInterfaceError!";
                    }
                    else
                        parentnodetext = parentnodename;

                    // Leaves out the dot when the child segment was wrapped in ("..."); otherwise
                    // the parent and child are joined with a dot.
                    usedot = openquote;
                }

                // The flag is read from this parent, and it also sets openquote for the next
                // ancestor up.
                if ((parentflags & (uint) _OBJECTSELECTORITEMFLAG.OSI_METHODAPPEND) ==
                    (uint) _OBJECTSELECTORITEMFLAG.OSI_METHODAPPEND)
                {
                    newitemscript = "(\"";
                    newitemscript += parentnodetext;
                    newitemscript += "\")";

                    openquote = true;
                }
                else
                {
                    newitemscript = parentnodetext;
                    openquote = false;
                }

                // For example, parent "Customer" and child "Name" become "Customer.Name", while
                // parent "Table" and child ("Col1") become Table("Col1").
                if (!usedot)
                    newitemscript += ".";

                newitemscript += itemscript;
                itemscript = newitemscript;

                // A parent with OSI_DISCARDTHISROOTFORDRAG is already in the script at this point;
                // only the ancestors above it are left out.
                ++depth;

                // Do not collect scripts after the point where the script should be overwritten
                if ((parentflags & (uint) _OBJECTSELECTORITEMFLAG.OSI_DISCARDTHISROOTFORDRAG) ==
                    (uint)_OBJECTSELECTORITEMFLAG.OSI_DISCARDTHISROOTFORDRAG)
                    break;
            }

            // Script sources get a suffix: a variable gets a trailing space, and a formula gets a
            // space and an empty quoted string, as in `Total ""`.
            if ((selectortype & ScriptSourceMask) > 0)
            {
                if (selectortype == VariableScriptSource)
                    itemscript += " ";
                else if (selectortype == FormulaScriptSource)
                    itemscript += " \"\"";
            }

            // Runtime nodes are wrapped in Eval, as in {=Eval(System.X)}; all other types use
            // {=...}.
            if (selectortype == RuntimeNodeSource)
            {
                srctext += "{=Eval(";
                srctext += string.IsNullOrEmpty(rootName) ? itemscript : rootName + "." + itemscript;
                srctext += ")}";
            }
            else
            {
                srctext += "{=";
                srctext += string.IsNullOrEmpty(rootName) ? itemscript : rootName + "." + itemscript;
                srctext += "}";
            }

            dragText = srctext;
            dragTextShort = srctextshort;
        }

        /// <summary>
        /// Climbs the visual tree past template elements to the nearest TreeViewItem or TreeView,
        /// and returns null on reaching the TreeView, which ends the ancestor loop in
        /// BuildSrcScript.
        /// </summary>
        private TreeViewItem GetTreeViewItemParent(TreeViewItem ti)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(ti);

            while (!(parent is TreeViewItem || parent is TreeView))
                parent = VisualTreeHelper.GetParent(parent);

            return parent as TreeViewItem;
        }

        /// <summary>
        /// The filter predicate: index 0 of the tool scope combo shows every category; otherwise
        /// only the category that is the same object as the selected item passes.
        /// </summary>
        private bool IsCategoryFound(object category)
        {
            return category == cbToolScope.SelectedItem || cbToolScope.SelectedIndex == 0;
        }

        /// <summary>
        /// This function modifies BPA DLLs state based on a given state
        /// </summary>
        /// <param name="state">To what state should browser be changed</param>
        private void UpdateBrowserUI(WindowState state)
        {
            // Folding saves the current size, shrinks the window to 80 by 100 and shows the
            // minimized content. Unfolding restores the saved size and shows the full content. The
            // model's State is set first in both cases.
            var tc = ((ProcessDesignerModel) DataContext).ThisTask;
            var browser = (BPAViewModel.Browser)tc.Browser;

            browser.State = state;

            switch (state)
            {
                case WindowState.Minimized:
                {
                    // Must be saved before SetPosition shrinks the window, or the unfold would
                    // restore the folded size.
                    _unfoldedSize = browser.Size;

                    // Change window style
                    browser.SetPosition(0, 0, 80, 100, BrowserPositionFlags);
                    browser.UpdateWindowStyle(state);
                    browser.PreviousSize = _unfoldedSize; // Update previous size so it'll be closed on next click

                    // The collapsed and visible contents are swapped, so exactly one of the two is
                    // shown in each state.
                    maximizedContent.Visibility = Visibility.Collapsed;
                    minimizedContent.Visibility = Visibility.Visible;

                    break;
                }
                case WindowState.Normal:
                {
                    // Change window style
                    browser.UpdateWindowStyle(state);
                    // Here the style is updated before the resize, the reverse of the fold order.
                    // The saved size is cast to uint for SetPosition.
                    browser.SetPosition(0, 0, (uint)_unfoldedSize.Width, (uint)_unfoldedSize.Height,
                        BrowserPositionFlags);

                    minimizedContent.Visibility = Visibility.Collapsed;
                    maximizedContent.Visibility = Visibility.Visible;

                    break;
                }
            }
        }

        /// <summary>
        /// Init sets _host in the same way ChangeHost does.
        /// </summary>
        public void Init(IObjectSelectorHost pHost, uint ulhWndParent)
        {
            _host = pHost;
        }

        /// <summary>
        /// Helper to reduce boiler-plate error handling.
        /// </summary>
        static void IgnoreException(Action action)
        {
            // Swallows every exception from host and drag calls, so a failing host cannot break
            // the mouse handlers.
            try
            {
                action();
            }
            catch
            {
                // ignore
            }
        }

        #endregion

        #region TreeView DnD Events

        /// <summary>
        /// True only while a virtual drag holds the mouse capture; set in DoDragDrop and cleared on
        /// mouse-up.
        /// </summary>
        private bool _captured;

        /// <summary>
        /// The finally block clears _dragDrop on every mouse-up, so each new drag needs a fresh
        /// press.
        /// </summary>
        private void TreeView_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                InternalPreviewMouseUp(sender, e);
            }
            finally
            {
                _dragDrop = null;
            }
        }

        private void InternalPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Only virtual drags reach the drop logic; standard WPF drags complete inside
            // DragDrop.DoDragDrop.
            if (!_captured)
                return;

            _captured = false;

            // The native drag image is removed and the capture released before the host is called,
            // so nothing of the drag is left on screen.
            NativeMethods.ImageList_DragLeave(NativeMethods.GetDesktopWindow());
            NativeMethods.ImageList_EndDrag();

            var treeView = (TreeView)sender;

            treeView.ReleaseMouseCapture();

            // Get TreeView area point
            var pos = e.GetPosition(treeView);

            // Convert TreeView point to screen point to IE point
            pos = treeView.PointToScreen(pos);

            // The host receives screen coordinates, truncated to whole pixels.
            var pt = new tagPOINT {x = (int) pos.X, y = (int) pos.Y};

            // _dragDrop is still set here because the caller clears it only after this method
            // returns.
            if (e.ChangedButton == MouseButton.Left && _dragDrop != null)
            {
                // This path takes the host from the model's browser rather than from _host, which
                // is used only by the final fallback.
                var browser = ((ProcessDesignerModel) DataContext).ThisTask.Browser as BPAViewModel.Browser;

                var host = browser.Host;

                // Get tvi selected when DnD started.
                var dragData = GetDragData(_dragDrop.Item, GetRootName(sender));

                // Drops are routed in order: IObjectSelectorHost3 with node types gets
                // OnDropTextEx with the short text. Otherwise an IObjectSelectorHost2 handles
                // BrowserNodes by their type group and system items by fixed types, and anything
                // else goes to _host.OnDrop.
                try
                {
                    var nodedata = _dragDrop.Item.DataContext;
                    var type = GetDragSourceType(nodedata);

                    // use text interface which supports server-side validation when possible
                    if ((host is IObjectSelectorHost3 host3) &&
                        ((type & NodeSourceMask) > 0))
                    {
                        IgnoreException(() => host3.OnDropTextEx(type, dragData.Text, dragData.ShortText, ref pt));
                    }
                    else
                    {
                        var host2 = host as IObjectSelectorHost2;

                        // Drop Env. Node
                        if ((host2 != null) && (nodedata is BpaBrowserNode _bNode))
                        {
                            // Node and script types are dropped as text, and object types as the
                            // node's ObjectData. A node type in none of the masks drops nothing.
                            if (((_bNode.Type & NodeSourceMask) > 0) || ((_bNode.Type & ScriptSourceMask) > 0))
                            {
                                IgnoreException(() => host2.OnDropText(_bNode.Type, dragData.Text, ref pt));
                            }
                            else if ((_bNode.Type & ObjectSourceMask) > 0)
                            {
                                IgnoreException(() => host2.OnDropObject(_bNode.Type, _bNode.ObjectData, ref pt));
                            }
                        }
                        // Drop Variable or formula or function node or Steps snippet code
                        else if (host2 != null && nodedata is IAPIItem apiitem)
                        {
                            // Only the three system item classes are dropped here; an IAPIItem of
                            // any other kind drops nothing.
                            if (apiitem is SystemVariableItem)
                            {
                                IgnoreException(() =>
                                    host2.OnDropText(SystemVariableSource, dragData.Text, ref pt));
                            }
                            else if (apiitem is SystemFunctionItem)
                            {
                                IgnoreException(() =>
                                    host2.OnDropText(SystemFunctionSource, dragData.Text, ref pt));
                            }
                            else if (apiitem is SystemFormulaItem)
                            {
                                IgnoreException(() =>
                                    host2.OnDropText(SystemFormulaSource, dragData.Text, ref pt));
                            }
                        }
                        else // nothing else worked so drop it the old school way
                        {
                            // Any failure in the fallback is swallowed, like the other host calls.
                            IgnoreException(() => _host.OnDrop(dragData.Text, ref pt));
                        }
                    }
                }
                catch (NotImplementedException)
                {
                    // Ignore missing interface
                }
            }
        }

        /// <summary>
        /// The fold button folds the browser; the unfold button below restores it.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            UpdateBrowserUI(WindowState.Minimized);
        }

        private void unfoldButton_Click(object sender, RoutedEventArgs e)
        {
            UpdateBrowserUI(WindowState.Normal);
        }

        /// <summary>
        /// Filters the tool groups by the category chosen in the tool scope combo.
        /// </summary>
        private void ComboBoxToolScope_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // tvToolGroups SelectionChanged occurs before the control is initialised .. so do a null check
            if (tvToolGroups == null)
                return;

            // The filter is set on the collection's default view, so every control showing that
            // same collection sees it as well.
            var view = CollectionViewSource.GetDefaultView(tvToolGroups.ItemsSource);
            view.Filter = IsCategoryFound;
            view.Refresh();
        }

        /// <summary>
        /// Legacy mode restores the saved layout's size and folded state. Docked mode registers
        /// this control as the task's docked browser.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (_mode == BrowserMode.LegacyStepMode)
            {
                if (!(DataContext is ProcessDesignerModel pdModel)) return;
                if (!(pdModel.ThisTask.Browser is BPAViewModel.Browser bModel)) return;

                var layout = ProcessEditorSizeService.GetLegacyBrowser(bModel);
                if (layout == null) return;

                _unfoldedSize.Height = layout.Height;
                _unfoldedSize.Width = layout.Width;

                // Any saved state other than Normal folds the browser.
                UpdateBrowserUI(layout.State == System.Windows.WindowState.Normal ? WindowState.Normal : WindowState.Minimized);
            }
            else if (_mode == BrowserMode.DockedBrowserMode)
            {
                if (DataContext is ProcessDesignerModel pdModel)
                    pdModel.ThisTask.DockedBrowser = this;
            }
        }

        /// <summary>
        /// In docked mode, a double-click on a ToolStepConfig runs the configure command, unless a
        /// step is being edited.
        /// </summary>
        private void TreeViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (_mode == BrowserMode.DockedBrowserMode)
            {
                var pdModel = (ProcessDesignerModel) DataContext;
                if (pdModel.IsStepEdit) return;

                var tviSender = ((FrameworkElement) e.OriginalSource).DataContext;
                if (!(tviSender is ToolStepConfig)) return;
                
                pdModel.ThisTask.CmdConfigure.Execute(tviSender);
            }
        }

        /// <summary>
        /// A double-click on a selected SystemFormulaItem runs the model's edit command and marks
        /// the event handled. The model is dynamic, so a missing command member fails only at run
        /// time.
        /// </summary>
        private void tviVariables_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount > 1)
            {
                if (tvenv.SelectedItem is SystemFormulaItem) e.Handled = true;
                dynamic pdModel = ((FrameworkElement)sender).DataContext;
                if (tvenv.SelectedItem is SystemFormulaItem)
                {
                    if (pdModel.CmdEditItem.CanExecute(tvenv.SelectedItem))
                    {
                        pdModel.CmdEditItem.Execute(tvenv.SelectedItem);
                    }
                }
            }
        }

        /// <summary>
        /// Delete removes the selected formula or step through the model's generic delete command,
        /// if that command allows it.
        /// </summary>
        private void tviItems_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                dynamic pdModel = ((FrameworkElement)sender)?.DataContext;
                if (tvenv.SelectedItem is SystemFormulaItem ||
                    tvenv.SelectedItem is ToolStepConfig)
                {
                    if (pdModel.CmdDeleteItemGeneric.CanExecute(tvenv.SelectedItem))
                    {
                        pdModel.CmdDeleteItemGeneric.Execute(tvenv.SelectedItem);
                    }
                }
            }
        }

        /// <summary>
        /// Set on a left press over a draggable item and cleared on mouse-up or on a press
        /// elsewhere; the move and up handlers read it.
        /// </summary>
        private TreeViewDragDrop _dragDrop;

        /// <summary>
        /// Starts from the clicked element and climbs to the tree item that contains it.
        /// </summary>
        private void TreeView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // walk up the preview mouse down is clicked on tvi
            DependencyObject current = (DependencyObject) e.OriginalSource;

            while (current != null && !(current is TreeViewItem))
                current = VisualTreeHelper.GetParent(current);

            // A press outside any tree item, or on a node that does not support flags, cancels any
            // pending drag.
            if (current == null || !DoesSupportDragAndDrop(current))
            {
                _dragDrop = null;
                return;
            }

            // GetPosition(null) is taken relative to the root, the same basis IsDragDistance uses
            // on later moves.
            _dragDrop = new TreeViewDragDrop(e.GetPosition(null), (TreeViewItem)current);
        }

        /// <summary>
        /// BrowserNodes are draggable only when SupportsFlags is true; every other item passes here
        /// and is filtered later by DoDragDrop.
        /// </summary>
        private bool DoesSupportDragAndDrop(DependencyObject current)
        {
            if (current is TreeViewItem item)
            {
                if (item.DataContext is BpaBrowserNode node)
                    return node.SupportsFlags;
            }

            return true;
        }

        /// <summary>
        /// While captured, the native drag image follows the cursor, and node and script types are
        /// reported to an IObjectSelectorHost2 through OnDragText so it can show feedback. Without
        /// a capture, a drag starts once the pointer passes the drag distance with the left button
        /// held.
        /// </summary>
        private void TreeView_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (_captured)
            {
                NativeMethods.POINT pt;

                NativeMethods.GetCursorPos(out pt);
                NativeMethods.ImageList_DragMove(pt.X, pt.Y);
            }

            if (_dragDrop == null)
                return;

            if (_captured)
            {
                // The move path reads _host, while the mouse-up path reads the model browser's
                // Host.
                IObjectSelectorHost host = _host;

                if (host is IObjectSelectorHost2 host2)
                {
                    var nodedata = _dragDrop.Item.DataContext;
                    var type = GetDragSourceType(nodedata);

                    if ((type & NodeSourceMask) > 0 ||
                             (type & ScriptSourceMask) > 0)
                    {
                        NativeMethods.POINT pt;

                        NativeMethods.GetCursorPos(out pt);

                        var dragData = GetDragData(_dragDrop.Item, GetRootName(sender));
                        var posPt = new tagPOINT {x = pt.X, y = pt.Y};

                        IgnoreException(() => host2.OnDragText(type, dragData.Text, ref posPt));
                    }
                }
            }

            // The guard stops the blocking standard drag from starting again through nested move
            // events.
            _dragDrop.TryExecute(() =>
            {
                if (e.LeftButton != MouseButtonState.Pressed || _captured)
                   return;

                if (! _dragDrop.IsDragDistance(e.GetPosition(null)))
                    return;
                
                DoDragDrop(sender, _dragDrop.Item.DataContext);
            });
        }

        /// <summary>
        /// With a host, PreDragQuery can veto a BrowserNode, IsDragAllowed screens the data, and
        /// IObjectSelectorHost4 picks virtual or standard drag; without Host4 the drag stays
        /// virtual. Without a host, ToolStepConfig and ToolModuleBase use the custom formats
        /// "ToolStepConfig" and "ToolModule", and other data drags as text.
        /// </summary>
        private void DoDragDrop(object sender, object data)
        {
            if (data == null)
                return;

            // XmlElements other than LangItem are never dragged.
            if (data is XmlElement xmlData && xmlData.LocalName != "LangItem")
                return;

            var tv = (TreeView) sender;

            // We have a host, use OLD interface
            if (_host != null)
            {
                var hostdragtype = VirtualDragType;
                // The value 1 means the drag is allowed; a host answering anything else stops it.
                var nodepredragtype = 1; // Set default to AllowDrag

                if (data is BpaBrowserNode node)
                {
                    var host = _host as IObjectSelectorHost2;

                    try
                    {
                        host?.PreDragQuery(node.Type, out nodepredragtype);
                    }
                    catch (NotImplementedException)
                    {
                    } // Ignore missing interface
                }

                // SamplePrefix, Formula and myclass.function dnd is not allowed.
                if (nodepredragtype == 1 && IsDragAllowed(data))
                {
                    var host4 = _host as IObjectSelectorHost4;
                    host4?.QueryDragType(out hostdragtype);
                    
                    // A virtual drag only captures the mouse here; the drop happens in the
                    // mouse-up handler.
                    if (hostdragtype == VirtualDragType)
                    {
                        // Virtual Drag&Drop
                        _captured = true;
                        // SubTree capture keeps the mouse-up going to the tree even when released
                        // outside it, so InternalPreviewMouseUp can finish the drag.
                        Mouse.Capture(tv, CaptureMode.SubTree);

                        NativeMethods.POINT pt;
                        NativeMethods.GetCursorPos(out pt);

                        // Begins dragging image 0 of the shared list with its hotspot offset by
                        // -15 on each axis, then shows it on the desktop window at the cursor.
                        NativeMethods.ImageList_BeginDrag(ImageList.Handle, 0, -15, -15);
                        NativeMethods.ImageList_DragEnter(NativeMethods.GetDesktopWindow(), pt.X, pt.Y);
                    }
                    else
                    {
                        // Build DnD source string
                        var dragData = GetDragData(_dragDrop.Item, GetRootName(sender));

                        // Standard Drag&Drop
                        var dataObject = new DataObject(dragData.Text);
                        IgnoreException(() => DragDrop.DoDragDrop(tv, dataObject, DragDropEffects.Copy));
                    }
                }
            }
            else if (data is ToolStepConfig)
            {
                // We don't have a host so use custom NEW interface
                var dataObject = new DataObject("ToolStepConfig", data);
                IgnoreException(() => DragDrop.DoDragDrop(tv, dataObject, DragDropEffects.Copy));
            }
            else if (data is ToolModuleBase)
            {
                var dataObject = new DataObject("ToolModule", data);
                IgnoreException(() => DragDrop.DoDragDrop(tv, dataObject, DragDropEffects.Copy));
            }
            else
            {
                // Build DnD source string
                var dragData = GetDragData(_dragDrop.Item, GetRootName(sender));
                var dataObject = new DataObject(dragData.Text);
                IgnoreException(() => DragDrop.DoDragDrop(tv, dataObject, DragDropEffects.Copy));
            }
        }

        /// <summary>
        /// A whitelist of draggable data; for example, a ToolStepConfig returns false here, so it
        /// is never dragged when a host is set.
        /// </summary>
        private bool IsDragAllowed(object data)
        {
            return data is BpaBrowserNode || data is SystemVariableItem || data is SystemVariableTaskItem ||
                   data is SystemFormulaItem || data is SystemFormulaTaskItem || data is SystemFunctionItem ||
                   data is SystemFunctionTaskItem || data is string || data is XmlElement;
        }
        
        /// <summary>
        /// Only the global environment tree prefixes scripts with "System"; for any other tree the
        /// result is null and no prefix is added.
        /// </summary>
        private string GetRootName(object sender)
        {
            string rootname = null;

            if (sender == tvenvGlobal)
                rootname = "System";

            return rootname;
        }

        #endregion

        #region SelectionChanged Events

        /// <summary>
        /// Keeps the help page from being navigated more than once.
        /// </summary>
        private bool helpInitialised;

        private void mainTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Navigation waits until the help tab is first selected.
            if (helpInitialised) return;
            if (mainTabControl?.SelectedValue == null) return;
            if (mainTabControl.SelectedValue != helpTab) return;

            wbHelp?.Navigate("https://www.fennoren.com/help/bpa/guides/content/tasks/creating-new.htm");
            // Set after Navigate, so later tab switches keep the page already loaded.
            helpInitialised = true;
        }

        #endregion

        #region RequestBringIntoView Events

        /// <summary>
        /// BringIntoView raises RequestBringIntoView again, and this flag stops that inner request
        /// from being handled.
        /// </summary>
        private bool _requestingBringIntoView;

        private void TreeViewItem_RequestBringIntoViewEnv(object sender, RequestBringIntoViewEventArgs e)
        {
            HandleBringIntoViewRequest(tvenv, sender as TreeViewItem, e);
        }

        private void TreeViewItem_RequestBringIntoViewStep(object sender, RequestBringIntoViewEventArgs e)
        {
            HandleBringIntoViewRequest(tvThisStep, sender as TreeViewItem, e);
        }

        /// <summary>
        /// Keeps the view from scrolling sideways to an item's indent. The item's X offset in the
        /// tree is measured and the target rect starts at minus that offset. For example, an item
        /// at X 40 targets a rect from -40, which is the tree's left edge.
        /// </summary>
        private void HandleBringIntoViewRequest(TreeView tv, TreeViewItem tvi, RequestBringIntoViewEventArgs e)
        {
            if (_requestingBringIntoView) return;

            e.Handled = true;
            _requestingBringIntoView = true;
            try
            {
                var tx = tvi.TransformToAncestor(tv);
                var offset = tx.TransformBounds(new Rect(new Point(0.0, 0.0), tvi.RenderSize)).X;
                var rect = new Rect(-offset, 0.0, tvi.ActualWidth, tvi.ActualHeight);
                tvi.BringIntoView(rect);
            }
            finally
            {
                _requestingBringIntoView = false;
            }
        }

        #endregion

        #region Right click events

        /// <summary>
        /// A right press focuses the item under the pointer, so a context menu acts on it, and
        /// marks the event handled; a press outside any item is left alone.
        /// </summary>
        private void TreeViewItem_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            //select the object under the context menu 
            // walk up the preview mouse down is clicked on tvi
            DependencyObject current = (DependencyObject) e.OriginalSource;

            while (current != null && !(current is TreeViewItem))
                current = VisualTreeHelper.GetParent(current);

            var tvi = (TreeViewItem) current;

            if (tvi != null)
            {
                tvi.Focus();
                e.Handled = true;
            }
        }

        #endregion

        #region HTML Embedded Events

        /// <summary>
        /// After each load, the page gets a style that turns off text selection, and every anchor
        /// and image is marked draggable='false'.
        /// </summary>
        private void WbHelp_OnLoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            var browser = (WebBrowser) sender;

            // The cast requires the loaded document to be an MSHTML HTMLDocumentClass.
            var hTMLDocumentClass = (HTMLDocumentClass) browser.Document;

            // SELECTION DISABLED
            var headTags = hTMLDocumentClass.getElementsByTagName("head");
            foreach (IHTMLElement headTag in headTags)
            {
                // The style is appended to each head element found.
                headTag.innerHTML += "<style>body {-ms-user-select:none;user-select:none}</style>";
            }

            // IMAGE + DRAG DISABLED
            var lst = hTMLDocumentClass.getElementsByTagName("a");
            foreach (DispHTMLAnchorElement tag in lst)
            {
                var myTest = tag.outerHTML;
                // Replace rewrites every `">` in the element's markup, so `<a href="x">` becomes
                // `<a href="x" draggable='false'>`. Markup without that sequence is left
                // unchanged.
                tag.outerHTML = myTest.Replace("\">", "\" draggable='false'>");
            }

            // IMG DRAG DISABLED
            var imglst = hTMLDocumentClass.getElementsByTagName("img");
            foreach (IHTMLElement tag in imglst)
            {
                var myTest = tag.outerHTML;
                // Images get the same rewrite as the anchors above.
                tag.outerHTML = myTest.Replace("\">", "\" draggable='false'>");
            }
        }

        #endregion
    }
}
