/*
 * Shows the installer console window and keeps it in step with a running action. Setting
 * Components rebuilds one ComponentInstallationBlock tile per component, keyed by ComponentId in
 * _blocks, and works out each tile's state. When any tile is upgradable, the Controller applies
 * the licence before the console is unlocked again. OnShown locks the tiles and starts detection,
 * and BuildTiles ends by unlocking them. DisableConsole, EnableConsole and SetProgress may be
 * called from any thread and post themselves to the UI thread, while the other members touch
 * controls directly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using TaskCentre_Installer_Console.Bootstrappers;
using TaskCentre_Installer_Console.Controls;
using TaskCentre_Installer_Console.Dialogs;
using TaskCentre_Installer_Console.Helpers;
using TaskCentre_Installer_Console.InstallationInfo;
using TaskCentre_Installer_Console.UI.Controls;
using TaskCentre_Installer_Console.UI.Controls.ComponentEventHandlers;

namespace TaskCentre_Installer_Console
{
    /// <summary>
    /// The installation console window: one tile per component, the status line and progress bar
    /// of the running action with its cancel button. Detection starts once the window is shown.
    /// </summary>
    public class TCConsoleMain : Form
    {
        /// <summary>
        /// These are heights in pixels used to size the window: header plus footer plus one
        /// TileHeight per component. The constructor starts with room for one tile (80 + 96 + 60 =
        /// 236).
        /// </summary>
        private const int TileHeight = 60;
        private const int HeaderHeight = 80;
        private const int FooterHeight = 96;

        internal readonly DoubleBufferedFlowLayoutPanel componentContainer;
        private readonly Label _title;
        private readonly PictureBox _logo;
        private readonly Label _status;
        private readonly ProgressBar _progress;
        private readonly Button _cancel;
        private readonly Button _close;
        private readonly Panel _installationPanel;
        /// <summary>
        /// Tiles are keyed by ComponentId for the lookups below. A repeated id leaves both tiles on
        /// screen, but only the last one can be looked up.
        /// </summary>
        private readonly Dictionary<string, ComponentInstallationBlock> _blocks = new Dictionary<string, ComponentInstallationBlock>();
        private IList<InstallationComponent> _components = new List<InstallationComponent>();
        /// <summary>
        /// True only between DisableConsole(true) and EnableConsole; OnFormClosing uses it to
        /// refuse a close by the user.
        /// </summary>
        private bool _installing;

        public BootstrapperWrapperBase Bootstrapper { get; set; }

        public TCConsoleController Controller { get; set; }

        /// <summary>
        /// True while a component shows an older installed version that can be upgraded.
        /// </summary>
        public bool IsInUpgradeState { get; private set; }

        public TCConsoleMain()
        {
            Text = string.Format("{0} {1}", OemData.Instance.ProductName, Resources1.LANVITOR_INSTALLATION_CONSOLE);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = OemData.Instance.BackgroundColor;
            ForeColor = OemData.Instance.TextColor;
            Font = new Font("Segoe UI", 9F);
            ClientSize = new Size(697, HeaderHeight + FooterHeight + TileHeight);

            var header = new Panel { Dock = DockStyle.Top, Height = HeaderHeight, BackColor = OemData.Instance.BorderColor };
            _logo = new PictureBox { Dock = DockStyle.Left, Width = 200, SizeMode = PictureBoxSizeMode.Zoom };
            _title = new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft,
                Font = new Font("Segoe UI", 16F),
                ForeColor = OemData.Instance.AlternateTextColor,
                Text = OemData.Instance.ProductName + " - " + Resources1.LANVITOR_INSTALLATION_CONSOLE
            };
            // The Fill title is added before the Left-docked logo, so the logo claims its 200
            // pixels first and the title takes the rest.
            header.Controls.Add(_title);
            header.Controls.Add(_logo);

            componentContainer = new DoubleBufferedFlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.TopDown,
                WrapContents = false,
                AutoScroll = true,
                Padding = new Padding(0),
                Margin = new Padding(0)
            };

            var footer = new Panel { Dock = DockStyle.Bottom, Height = FooterHeight, Padding = new Padding(12, 8, 12, 8), ForeColor = OemData.Instance.BorderColor };
            _installationPanel = new Panel { Dock = DockStyle.Top, Height = 52, Visible = false };
            _status = new Label { Dock = DockStyle.Top, Height = 20, Text = Resources1.InstallationReadyToStart };
            _progress = new ProgressBar { Dock = DockStyle.Top, Height = 18, Minimum = 0, Maximum = 100 };
            _cancel = new Button { Text = Resources1.Cancel, Width = 90, Dock = DockStyle.Right };
            _cancel.Click += (s, e) => CancelInstallation();
            var progressLine = new Panel { Dock = DockStyle.Top, Height = 24 };
            progressLine.Controls.Add(_progress);
            progressLine.Controls.Add(_cancel);
            // _progress is re-docked to Fill after the Right-docked cancel button is added, so the
            // bar stretches over whatever width the button leaves.
            _progress.Dock = DockStyle.Fill;
            // Both are Top-docked, and the status label is added after the progress line, so the
            // label is placed above it.
            _installationPanel.Controls.Add(progressLine);
            _installationPanel.Controls.Add(_status);

            _close = new Button { Text = Resources1.Close, Width = 90, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
            _close.Click += (s, e) => Close();
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            _close.Dock = DockStyle.Right;
            buttons.Controls.Add(_close);
            footer.Controls.Add(_installationPanel);
            footer.Controls.Add(buttons);

            // Docking runs in reverse order of adding, so this Fill panel is added first and takes
            // only the space the later header and footer leave.
            Controls.Add(componentContainer);
            Controls.Add(footer);
            Controls.Add(header);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            try
            {
                _logo.Image = OemData.Instance.BPALogo;
            }
            catch (Exception ex)
            {
                // A logo that fails to load is only logged, and the window opens without it.
                Logger.LogError(ex);
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            SetInstallationStatus(Resources1.UpdatingStatus);
            // With false, the tiles are locked during detection but the window can still be
            // closed.
            DisableConsole(false);
            // Detection answers through SetDetectedStates, which needs the window handle.
            (Bootstrapper as UIBootsrapperWrapper)?.DetectInstallationSync();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Only a close by the user is refused; other close reasons go through.
            if (_installing && e.CloseReason == CloseReason.UserClosing)
            {
                MessageDialog.Show(Resources1.CannotCloseTheConsole, MessageBoxButtons.OK);
                e.Cancel = true;
                return;
            }
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Sizes the window to hold one tile per component of the components file.
        /// </summary>
        public void SetHeight()
        {
            // Falls back to one tile when there is no controller or its list is empty. With 3
            // components the client height is 80 + 96 + 3 × 60 + 2 = 358.
            int count = Math.Max(1, Controller?.Components.Count ?? 1);
            ClientSize = new Size(ClientSize.Width, HeaderHeight + FooterHeight + count * TileHeight + 2);
        }

        public IList<InstallationComponent> Components
        {
            get { return _components; }
            set
            {
                // A null list becomes empty, which clears all tiles.
                _components = value ?? new List<InstallationComponent>();
                BuildTiles();
            }
        }

        private void BuildTiles()
        {
            componentContainer.SuspendLayout();
            // The controls are copied to a list first, because disposing a child control removes
            // it from the collection being walked.
            foreach (Control control in componentContainer.Controls.Cast<Control>().ToList())
                control.Dispose();
            componentContainer.Controls.Clear();
            _blocks.Clear();
            // Reset here because only the tiles being built decide it.
            IsInUpgradeState = false;

            foreach (var component in _components)
            {
                var block = new ComponentInstallationBlock
                {
                    ComponentId = component.ComponentId,
                    PackageId = component.PackageId,
                    ComponentName = component.Name,
                    Width = componentContainer.ClientSize.Width,
                    Margin = new Padding(0),
                    DisableWhenInstalled = component.ComponentId == "OracleTriggerAgent"
                };
                new ComponentInstallationBlockEvents(block, this);
                block.ComponentState = GetState(component, block);
                if (block.ComponentState == ComponentState.Upgradable)
                    IsInUpgradeState = true;
                _blocks[component.ComponentId] = block;
                componentContainer.Controls.Add(block);
            }
            componentContainer.ResumeLayout();

            // Controller is used only on this path. DisabledComponents is read after
            // HandleAgentUpgrades, and each listed tile is marked unlicensed.
            if (IsInUpgradeState)
            {
                // The licence decides which agents may be upgraded.
                Controller.HandleAgentUpgrades();
                foreach (var id in Controller.DisabledComponents)
                    DisableAgentBecuaseOfLicence(id);
            }
            // Undoes the lock that OnShown put on the tiles.
            EnableConsole();
        }

        /// <summary>
        /// The checks run in order and the first match wins, so an older installed version shows as
        /// Upgradable whatever else holds. For example, if the Client package is present and a
        /// server is installed, the tile is disabled and shows Empty. A present ClientServer
        /// package with no server shows NotInstalled. A present component that passes every check
        /// shows Installed when configured, otherwise Configurable.
        /// </summary>
        private ComponentState GetState(InstallationComponent component, ComponentInstallationBlock block)
        {
            if (CommonHelpers.IsPreviousVersionInstalled(component))
                return ComponentState.Upgradable;

            if (component.PackageState != PackageState.Present)
                return ComponentState.NotInstalled;

            if (component.ComponentId == "Client" && Installers.InstallationInfo.InstallationData.IsTaskCentreServerInstalled)
            {
                // The tile itself is disabled here, as a side effect of choosing its state.
                block.Enabled = false;
                return ComponentState.Empty;
            }
            if (component.ComponentId == "ClientServer" && !Installers.InstallationInfo.InstallationData.IsTaskCentreServerInstalled)
                return ComponentState.NotInstalled;
            if (component.ComponentId == "Client" && !Installers.InstallationInfo.InstallationData.IsClientOnlyInstalled)
                return ComponentState.NotInstalled;

            return CommonHelpers.IsConfigured(component.ComponentId) ? ComponentState.Installed : ComponentState.Configurable;
        }

        public ComponentInstallationBlock GetComponentControl(InstallationComponent component)
        {
            ComponentInstallationBlock block;
            // Returns null when the component has no tile.
            return _blocks.TryGetValue(component.ComponentId, out block) ? block : null;
        }

        public void EnableComponent(string componentId)
        {
            ComponentInstallationBlock block;
            // Unknown ids are ignored, here and in DisableAgentBecuaseOfLicence.
            if (_blocks.TryGetValue(componentId, out block))
                block.MarkAvailable();
        }

        public void DisableAgentBecuaseOfLicence(string componentId)
        {
            ComponentInstallationBlock block;
            if (_blocks.TryGetValue(componentId, out block))
                block.MarkUnlicensed();
        }

        /// <summary>
        /// Locks the tiles while an action runs; with withX the window cannot be closed either.
        /// </summary>
        public void DisableConsole(bool withX)
        {
            // Called from a worker thread, the call is posted to the UI thread and returns before
            // it runs.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => DisableConsole(withX)));
                return;
            }
            componentContainer.Enabled = false;
            // With withX false, the window stays closable and _installing is cleared.
            _close.Enabled = !withX;
            _installing = withX;
        }

        public void EnableConsole()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(EnableConsole));
                return;
            }
            componentContainer.Enabled = true;
            _close.Enabled = true;
            _installing = false;
        }

        /// <summary>
        /// Shows or hides the progress area of a running action.
        /// </summary>
        public void SwitchInstallation(bool installing)
        {
            // This touches controls without marshalling, so call it on the UI thread. Showing the
            // area resets the bar to 0 and re-enables cancel; hiding it restores the ready text.
            _installationPanel.Visible = installing;
            _cancel.Enabled = installing;
            if (installing)
                _progress.Value = 0;
            else
                _status.Text = Resources1.InstallationReadyToStart;
        }

        public void SetInstallationStatus(string status)
        {
            // The text passes through MessageDialog.Brand before display. Like SwitchInstallation,
            // this is not marshalled to the UI thread.
            _status.Text = MessageDialog.Brand(status);
        }

        public void SetProgress(int progress)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => SetProgress(progress)));
                return;
            }
            // The value is clamped to the bar's 0–100 range, so 150 shows as 100 and -5 as 0.
            _progress.Value = Math.Max(0, Math.Min(100, progress));
        }

        private void CancelInstallation()
        {
            // This only raises the bootstrapper's cancel flag. The button is then disabled, so
            // further clicks do nothing until SwitchInstallation(true) enables it again.
            Bootstrapper.CancelModification = true;
            _cancel.Enabled = false;
            SetInstallationStatus(Resources1.CancellingInstallation);
        }

        /// <summary>
        /// These internal reads serve the test assembly that the assembly attributes grant access
        /// to.
        /// </summary>
        internal string InstallationStatus => _status.Text;

        /// <summary>
        /// Returns null for an unknown id instead of throwing.
        /// </summary>
        internal ComponentInstallationBlock this[string componentId] => _blocks.TryGetValue(componentId, out var block) ? block : null;
    }
}
