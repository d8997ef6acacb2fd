namespace TaskCentre_Installer_Console.Controls
{
    partial class ComponentInstallationBlock
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ComponentInstallationBlock));
            this.borderedPanel1 = new TaskCentre_Installer_Console.Controls.BorderedPanel();
            this.pbHelp = new TaskCentre_Installer_Console.UI.Controls.CustomPictureBox();
            this.flowLayoutPanel1 = new TaskCentre_Installer_Console.UI.Controls.DoubleBufferedFlowLayoutPanel();
            this.pbInstall = new TaskCentre_Installer_Console.UI.Controls.CustomPictureBox();
            this.pbRepair = new TaskCentre_Installer_Console.UI.Controls.CustomPictureBox();
            this.pbRemove = new TaskCentre_Installer_Console.UI.Controls.CustomPictureBox();
            this.lblInstall = new TaskCentre_Installer_Console.UI.Controls.ColouredLabel();
            this.lblRepair = new TaskCentre_Installer_Console.UI.Controls.ColouredLabel();
            this.lblRemove = new TaskCentre_Installer_Console.UI.Controls.ColouredLabel();
            this.lblComponentName = new TaskCentre_Installer_Console.UI.Controls.ColouredLabel();
            this.borderedPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbHelp)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbInstall)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbRepair)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbRemove)).BeginInit();
            this.SuspendLayout();
            // 
            // borderedPanel1
            // 
            this.borderedPanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(54)))), ((int)(((byte)(69)))));
            this.borderedPanel1.BorderColor = System.Drawing.Color.White;
            this.borderedPanel1.BorderSize = 1;
            this.borderedPanel1.Controls.Add(this.pbHelp);
            this.borderedPanel1.Controls.Add(this.flowLayoutPanel1);
            this.borderedPanel1.Controls.Add(this.lblComponentName);
            this.borderedPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.borderedPanel1.Location = new System.Drawing.Point(0, 0);
            this.borderedPanel1.Name = "borderedPanel1";
            this.borderedPanel1.OnlyTopBorder = true;
            this.borderedPanel1.Padding = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.borderedPanel1.Size = new System.Drawing.Size(695, 60);
            this.borderedPanel1.TabIndex = 2;
            // 
            // pbHelp
            // 
            this.pbHelp.AlternateBackColor = System.Drawing.Color.Empty;
            this.pbHelp.AlternateImage = null;
            this.pbHelp.ChangeBackgrouds = false;
            this.pbHelp.DefaultColor = System.Drawing.Color.Empty;
            this.pbHelp.DefaultImage = ((System.Drawing.Image)(resources.GetObject("pbHelp.Image")));
            this.pbHelp.DisableWhenInstalled = false;
            this.pbHelp.Image = ((System.Drawing.Image)(resources.GetObject("pbHelp.Image")));
            this.pbHelp.IsDisabled = false;
            this.pbHelp.Location = new System.Drawing.Point(328, 17);
            this.pbHelp.Name = "pbHelp";
            this.pbHelp.Size = new System.Drawing.Size(28, 28);
            this.pbHelp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbHelp.TabIndex = 18;
            this.pbHelp.TabStop = false;
            this.pbHelp.Unlicensed = false;
            this.pbHelp.Click += new System.EventHandler(this.pbHelp_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.White;
            this.flowLayoutPanel1.Controls.Add(this.pbInstall);
            this.flowLayoutPanel1.Controls.Add(this.pbRepair);
            this.flowLayoutPanel1.Controls.Add(this.pbRemove);
            this.flowLayoutPanel1.Controls.Add(this.lblInstall);
            this.flowLayoutPanel1.Controls.Add(this.lblRepair);
            this.flowLayoutPanel1.Controls.Add(this.lblRemove);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(427, 0);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(267, 60);
            this.flowLayoutPanel1.TabIndex = 17;
            // 
            // pbInstall
            // 
            this.pbInstall.AlternateBackColor = System.Drawing.Color.Empty;
            this.pbInstall.AlternateImage = global::TaskCentre_Installer_Console.Resources1.TC_4_7_Installer_Install_blue;
            this.pbInstall.ChangeBackgrouds = true;
            this.pbInstall.DefaultColor = System.Drawing.Color.Empty;
            this.pbInstall.DefaultImage = global::TaskCentre_Installer_Console.Resources1.TC_4_7_Installer_Install_white;
            this.pbInstall.DisableWhenInstalled = false;
            this.pbInstall.Image = global::TaskCentre_Installer_Console.Resources1.TC_4_7_Installer_Install_white;
            this.pbInstall.IsDisabled = false;
            this.pbInstall.Location = new System.Drawing.Point(1, 1);
            this.pbInstall.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.pbInstall.Name = "pbInstall";
            this.pbInstall.Size = new System.Drawing.Size(88, 43);
            this.pbInstall.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbInstall.TabIndex = 14;
            this.pbInstall.TabStop = false;
            this.pbInstall.Unlicensed = false;
            this.pbInstall.Click += new System.EventHandler(this.pbInstall_Click);
            // 
            // pbRepair
            // 
            this.pbRepair.AlternateBackColor = System.Drawing.Color.Empty;
            this.pbRepair.AlternateImage = null;
            this.pbRepair.ChangeBackgrouds = true;
            this.pbRepair.DefaultColor = System.Drawing.Color.Empty;
            this.pbRepair.DefaultImage = null;
            this.pbRepair.DisableWhenInstalled = false;
            this.pbRepair.IsDisabled = false;
            this.pbRepair.Location = new System.Drawing.Point(90, 1);
            this.pbRepair.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.pbRepair.Name = "pbRepair";
            this.pbRepair.Size = new System.Drawing.Size(88, 43);
            this.pbRepair.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbRepair.TabIndex = 16;
            this.pbRepair.TabStop = false;
            this.pbRepair.Unlicensed = false;
            this.pbRepair.Click += new System.EventHandler(this.pbRepair_Click);
            // 
            // pbRemove
            // 
            this.pbRemove.AlternateBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(64)))));
            this.pbRemove.AlternateImage = global::TaskCentre_Installer_Console.Resources1.TC_4_7_Installer_Remove_blue;
            this.pbRemove.ChangeBackgrouds = true;
            this.pbRemove.DefaultColor = System.Drawing.Color.Empty;
            this.pbRemove.DefaultImage = global::TaskCentre_Installer_Console.Resources1.TC_4_7_Installer_Remove_white;
            this.pbRemove.DisableWhenInstalled = false;
            this.pbRemove.Image = global::TaskCentre_Installer_Console.Resources1.TC_4_7_Installer_Remove_white;
            this.pbRemove.IsDisabled = false;
            this.pbRemove.Location = new System.Drawing.Point(179, 1);
            this.pbRemove.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.pbRemove.Name = "pbRemove";
            this.pbRemove.Size = new System.Drawing.Size(88, 43);
            this.pbRemove.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbRemove.TabIndex = 15;
            this.pbRemove.TabStop = false;
            this.pbRemove.Unlicensed = false;
            this.pbRemove.Click += new System.EventHandler(this.pbRemove_Click);
            // 
            // lblInstall
            // 
            this.lblInstall.AlternateTextColor = System.Drawing.Color.Empty;
            this.lblInstall.BackColor = System.Drawing.Color.Gray;
            this.lblInstall.Location = new System.Drawing.Point(1, 44);
            this.lblInstall.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.lblInstall.Name = "lblInstall";
            this.lblInstall.Size = new System.Drawing.Size(88, 16);
            this.lblInstall.TabIndex = 17;
            this.lblInstall.Text = "Install";
            this.lblInstall.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblRepair
            // 
            this.lblRepair.AlternateTextColor = System.Drawing.Color.Empty;
            this.lblRepair.BackColor = System.Drawing.Color.Gray;
            this.lblRepair.Location = new System.Drawing.Point(90, 44);
            this.lblRepair.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.lblRepair.Name = "lblRepair";
            this.lblRepair.Size = new System.Drawing.Size(88, 16);
            this.lblRepair.TabIndex = 18;
            this.lblRepair.Text = "Repair";
            this.lblRepair.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblRemove
            // 
            this.lblRemove.AlternateTextColor = System.Drawing.Color.Empty;
            this.lblRemove.BackColor = System.Drawing.Color.Gray;
            this.lblRemove.Location = new System.Drawing.Point(179, 44);
            this.lblRemove.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.lblRemove.Name = "lblRemove";
            this.lblRemove.Size = new System.Drawing.Size(88, 16);
            this.lblRemove.TabIndex = 19;
            this.lblRemove.Text = "Remove";
            this.lblRemove.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblComponentName
            // 
            this.lblComponentName.AlternateTextColor = System.Drawing.Color.Empty;
            this.lblComponentName.Font = new System.Drawing.Font("Segoe UI", 14F);
            this.lblComponentName.ForeColor = System.Drawing.Color.White;
            this.lblComponentName.Location = new System.Drawing.Point(17, 17);
            this.lblComponentName.Margin = new System.Windows.Forms.Padding(0);
            this.lblComponentName.Name = "lblComponentName";
            this.lblComponentName.Size = new System.Drawing.Size(308, 44);
            this.lblComponentName.TabIndex = 13;
            this.lblComponentName.Text = "<Server && Client>";
            // 
            // ComponentInstallationBlock
            // 
            this.Controls.Add(this.borderedPanel1);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ComponentInstallationBlock";
            this.Size = new System.Drawing.Size(695, 60);
            this.Load += new System.EventHandler(this.ComponentInstallationBlock_Load);
            this.borderedPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbHelp)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbInstall)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbRepair)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbRemove)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private TaskCentre_Installer_Console.Controls.BorderedPanel borderedPanel1;
        private TaskCentre_Installer_Console.UI.Controls.ColouredLabel lblComponentName;
        private TaskCentre_Installer_Console.UI.Controls.DoubleBufferedFlowLayoutPanel flowLayoutPanel1;
        private TaskCentre_Installer_Console.UI.Controls.CustomPictureBox pbInstall;
        private TaskCentre_Installer_Console.UI.Controls.CustomPictureBox pbRepair;
        private TaskCentre_Installer_Console.UI.Controls.CustomPictureBox pbRemove;
        private TaskCentre_Installer_Console.UI.Controls.CustomPictureBox pbHelp;
        private TaskCentre_Installer_Console.UI.Controls.ColouredLabel lblInstall;
        private TaskCentre_Installer_Console.UI.Controls.ColouredLabel lblRepair;
        private TaskCentre_Installer_Console.UI.Controls.ColouredLabel lblRemove;
    }
}
