namespace Tool
{
    partial class ConfigForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.returnModeOptions = new System.Windows.Forms.GroupBox();
            this.rbModeBoth = new System.Windows.Forms.RadioButton();
            this.rbModeName = new System.Windows.Forms.RadioButton();
            this.rbModeId = new System.Windows.Forms.RadioButton();
            this.configTabControl.SuspendLayout();
            this.optionsTab.SuspendLayout();
            this.mappingTab.SuspendLayout();
            this.returnModeOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // generalTab
            // 
            this.generalTab.UseVisualStyleBackColor = false;
            // 
            // optionsTab
            // 
            this.optionsTab.Controls.Add(this.returnModeOptions);
            this.optionsTab.UseVisualStyleBackColor = false;
            this.optionsTab.Controls.SetChildIndex(this.returnModeOptions, 0);
            // 
            // mappingTab
            // 
            this.mappingTab.UseVisualStyleBackColor = false;
            // 
            // returnModeOptions
            // 
            this.returnModeOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.returnModeOptions.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.returnModeOptions.Controls.Add(this.rbModeBoth);
            this.returnModeOptions.Controls.Add(this.rbModeName);
            this.returnModeOptions.Controls.Add(this.rbModeId);
            this.returnModeOptions.Location = new System.Drawing.Point(12, 249);
            this.returnModeOptions.Name = "returnModeOptions";
            this.returnModeOptions.Size = new System.Drawing.Size(633, 99);
            this.returnModeOptions.TabIndex = 3;
            this.returnModeOptions.TabStop = false;
            this.returnModeOptions.Text = "References return mode:";
            // 
            // rbModeBoth
            // 
            this.rbModeBoth.AutoSize = true;
            this.rbModeBoth.Location = new System.Drawing.Point(7, 68);
            this.rbModeBoth.Name = "rbModeBoth";
            this.rbModeBoth.Size = new System.Drawing.Size(47, 17);
            this.rbModeBoth.TabIndex = 2;
            this.rbModeBoth.Text = "Both";
            this.rbModeBoth.UseVisualStyleBackColor = true;
            // 
            // rbModeName
            // 
            this.rbModeName.AutoSize = true;
            this.rbModeName.Location = new System.Drawing.Point(7, 44);
            this.rbModeName.Name = "rbModeName";
            this.rbModeName.Size = new System.Drawing.Size(107, 17);
            this.rbModeName.TabIndex = 1;
            this.rbModeName.Text = "Only Name/Code";
            this.rbModeName.UseVisualStyleBackColor = true;
            // 
            // rbModeId
            // 
            this.rbModeId.AutoSize = true;
            this.rbModeId.Checked = true;
            this.rbModeId.Location = new System.Drawing.Point(7, 20);
            this.rbModeId.Name = "rbModeId";
            this.rbModeId.Size = new System.Drawing.Size(60, 17);
            this.rbModeId.TabIndex = 0;
            this.rbModeId.TabStop = true;
            this.rbModeId.Text = "Only ID";
            this.rbModeId.UseVisualStyleBackColor = true;
            // 
            // ConfigForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(692, 596);
            this.Name = "ConfigForm";
            this.RefreshSchemaButtonVisible = true;
            this.Text = "Step Configuration";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.ConfigForm_HelpButtonClicked);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ConfigForm_HelpRequested);
            this.configTabControl.ResumeLayout(false);
            this.optionsTab.ResumeLayout(false);
            this.mappingTab.ResumeLayout(false);
            this.mappingTab.PerformLayout();
            this.returnModeOptions.ResumeLayout(false);
            this.returnModeOptions.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox returnModeOptions;
        private System.Windows.Forms.RadioButton rbModeBoth;
        private System.Windows.Forms.RadioButton rbModeName;
        private System.Windows.Forms.RadioButton rbModeId;
    }
}
