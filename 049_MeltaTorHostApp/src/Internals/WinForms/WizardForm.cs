/*
 * Builds the main Configurator window from the component hosts and also serves as their host
 * runtime and progress sink. The constructor points every host's Runtime at this form, so later
 * RunOperationFlow calls report here. BuildTree places the modules in a TreeView by parent id, and
 * UpdateStates sets their icons, colours and tooltips; selecting a node shows that module's UI
 * control in the page panel. Back and Next walk the enabled modules in tree order. Refresh and OK
 * run each component's flow with a refresh or save event, and LastError, set by ReportError, tells
 * Save whether a flow failed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MeltaTor.HostApp.Internals.Core;
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Enums;
using MeltaTor.Shared.Helpers;
using MeltaTor.Shared.Interfaces;

namespace MeltaTor.HostApp.Internals.WinForms
{
    /// <summary>
    /// The Configurator's main window: the module tree of all loaded components (modules placed by
    /// id and parent id, ordered by their order key, with state icons and the reasons a module is
    /// disabled or needs attention) and the page host with Back, Next, OK, Cancel, Refresh and Help.
    /// It is also the host runtime of the flows run from the pages.
    /// </summary>
    internal class WizardForm : Form, IHostRuntime, IProgressObject
    {
        /// <summary>Tree nodes the host itself provides for parent ids no module has.</summary>
        private static readonly Dictionary<string, string> HostNodes = new Dictionary<string, string>
        {
            { "STRUCTURE.TOOLSPECIFIC", "Tools" }
        };

        /// <summary>
        /// Parent id meaning the top level, alongside a null or empty parent id.
        /// </summary>
        private const string RootId = "ROOT";

        private readonly List<ComponentHost> _hosts;
        private readonly TreeView _tree = new TreeView();
        private readonly ImageList _stateImages = new ImageList();
        private readonly Label _pageTitle = new Label();
        private readonly Panel _pageHost = new Panel();
        private readonly Label _statusLabel = new Label();
        private readonly ProgressBar _progress = new ProgressBar();
        private readonly ToolTip _toolTip = new ToolTip();
        private readonly Button _back = new Button();
        private readonly Button _next = new Button();
        private readonly Button _ok = new Button();
        private readonly Button _cancel = new Button();
        private readonly Button _help = new Button();
        private readonly Button _refresh = new Button();
        /// <summary>
        /// Nesting depth of running operations; only the outermost start and finish change the
        /// cursor and the status line.
        /// </summary>
        private int _operationDepth;

        public WizardForm(List<ComponentHost> hosts)
        {
            _hosts = hosts;
            Text = ResourceSharedHelper.Configurator;
            ClientSize = new Size(860, 600);
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = Color.White;

            _stateImages.ImageSize = new Size(16, 16);
            // The image keys are the same strings that StateKey and UpdateStates assign, so a
            // node's ImageKey selects its icon.
            foreach (string state in new[] { "Default", "OK", "Warning", "Disabled" })
            {
                _stateImages.Images.Add(state, stateIcon(state));
            }
            _tree.ImageList = _stateImages;
            _tree.HideSelection = false;
            _tree.ShowNodeToolTips = true;
            _tree.SetBounds(8, 8, 250, 530);
            _tree.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            _tree.BeforeSelect += tree_BeforeSelect;
            // BeforeSelect cancels nodes without a module, and showPage copes with null anyway.
            _tree.AfterSelect += (s, e) => showPage(e.Node.Tag as IModule);

            _pageTitle.Font = new Font(Font.FontFamily, 12F, FontStyle.Bold);
            _pageTitle.SetBounds(270, 8, 580, 26);
            _pageTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _pageHost.SetBounds(270, 40, 580, 498);
            _pageHost.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            _statusLabel.SetBounds(8, 546, 250, 18);
            _statusLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            _progress.SetBounds(8, 568, 250, 16);
            _progress.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;

            int x = 270;
            // Buttons sit left to right 98 px apart (90 wide plus an 8 px gap): Refresh at 270,
            // Help 368, Back 466, Next 564, OK 662, Cancel 760.
            foreach (var button in new[] { _refresh, _help, _back, _next, _ok, _cancel })
            {
                button.SetBounds(x, 556, 90, 28);
                button.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
                x += 98;
            }
            _back.Text = "< Back";
            _next.Text = "Next >";
            _ok.Text = ResourceSharedHelper.OK;
            _cancel.Text = ResourceSharedHelper.Cancel;
            _help.Text = "Help";
            _refresh.Text = "Refresh";
            _back.Click += (s, e) => Back();
            _next.Click += (s, e) => Next();
            _ok.Click += (s, e) => Save();
            _cancel.Click += (s, e) => { DialogResult = DialogResult.Cancel; Close(); };
            _help.Click += (s, e) => ShowHelp();
            _refresh.Click += (s, e) => RefreshAll();
            // CancelButton makes Escape click Cancel.
            CancelButton = _cancel;

            Controls.AddRange(new Control[] { _tree, _pageTitle, _pageHost, _statusLabel, _progress, _refresh, _help, _back, _next, _ok, _cancel });

            // From here on, flows run by these hosts report progress and errors to this form
            // instead of the initialisation runtime.
            foreach (ComponentHost host in _hosts)
            {
                host.Runtime = this;
            }
            BuildTree();
        }

        public TreeView Tree
        {
            get { return _tree; }
        }

        public IModule CurrentModule
        {
            get { return _tree.SelectedNode == null ? null : _tree.SelectedNode.Tag as IModule; }
        }

        public Control CurrentPage
        {
            // showPage keeps at most one control in the panel, so its first control is the current
            // page.
            get { return _pageHost.Controls.Count > 0 ? _pageHost.Controls[0] : null; }
        }

        public string StatusText
        {
            get { return _statusLabel.Text; }
        }

        public IEnumerable<IModule> Modules
        {
            get { return _hosts.SelectMany(h => h.Component.Modules); }
        }

        /// <summary>Builds the tree: each module under the module (or host node) its parent id names.</summary>
        public void BuildTree()
        {
            _tree.BeginUpdate();
            _tree.Nodes.Clear();
            // All module nodes are created before any linking, so a module can be placed under a
            // parent that comes later in Order.
            var nodes = new Dictionary<string, TreeNode>();
            var modules = Modules.ToList();
            foreach (IModule module in modules)
            {
                nodes[module.Id] = new TreeNode(module.DisplayName) { Name = module.Id, Tag = module };
            }
            // Each node is appended to its parent's collection in this pass, so sorting by Order
            // fixes the sibling order at every level.
            foreach (IModule module in modules.OrderBy(m => m.Order))
            {
                TreeNodeCollection parent;
                TreeNode parentNode;
                // A null, empty or ROOT parent id puts the module at the top level.
                if (module.ParentId == RootId || string.IsNullOrEmpty(module.ParentId))
                {
                    parent = _tree.Nodes;
                }
                else if (nodes.TryGetValue(module.ParentId, out parentNode))
                {
                    parent = parentNode.Nodes;
                }
                else
                {
                    // A parent id that no module has gets a top-level placeholder, labelled from
                    // HostNodes or with the raw id. It is stored in nodes, so later modules with
                    // the same parent id join it: parent id STRUCTURE.TOOLSPECIFIC gives one node
                    // labelled Tools.
                    string hostText;
                    if (!HostNodes.TryGetValue(module.ParentId, out hostText))
                    {
                        hostText = module.ParentId;
                    }
                    parentNode = new TreeNode(hostText) { Name = module.ParentId, ImageKey = "Default", SelectedImageKey = "Default" };
                    nodes[module.ParentId] = parentNode;
                    _tree.Nodes.Add(parentNode);
                    parent = parentNode.Nodes;
                }
                parent.Add(nodes[module.Id]);
            }
            // ExpandAll shows every level, and UpdateStates then gives the new module nodes their
            // icons.
            _tree.EndUpdate();
            _tree.ExpandAll();
            UpdateStates();
        }

        /// <summary>Modules in tree order.</summary>
        public List<TreeNode> ModuleNodes()
        {
            // Depth-first pre-order walk, so a parent comes before its children, as on screen;
            // placeholder nodes are left out, but their children are included.
            var list = new List<TreeNode>();
            Action<TreeNodeCollection> walk = null;
            walk = collection =>
            {
                foreach (TreeNode node in collection)
                {
                    if (node.Tag is IModule)
                    {
                        list.Add(node);
                    }
                    walk(node.Nodes);
                }
            };
            walk(_tree.Nodes);
            return list;
        }

        /// <summary>State icon, colour and tooltip of every module node.</summary>
        public void UpdateStates()
        {
            foreach (TreeNode node in ModuleNodes())
            {
                var module = (IModule)node.Tag;
                string key;
                string tip;
                // Disabled overrides any state: the node is greyed, gets the Disabled icon and
                // shows DisableReason as its tooltip.
                if (!module.IsModuleEnabled)
                {
                    key = "Disabled";
                    tip = module.DisableReason;
                    node.ForeColor = SystemColors.GrayText;
                }
                else
                {
                    node.ForeColor = SystemColors.WindowText;
                    key = StateKey(module.ModuleState);
                    // Only the Warning icon carries a tooltip; OK and Default nodes have theirs
                    // cleared.
                    tip = key == "Warning" ? module.WarningReason : string.Empty;
                }
                node.ImageKey = node.SelectedImageKey = key;
                node.ToolTipText = tip;
                // Text is reset as well, so a changed display name shows after any update.
                node.Text = module.DisplayName;
            }
        }

        /// <summary>
        /// Maps the module states onto the three state icon keys; any state not listed shows the
        /// Default icon.
        /// </summary>
        public static string StateKey(ModuleStateEnum state)
        {
            switch (state)
            {
                case ModuleStateEnum.OK:
                case ModuleStateEnum.Configured:
                case ModuleStateEnum.Finished:
                case ModuleStateEnum.Checked:
                case ModuleStateEnum.STATE_MET:
                    return "OK";
                case ModuleStateEnum.Warning:
                case ModuleStateEnum.NotConfigured:
                case ModuleStateEnum.NotFinished:
                case ModuleStateEnum.STATE_UNMET:
                    return "Warning";
                default:
                    return "Default";
            }
        }

        private void tree_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            var module = e.Node.Tag as IModule;
            // Cancelling stops placeholder nodes and disabled modules from becoming the selection,
            // so AfterSelect and showPage never run for them.
            if (module == null || !module.IsModuleEnabled)
            {
                e.Cancel = true;
            }
        }

        public void SelectModule(string moduleId)
        {
            // Takes the first module node with that id in tree order; an unknown id leaves the
            // selection as it is.
            TreeNode node = ModuleNodes().FirstOrDefault(n => ((IModule)n.Tag).Id == moduleId);
            if (node != null)
            {
                _tree.SelectedNode = node;
            }
        }

        private void showPage(IModule module)
        {
            // Controls.Clear takes the old page out of the panel without disposing it, so the
            // module's UI control can be shown again later.
            _pageHost.Controls.Clear();
            if (module == null)
            {
                return;
            }
            _pageTitle.Text = module.DisplayName;
            Control page = module.UI;
            page.Dock = DockStyle.Fill;
            _pageHost.Controls.Add(page);
            // RefreshUI runs after the page is docked, so the module fills the page as it is
            // shown.
            module.RefreshUI();
            // Back and Next depend on the selected node's place among the enabled modules: with
            // enabled modules A, B and C, selecting B (index 1) enables both, and selecting C
            // (index 2) disables Next.
            List<TreeNode> enabled = ModuleNodes().Where(n => ((IModule)n.Tag).IsModuleEnabled).ToList();
            int index = enabled.IndexOf(_tree.SelectedNode);
            _back.Enabled = index > 0;
            _next.Enabled = index >= 0 && index < enabled.Count - 1;
        }

        public void Next()
        {
            IModule current = CurrentModule;
            if (current != null)
            {
                // The page handles Next before moving, and move rebuilds the enabled list
                // afterwards, so a module that OnNextClicked enables or disables is taken into
                // account.
                current.OnNextClicked();
                UpdateStates();
            }
            move(+1);
        }

        public void Back()
        {
            move(-1);
        }

        private void move(int step)
        {
            List<TreeNode> enabled = ModuleNodes().Where(n => ((IModule)n.Tag).IsModuleEnabled).ToList();
            // If the selected node is not among the enabled modules, IndexOf gives -1: Next then
            // selects the first enabled module, and Back does nothing.
            int index = enabled.IndexOf(_tree.SelectedNode) + step;
            if (index >= 0 && index < enabled.Count)
            {
                _tree.SelectedNode = enabled[index];
            }
        }

        /// <summary>Refreshes the data of every component.</summary>
        public void RefreshAll()
        {
            foreach (ComponentHost host in _hosts)
            {
                // The storage's event picks what RunOperationFlow runs; hosts run one after
                // another on this thread, and a failing host has its error shown without stopping
                // the loop.
                host.Component.Storage.Event = EventsDictionaryBase.REQUEST_REFRESHING_DATA;
                host.RunOperationFlow();
            }
            UpdateStates();
        }

        /// <summary>
        /// OK: every component must have its required fields entered; then each one saves its
        /// changes and is marked configured. A failed save (its error shown) stops there and
        /// leaves the wizard open.
        /// </summary>
        public bool Save()
        {
            // All components are checked before any is saved, so a missing required field means
            // nothing is saved.
            ComponentHost incomplete = _hosts.FirstOrDefault(h => !h.Component.AreRequiredDataFieldsEntered);
            if (incomplete != null)
            {
                MessageBox.Show(this, ResourceSharedHelper.ModueRequiresConfiguration + ": " + incomplete.Component.DisplayName,
                    ResourceSharedHelper.Configurator, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            foreach (ComponentHost host in _hosts)
            {
                // LastError is cleared for each host, so only this host's reported failure stops
                // the loop; flows that already ran for earlier hosts are not undone.
                LastError = null;
                host.Component.Storage.Event = EventsDictionaryBase.SAVE_CHANGES;
                host.RunOperationFlow();
                if (LastError != null)
                {
                    return false;
                }
                // Only installed components are marked, and a failing registry write is traced as
                // a warning without stopping the save.
                if (host.Component.IsInstalled)
                {
                    try
                    {
                        RegistryHelper.MarkAddinInRegistry(host.Component.Id, 1);
                    }
                    catch (Exception exception)
                    {
                        TraceHelper.Warning($"{host.Component.Id} not marked configured: {exception.Message}");
                    }
                }
            }
            // Setting DialogResult ends a ShowDialog call, and Close ends the loop when the form
            // runs under Application.Run.
            DialogResult = DialogResult.OK;
            Close();
            return true;
        }

        public void ShowHelp()
        {
            IModule module = CurrentModule;
            if (module != null && !string.IsNullOrEmpty(module.HelpUrl))
            {
                // The module's help path is appended to the configured base path, or used alone
                // when no base path is set.
                TaskCentreHelper.LaunchHelp((TaskCentreHelper.HelpPath ?? string.Empty) + module.HelpUrl);
            }
        }

        #region IHostRuntime

        public IProgressObject ProgressObject
        {
            get { return this; }
        }

        public void OperationStarted(IConfigurationComponent component, string eventName)
        {
            // Post-increment: only the call that raises the depth from 0 sets the wait cursor and
            // resets the bar.
            if (_operationDepth++ == 0)
            {
                UseWaitCursor = true;
                _progress.Value = 0;
            }
        }

        public void OperationFinished(IConfigurationComponent component, string eventName)
        {
            // Pre-decrement: the cursor, bar and status are reset and the states redrawn only when
            // the outermost operation ends.
            if (--_operationDepth == 0)
            {
                UseWaitCursor = false;
                _progress.Value = 0;
                _statusLabel.Text = string.Empty;
                UpdateStates();
            }
            // The completion message is shown after every operation, nested or not, and cleared so
            // it appears only once.
            if (!string.IsNullOrEmpty(component.Storage.CompletionMessage))
            {
                MessageBox.Show(this, component.Storage.CompletionMessage, component.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                component.Storage.CompletionMessage = null;
            }
        }

        public void ReportError(IConfigurationComponent component, string eventName, Exception exception)
        {
            // LastError stays set until Save clears it before the next host's flow.
            LastError = exception;
            MessageBox.Show(this, exception.Message, component.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public Exception LastError { get; private set; }

        public void Invoke(Action action)
        {
            // base.Invoke reaches Control.Invoke, which this method hides; it blocks until the UI
            // thread has run the action.
            if (InvokeRequired)
            {
                base.Invoke(action);
            }
            else
            {
                action();
            }
        }

        #endregion

        #region IProgressObject (the status line under the tree)

        public void UpdateProgress(string text, uint percent)
        {
            UpdateProgress(null, text, percent);
        }

        public void UpdateProgress(string label, string text, uint percent)
        {
            // An empty label gives just the text, otherwise label, space and text; percent is
            // capped at 100 for the ProgressBar.
            _statusLabel.Text = string.IsNullOrEmpty(label) ? text : label + " " + text;
            _progress.Value = (int)Math.Min(100u, percent);
            if (Visible)
            {
                _statusLabel.Refresh();
                _progress.Refresh();
            }
        }

        /// <summary>
        /// Subflows share this status line without rescaling, and skipped subflows leave it
        /// unchanged.
        /// </summary>
        IProgressObject IProgressObject.ProgressObjectForSubflow()
        {
            return this;
        }

        void IProgressObject.SkipSubflow(uint flowsCount)
        {
        }

        #endregion

        private static Bitmap stateIcon(string state)
        {
            var bitmap = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                // Colour per state key; any other key, such as Default, is steel blue.
                Color color = state == "OK" ? Color.ForestGreen : state == "Warning" ? Color.Orange : state == "Disabled" ? Color.LightGray : Color.SteelBlue;
                using (var brush = new SolidBrush(color))
                {
                    g.FillEllipse(brush, 2, 2, 12, 12);
                }
            }
            return bitmap;
        }
    }
}
