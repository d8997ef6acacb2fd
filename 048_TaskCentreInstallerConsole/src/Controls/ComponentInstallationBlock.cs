/*
 * Shows one installer component as a row with a name label and Install, Repair and Remove
 * picture-box buttons, each with a caption label beneath it. Setting ComponentState goes through
 * SetComponentState, which first resets the install button colour and then runs a per-state method
 * that swaps captions, images and Enabled flags. Button clicks become request events that depend
 * on the current state, so the host form decides what actually happens. MarkUnavailable,
 * MarkUnlicensed and MarkAvailable add an availability flag and a saved state on top of this.
 * Enable restores the OEM colours and then applies the current state again.
 */
using System;
using TaskCentre_Installer_Console.Helpers;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace TaskCentre_Installer_Console.Controls
{
    public partial class ComponentInstallationBlock : UserControl
    {
        #region Properties
        public int BorderSize { get; set; }
        public string PackageId { get; set; }
        public string ComponentId { get; set; }
        /// <summary>
        /// The name is held only in the label's text, with no backing field.
        /// </summary>
        public string ComponentName
        {
            get { return lblComponentName.Text; }
            set { lblComponentName.Text = value; }
        }
        /// <summary>
        /// True only for the exact, case-sensitive id "Workflow"; in that case SetRepairImg shows
        /// Maintain instead of Repair.
        /// </summary>
        public bool CanBeMaintained => ComponentId == "Workflow";
        public bool DisableWhenInstalled { get; set; }

        /// <summary>
        /// Holds the state saved when Unlicensed is set true, and is restored when Unlicensed is
        /// set false; until first saved it holds the enum's default value.
        /// </summary>
        ComponentState _lastState;
        /// <summary>
        /// Set by MarkUnavailable and cleared only by MarkAvailable; while it is set, Enable
        /// returns without turning any button back on.
        /// </summary>
        bool _markedAsUnavailable = false;

        public bool Unlicensed
        {
            get { return pbInstall.Unlicensed; }
            // Setting true saves the current state and switches to Unlicensed. SetComponentState
            // has no case for Unlicensed, so only the install colour reset runs, and a click on
            // install then raises UnlicensedUpgradeRequested. Setting false puts the saved state
            // back.
            set 
            {
                if (value)
                {
                    _lastState = ComponentState;
                    ComponentState = ComponentState.Unlicensed;
                }
                else
                    ComponentState = _lastState;

                pbInstall.Unlicensed = value;
            }
        }

        public void MarkUnavailable()
        {
            _markedAsUnavailable = true;
            Disable();
        }

        /// <summary>
        /// Disables the buttons before switching to Unlicensed; because the unavailable flag is now
        /// set, a later Enable leaves them disabled.
        /// </summary>
        public void MarkUnlicensed()
        {
            MarkUnavailable();
            Unlicensed = true;
        }

        /// <summary>
        /// The flag has to be cleared before Enable runs, or Enable would return early. Clearing
        /// Unlicensed restores the saved state first, so Enable then applies that restored state.
        /// </summary>
        public void MarkAvailable()
        {
            _markedAsUnavailable = false;
            Unlicensed = false;
            Enable();
        }

        /// <summary>
        /// Only IsDisabled changes here; images, captions and Enabled flags stay as the current
        /// state left them.
        /// </summary>
        public void Disable()
        {
            pbInstall.IsDisabled = true;
            pbRepair.IsDisabled = true;
            pbRemove.IsDisabled = true;
        }

        /// <summary>
        /// Resets the OEM icon colours, but leaves repair alone when RepairDisabled so it keeps the
        /// unavailable colour. It then runs SetComponentState again so that state-specific colours,
        /// such as the Installed install colour, override the reset.
        /// </summary>
        public void Enable()
        {
            if (_markedAsUnavailable)
                return;

            pbInstall.IsDisabled = false;

            if (!RepairDisabled)
            {
                pbRepair.IsDisabled = false;
                pbRepair.DefaultColor = OemData.Instance.IconsBackColor;
            }

            pbRemove.IsDisabled = false;
            
            pbInstall.DefaultColor = OemData.Instance.IconsBackColor;
            pbRemove.DefaultColor = OemData.Instance.IconsBackColor;

            SetComponentState(_componentState);
        }

        /// <summary>
        /// Indicates whether component buttons are active and current state of the component.
        /// </summary>
        ComponentState _componentState;
        public ComponentState ComponentState
        {
            get { return _componentState; }
            // Every assignment redraws the buttons, even when the value is unchanged.
            set
            {
                _componentState = value;
                SetComponentState(_componentState);
            }
        }

        bool _repairDisabled;
        public bool RepairDisabled
        {
            get { return _repairDisabled; }
            // Setting true clears the repair image and disables the button in the unavailable
            // colour. Setting false changes only the flag; the button comes back only through
            // Enable or through a state method that checks the flag.
            set 
            { 
                _repairDisabled = value;
                if(value)
                {
                    pbRepair.Image = null;
                    pbRepair.IsDisabled = true;
                    pbRepair.Enabled = false;
                    pbRepair.DefaultColor = OemData.Instance.UnavailableColor;
                }
            }
        }

        #endregion
        /// <summary>
        /// Constructor.
        /// </summary>
        public ComponentInstallationBlock()
        {
            // Double buffering is turned on before the designer layout is built. Afterwards the
            // OEM colours replace the ones the designer assigned, and the ColorChanged hooks keep
            // each caption the same colour as its button.
            DoubleBuffered = true;
            InitializeComponent();
            BorderSize = 1;
            DisableWhenInstalled = false;
            RepairDisabled = false;

             pbHelp.DefaultColor = OemData.Instance.IconsBackColor;
            
            BackColor = OemData.Instance.BackgroundColor;

            pbInstall.DefaultColor = OemData.Instance.IconsBackColor;
            pbRemove.DefaultColor = OemData.Instance.IconsBackColor;
            pbRepair.DefaultColor = OemData.Instance.IconsBackColor;

            pbRemove.AlternateBackColor = OemData.Instance.AlternateIconsBackColor;
            pbRepair.AlternateBackColor = OemData.Instance.AlternateIconsBackColor;
            pbInstall.AlternateBackColor = OemData.Instance.AlternateIconsBackColor;


            flowLayoutPanel1.BackColor = OemData.Instance.AlternateTextColor;
            borderedPanel1.BackColor = OemData.Instance.BorderColor;

            lblComponentName.AlternateTextColor = OemData.Instance.AlternateTextColor;

            lblInstall.AlternateTextColor = OemData.Instance.AlternateTextColor;
            lblRemove.AlternateTextColor = OemData.Instance.AlternateTextColor;
            lblRepair.AlternateTextColor = OemData.Instance.AlternateTextColor;

            lblInstall.BackColor = OemData.Instance.BorderColor;
            lblRemove.BackColor = OemData.Instance.BorderColor;
            lblRepair.BackColor = OemData.Instance.BorderColor;

            pbInstall.ColorChanged += PbInstall_ColorChanged;
            pbRepair.ColorChanged += PbRepair_ColorChanged;
            pbRemove.ColorChanged += PbRemove_ColorChanged;
        }

        /// <summary>
        /// Whenever the picture box reports a colour change, the caption strip under it is
        /// repainted to match; the repair and install handlers below do the same.
        /// </summary>
        private void PbRemove_ColorChanged(object sender, EventArgs e)
        {
            lblRemove.BackColor = pbRemove.BackColor;
        }

        private void PbRepair_ColorChanged(object sender, EventArgs e)
        {
            lblRepair.BackColor = pbRepair.BackColor;
        }

        private void PbInstall_ColorChanged(object sender, EventArgs e)
        {
            lblInstall.BackColor = pbInstall.BackColor;
        }

        /// <summary>
        /// Stretches the row to its parent's width, so it relies on the control already having a
        /// parent when Load fires.
        /// </summary>
        private void ComponentInstallationBlock_Load(object sender, EventArgs e)
        {
            Width = Parent.Width;
        }

        /// <summary>
        /// SetDefault runs first so that every state starts from the standard install colour.
        /// Maintanable only swaps the repair caption and images, and unlisted values such as
        /// Unlicensed get only the reset. Each state method changes only what it touches; for
        /// example, Removable leaves the install button as the previous state set it.
        /// </summary>
        private void SetComponentState(ComponentState state)
        {
            SetDefault();

            switch (state)
            {
                case ComponentState.NotInstalled:
                    SetNotInstalledState();
                    break;
                case ComponentState.Configurable:
                    SetConfigurableState();
                    break;
                case ComponentState.Installed:
                    SetInstalledState();
                    break;
                case ComponentState.Upgradable:
                    SetUpgradeableState();
                    break;
                case ComponentState.Maintanable:
                    SetRepairImg();
                    break;
                case ComponentState.Removable:
                    SetRemovableState();
                    break;
                case ComponentState.Empty:
                    SetEmptyState(); break;
            }
        }

        /// <summary>
        /// Each event is raised with this block as sender and a new EventArgs, and only when it has
        /// subscribers.
        /// </summary>
        public event EventHandler<EventArgs> InstallationRequested;
        public event EventHandler<EventArgs> UpgradeRequested;
        public event EventHandler<EventArgs> MaintanaceRequested;
        public event EventHandler<EventArgs> ConfigurationRequested;
        public event EventHandler<EventArgs> UninstallationRequested;
        public event EventHandler<EventArgs> TCHelpRequested;
        public event EventHandler<EventArgs> UnlicensedUpgradeRequested;

        private void pbInstall_Click(object sender, EventArgs e)
        {
            // Installed normally means configure, but with DisableWhenInstalled set the click does
            // nothing. Removable, Maintanable and Empty raise no event at all.
            switch(ComponentState)
            {
                case ComponentState.NotInstalled:
                    InstallationRequested?.Invoke(this, new EventArgs());
                    break;
                case ComponentState.Installed:

                    if (DisableWhenInstalled)
                        break;

                    ConfigurationRequested?.Invoke(this, new EventArgs());
                    break;
                case ComponentState.Configurable:
                    ConfigurationRequested?.Invoke(this, new EventArgs());
                    break;
                case ComponentState.Upgradable:
                    UpgradeRequested?.Invoke(this, new EventArgs());
                    break;
                case ComponentState.Unlicensed:
                    UnlicensedUpgradeRequested?.Invoke(this, new EventArgs());
                    break;
            }
        }
        private void pbRepair_Click(object sender, EventArgs e)
        {
            // Raised whatever the state or caption (Repair or Maintain); states that should not
            // offer it turn the button's Enabled flag off instead.
            MaintanaceRequested?.Invoke(this, new EventArgs());
        }
        private void pbRemove_Click(object sender, EventArgs e)
        {
            // Even if the remove button is enabled, a click does nothing while the state is
            // NotInstalled.
            if (_componentState != ComponentState.NotInstalled)
                UninstallationRequested?.Invoke(this, new EventArgs());
        }

        private void pbHelp_Click(object sender, EventArgs e)
        {
            TCHelpRequested?.Invoke(this, new EventArgs());
        }
        /// <summary>
        /// Blanks all three captions and images and switches off every button; the repair images
        /// are touched only when repair is not disabled.
        /// </summary>
        private void SetEmptyState()
        {
            lblInstall.BackColor = OemData.Instance.BorderColor;

            lblInstall.Text = "";
            lblRemove.Text = "";
            lblRepair.Text = "";

            pbInstall.DefaultImage = null;
            pbInstall.AlternateImage = null;

            pbRemove.DefaultImage = null;
            pbRemove.AlternateImage = null;

            if(!RepairDisabled)
            {
                pbRepair.DefaultImage = null;
                pbRepair.AlternateImage = null;
            }

            pbInstall.Enabled = false;
            pbRemove.Enabled = false;
            pbRepair.Enabled = false;
        }

        /// <summary>
        /// Only the install button stays active, showing the Upgrade caption and images; remove and
        /// repair lose their captions and images and are switched off.
        /// </summary>
        private void SetUpgradeableState()
        {
            lblInstall.Text = "Upgrade";
            pbInstall.DefaultImage = ImageCache.Cache["Resources1.TC_4_7_Installer_Upgrade_white"];
            pbInstall.AlternateImage = ImageCache.Cache["Resources1.TC_4_7_Installer_Upgrade_blue"];
            pbInstall.DisableWhenInstalled = false;

            lblRemove.Text = "";
            lblRepair.Text = "";

            pbRemove.DefaultImage = null;
            pbRemove.AlternateImage = null;

            if (!RepairDisabled)
            {
                pbRepair.DefaultImage = null;
                pbRepair.AlternateImage = null;
            }

            pbRemove.Enabled = false; 
            pbRepair.Enabled = false;
        }

        /// <summary>
        /// Sets only the remove caption and images; Enabled flags and the install button keep
        /// whatever values they had before.
        /// </summary>
        private void SetRemovableState()
        {
            lblRemove.Text = "Remove";

            pbRemove.DefaultImage = ImageCache.Cache["Resources1.TC_4_7_Installer_Remove_white"];
            pbRemove.AlternateImage = ImageCache.Cache["Resources1.TC_4_7_Installer_Remove_blue"];
        }

        /// <summary>
        /// Both install images are the same blue one, so the button looks the same whichever image
        /// the picture box shows. DisableWhenInstalled is passed down to the picture box, and
        /// remove and repair are switched on.
        /// </summary>
        private void SetInstalledState()
        {
            lblInstall.Text = "Ready";
            lblInstall.BackColor = OemData.Instance.AlternateIconsBackColor;

            pbInstall.DefaultImage = ImageCache.Cache["Resources1.TC_4_7_Installer_Installed_blue"];
            pbInstall.AlternateImage = ImageCache.Cache["Resources1.TC_4_7_Installer_Installed_blue"];
            pbInstall.DefaultColor = OemData.Instance.AlternateIconsBackColor;

            pbInstall.DisableWhenInstalled = DisableWhenInstalled;

            pbRemove.DefaultImage = ImageCache.Cache["Resources1.TC_4_7_Installer_Remove_white"];
            pbRemove.AlternateImage = ImageCache.Cache["Resources1.TC_4_7_Installer_Remove_blue"];

            lblRemove.Text = "Remove";
            pbRemove.Enabled = true;

            if (!RepairDisabled)
            {
                lblRepair.Text = "Repair";

                SetRepairImg();

                pbRepair.Enabled = true;
            }
        }

        /// <summary>
        /// Install becomes Configure, and remove is switched on; repair is shown only when it isn't
        /// disabled.
        /// </summary>
        private void SetConfigurableState()
        {
            lblInstall.Text = "Configure";
            lblRemove.Text = "Remove";

            lblInstall.BackColor = OemData.Instance.BorderColor;

            pbInstall.DefaultImage = ImageCache.Cache["Resources1.TC_4_7_Installer_Configure_white"];
            pbInstall.AlternateImage = ImageCache.Cache["Resources1.TC_4_7_Installer_Configure_blue"];
            pbInstall.DisableWhenInstalled = false;

            pbRemove.Enabled = true;

            pbRemove.DefaultImage = ImageCache.Cache["Resources1.TC_4_7_Installer_Remove_white"];
            pbRemove.AlternateImage = ImageCache.Cache["Resources1.TC_4_7_Installer_Remove_blue"];

            if (!RepairDisabled)
            {
                lblRepair.Text = "Repair";

                pbRepair.Enabled = true;
                SetRepairImg();
            }

        }

        /// <summary>
        /// Only the install button is usable; remove and repair lose their captions and images, and
        /// the repair Enabled flag is touched only when repair is not disabled.
        /// </summary>
        private void SetNotInstalledState()
        {
            lblInstall.Text = "Install";
            lblInstall.BackColor = OemData.Instance.BorderColor;
            lblRepair.Text = "";
            lblRemove.Text = "";

            pbInstall.Enabled = true;
            pbInstall.DisableWhenInstalled = false;
            pbInstall.DefaultImage = ImageCache.Cache["Resources1.TC_4_7_Installer_Install_white"];
            pbInstall.AlternateImage = ImageCache.Cache["Resources1.TC_4_7_Installer_Install_blue"];

            pbRemove.DefaultImage = null;
            pbRemove.AlternateImage = null;

            if (!RepairDisabled)
            {
                pbRepair.DefaultImage = null;
                pbRepair.AlternateImage = null;
                pbRepair.Enabled = false;
            }
            pbRemove.Enabled = false;
        }

        /// <summary>
        /// CanBeMaintained chooses between Maintain and Repair; for example, ComponentId "Workflow"
        /// gets the Maintain caption and images.
        /// </summary>
        private void SetRepairImg()
        {
            if (!CanBeMaintained)
            {
                lblRepair.Text = "Repair";
                pbRepair.DefaultImage = ImageCache.Cache["Resources1.TC_4_7_Installer_Repair_white"];
                pbRepair.AlternateImage = ImageCache.Cache["Resources1.TC_4_7_Installer_Repair_blue"];
            }
            else
            {
                lblRepair.Text = "Maintain";
                pbRepair.DefaultImage = ImageCache.Cache["Resources1.TC_4_7_Installer_Maintain_white"];
                pbRepair.AlternateImage = ImageCache.Cache["Resources1.TC_4_7_Installer_Maintain_blue"];
            }
        }

        /// <summary>
        /// Resets the install button to the standard icon colour before each state is applied.
        /// </summary>
        private void SetDefault()
        {
            pbInstall.DefaultColor = OemData.Instance.IconsBackColor;
        }
    }
}
