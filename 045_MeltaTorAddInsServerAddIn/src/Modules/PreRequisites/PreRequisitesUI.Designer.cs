namespace MeltaTor.AddIns.ServerAddIn.Modules.PreRequisites
{
    partial class PreRequisitesUI
    {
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.preReqOS = new MeltaTor.Shared.Controls.PreRequisite();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // preRequisites
            // 
            this.preRequisites.Controls.Add(this.preReqOS);
            this.preRequisites.PreReqs = new MeltaTor.Shared.Controls.PreRequisite[] {
        this.preReqOS};
            // 
            // preReqOS
            // 
            this.preReqOS.ActionCaption = null;
            this.preReqOS.ActionVisible = false;
            this.preReqOS.Active = true;
            this.preReqOS.AlternativeActionCaption = null;
            this.preReqOS.AlternativeActionView = false;
            this.preReqOS.BackColor = System.Drawing.Color.White;
            this.preReqOS.ContentMode = MeltaTor.Shared.Controls.ContentModePreReq.Description;
            this.preReqOS.DataBindings.Add(new System.Windows.Forms.Binding("Warning", this.bindingSource, "IsInvalidOperatingSystemInstalled", true));
            this.preReqOS.IconType = MeltaTor.Shared.Controls.PreReqIconType.Pass;
            this.preReqOS.Location = new System.Drawing.Point(0, 0);
            this.preReqOS.MinimumSize = new System.Drawing.Size(100, 0);
            this.preReqOS.Name = "preReqOS";
            this.preReqOS.NotActive = false;
            this.preReqOS.NotWarning = true;
            this.preReqOS.PreDesc = "<Operating System>";
            this.preReqOS.PreName = "<Supported>";
            this.preReqOS.PreRequisites = this.preRequisites;
            this.preReqOS.Size = new System.Drawing.Size(356, 243);
            this.preReqOS.TabIndex = 0;
            this.preReqOS.Warning = false;
            // 
            // PreRequisitesUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "PreRequisitesUI";
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private MeltaTor.Shared.Controls.PreRequisite preReqOS;
    }
}
