namespace TaskCentre_Installer_Console.Controls
{
    partial class InstallationStatusIndicator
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

        private void InitializeComponent()
        {
            this.lblStatusText = new TaskCentre_Installer_Console.UI.Controls.ColouredLabel();
            this.pbImage = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
            this.SuspendLayout();
            // 
            // lblStatusText
            // 
            this.lblStatusText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblStatusText.AutoSize = true;
            this.lblStatusText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStatusText.ForeColor = System.Drawing.Color.White;
            this.lblStatusText.Location = new System.Drawing.Point(24, 45);
            this.lblStatusText.Name = "lblStatusText";
            this.lblStatusText.Size = new System.Drawing.Size(34, 13);
            this.lblStatusText.TabIndex = 1;
            this.lblStatusText.Text = "Install";
            // 
            // pbImage
            // 
            this.pbImage.Location = new System.Drawing.Point(14, 3);
            this.pbImage.Name = "pbImage";
            this.pbImage.Size = new System.Drawing.Size(59, 39);
            this.pbImage.TabIndex = 2;
            this.pbImage.TabStop = false;
            // 
            // InstallationStatusIndicator
            // 
            this.BackColor = System.Drawing.Color.FromArgb(142, 185, 219);
            this.Controls.Add(this.pbImage);
            this.Controls.Add(this.lblStatusText);
            this.Name = "InstallationStatusIndicator";
            this.Size = new System.Drawing.Size(88, 60);
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private TaskCentre_Installer_Console.UI.Controls.ColouredLabel lblStatusText;
        private System.Windows.Forms.PictureBox pbImage;
    }
}
