using MeltaTor.Shared.Controls;



namespace MeltaTor.AddIns.SmsToolAddin.Modules.PreRequisites
{
    partial class PreRequisitesUI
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.preRequisiteHostName = new MeltaTor.Shared.Controls.PreRequisite();
            this.preRequisiteMSMQHTTP = new MeltaTor.Shared.Controls.PreRequisite();
            this.preRequisiteMSMQService = new MeltaTor.Shared.Controls.PreRequisite();
            this.preRequisiteMSMQTriggers = new MeltaTor.Shared.Controls.PreRequisite();
            this.preRequisites.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // preRequisites
            // 
            this.preRequisites.Controls.Add(this.preRequisiteHostName);
            this.preRequisites.Controls.Add(this.preRequisiteMSMQService);
            this.preRequisites.Controls.Add(this.preRequisiteMSMQHTTP);
            this.preRequisites.Controls.Add(this.preRequisiteMSMQTriggers);
            this.preRequisites.PreReqs = new MeltaTor.Shared.Controls.PreRequisite[] {
        this.preRequisiteHostName,
        this.preRequisiteMSMQService,
        this.preRequisiteMSMQHTTP,
        this.preRequisiteMSMQTriggers};
            // 
            // bindingSource
            // 
            this.bindingSource.CurrentChanged += new System.EventHandler(this.bindingSource_CurrentChanged);
            // 
            // preRequisiteHostName
            // 
            this.preRequisiteHostName.ActionNotVisible = true;
            this.preRequisiteHostName.Active = true;
            this.preRequisiteHostName.BackColor = System.Drawing.Color.White;
            this.preRequisiteHostName.ContentMode = MeltaTor.Shared.Controls.ContentModePreReq.MultiLine;
            this.preRequisiteHostName.DataBindings.Add(new System.Windows.Forms.Binding("IconTypeStop", this.bindingSource, "HostNameTooLong", true));
            this.preRequisiteHostName.DataBindings.Add(new System.Windows.Forms.Binding("Warning", this.bindingSource, "HostNameTooLong", true));
            this.preRequisiteHostName.IconType = MeltaTor.Shared.Controls.PreReqIconType.WarningOrStop;
            this.preRequisiteHostName.IconTypeStop = true;
            this.preRequisiteHostName.Location = new System.Drawing.Point(0, 0);
            this.preRequisiteHostName.MinimumSize = new System.Drawing.Size(100, 0);
            this.preRequisiteHostName.Name = "preRequisiteHostName";
            this.preRequisiteHostName.NotActive = false;
            this.preRequisiteHostName.NotWarning = false;
            this.preRequisiteHostName.PreDesc = "<The length of the hostname section of the DNS name must be 15 characters or less" +
    ".>";
            this.preRequisiteHostName.PreName = "<DNS Hostname Check>";
            this.preRequisiteHostName.PreRequisites = this.preRequisites;
            this.preRequisiteHostName.Size = new System.Drawing.Size(402, 91);
            this.preRequisiteHostName.TabIndex = 0;
            this.preRequisiteHostName.Warning = true;
            // 
            // preRequisiteMSMQHTTP
            // 
            this.preRequisiteMSMQHTTP.ActionCaption = "Install";
            this.preRequisiteMSMQHTTP.ActionImage = MeltaTor.Shared.Enums.ActionButtonImagesEnum.Config;
            this.preRequisiteMSMQHTTP.ActionNotVisible = false;
            this.preRequisiteMSMQHTTP.ActionVisible = true;
            this.preRequisiteMSMQHTTP.Active = true;
            this.preRequisiteMSMQHTTP.AlternativeActionCaption = null;
            this.preRequisiteMSMQHTTP.AlternativeActionView = false;
            this.preRequisiteMSMQHTTP.BackColor = System.Drawing.Color.White;
            this.preRequisiteMSMQHTTP.ContentMode = MeltaTor.Shared.Controls.ContentModePreReq.MultiLine;
            this.preRequisiteMSMQHTTP.DataBindings.Add(new System.Windows.Forms.Binding("ActionVisible", this.bindingSource, "RequiresMSMQHTTPInstallation", true));
            this.preRequisiteMSMQHTTP.DataBindings.Add(new System.Windows.Forms.Binding("IconTypeStop", this.bindingSource, "RequiresMSMQHTTPInstallation", true));
            this.preRequisiteMSMQHTTP.DataBindings.Add(new System.Windows.Forms.Binding("Warning", this.bindingSource, "RequiresMSMQHTTPInstallation", true));
            this.preRequisiteMSMQHTTP.DataBindings.Add(new System.Windows.Forms.Binding("Active", this.bindingSource, "HostNameValid", true));
            this.preRequisiteMSMQHTTP.IconType = MeltaTor.Shared.Controls.PreReqIconType.WarningOrStop;
            this.preRequisiteMSMQHTTP.IconTypeStop = true;
            this.preRequisiteMSMQHTTP.Location = new System.Drawing.Point(0, 0);
            this.preRequisiteMSMQHTTP.MinimumSize = new System.Drawing.Size(100, 0);
            this.preRequisiteMSMQHTTP.Name = "preRequisiteMSMQHTTP";
            this.preRequisiteMSMQHTTP.NotActive = false;
            this.preRequisiteMSMQHTTP.NotWarning = true;
            this.preRequisiteMSMQHTTP.PreDesc = "<MSMQ Windows feature is required for the GCI SMS provider. You can install it us" +
    "ing the button below>";
            this.preRequisiteMSMQHTTP.PreName = "<MSMQ Windows feature detection>";
            this.preRequisiteMSMQHTTP.PreRequisites = this.preRequisites;
            this.preRequisiteMSMQHTTP.Size = new System.Drawing.Size(402, 91);
            this.preRequisiteMSMQHTTP.TabIndex = 0;
            this.preRequisiteMSMQHTTP.Warning = false;
            this.preRequisiteMSMQHTTP.ActionClickedEvent += new MeltaTor.Shared.Delegates.Proc(this.preRequisiteMSMQHTTP_ActionClickedEvent);
            // 
            // preRequisiteMSMQService
            // 
            this.preRequisiteMSMQService.ActionCaption = "Install";
            this.preRequisiteMSMQService.ActionImage = MeltaTor.Shared.Enums.ActionButtonImagesEnum.Config;
            this.preRequisiteMSMQService.ActionNotVisible = false;
            this.preRequisiteMSMQService.ActionVisible = true;
            this.preRequisiteMSMQService.Active = true;
            this.preRequisiteMSMQService.AlternativeActionCaption = null;
            this.preRequisiteMSMQService.AlternativeActionView = false;
            this.preRequisiteMSMQService.BackColor = System.Drawing.Color.White;
            this.preRequisiteMSMQService.ContentMode = MeltaTor.Shared.Controls.ContentModePreReq.MultiLine;
            this.preRequisiteMSMQService.DataBindings.Add(new System.Windows.Forms.Binding("ActionVisible", this.bindingSource, "RequiresMSMQServiceInstallation", true));
            this.preRequisiteMSMQService.DataBindings.Add(new System.Windows.Forms.Binding("IconTypeStop", this.bindingSource, "RequiresMSMQServiceInstallation", true));
            this.preRequisiteMSMQService.DataBindings.Add(new System.Windows.Forms.Binding("Warning", this.bindingSource, "RequiresMSMQServiceInstallation", true));
            this.preRequisiteMSMQService.DataBindings.Add(new System.Windows.Forms.Binding("Active", this.bindingSource, "HostNameValid", true));
            this.preRequisiteMSMQService.IconType = MeltaTor.Shared.Controls.PreReqIconType.WarningOrStop;
            this.preRequisiteMSMQService.IconTypeStop = true;
            this.preRequisiteMSMQService.Location = new System.Drawing.Point(0, 0);
            this.preRequisiteMSMQService.MinimumSize = new System.Drawing.Size(100, 0);
            this.preRequisiteMSMQService.Name = "preRequisiteMSMQService";
            this.preRequisiteMSMQService.NotActive = false;
            this.preRequisiteMSMQService.NotWarning = true;
            this.preRequisiteMSMQService.PreDesc = "<MSMQ Windows feature is required for the GCI SMS provider. You can install it us" +
    "ing the button below>";
            this.preRequisiteMSMQService.PreName = "<MSMQ Windows feature detection>";
            this.preRequisiteMSMQService.PreRequisites = this.preRequisites;
            this.preRequisiteMSMQService.Size = new System.Drawing.Size(402, 91);
            this.preRequisiteMSMQService.TabIndex = 0;
            this.preRequisiteMSMQService.Warning = false;
            this.preRequisiteMSMQService.ActionClickedEvent += new MeltaTor.Shared.Delegates.Proc(this.preRequisiteMSMQService_ActionClickedEvent);
            // 
            // preRequisiteMSMQTriggers
            // 
            this.preRequisiteMSMQTriggers.ActionCaption = "Install";
            this.preRequisiteMSMQTriggers.ActionImage = MeltaTor.Shared.Enums.ActionButtonImagesEnum.Config;
            this.preRequisiteMSMQTriggers.ActionNotVisible = false;
            this.preRequisiteMSMQTriggers.ActionVisible = true;
            this.preRequisiteMSMQTriggers.Active = true;
            this.preRequisiteMSMQTriggers.AlternativeActionCaption = "Uninstall";
            this.preRequisiteMSMQTriggers.AlternativeActionView = false;
            this.preRequisiteMSMQTriggers.BackColor = System.Drawing.Color.White;
            this.preRequisiteMSMQTriggers.ContentMode = MeltaTor.Shared.Controls.ContentModePreReq.MultiLine;
            this.preRequisiteMSMQTriggers.DataBindings.Add(new System.Windows.Forms.Binding("ActionVisible", this.bindingSource, "RequiresMSMQTriggersInstallation", true));
            this.preRequisiteMSMQTriggers.DataBindings.Add(new System.Windows.Forms.Binding("IconTypeStop", this.bindingSource, "RequiresMSMQTriggersInstallation", true));
            this.preRequisiteMSMQTriggers.DataBindings.Add(new System.Windows.Forms.Binding("Warning", this.bindingSource, "RequiresMSMQTriggersInstallation", true));
            this.preRequisiteMSMQTriggers.DataBindings.Add(new System.Windows.Forms.Binding("Active", this.bindingSource, "HostNameValid", true));
            this.preRequisiteMSMQTriggers.IconType = MeltaTor.Shared.Controls.PreReqIconType.WarningOrStop;
            this.preRequisiteMSMQTriggers.IconTypeStop = true;
            this.preRequisiteMSMQTriggers.Location = new System.Drawing.Point(0, 0);
            this.preRequisiteMSMQTriggers.MinimumSize = new System.Drawing.Size(100, 0);
            this.preRequisiteMSMQTriggers.Name = "preRequisiteMSMQTriggers";
            this.preRequisiteMSMQTriggers.NotActive = false;
            this.preRequisiteMSMQTriggers.NotWarning = true;
            this.preRequisiteMSMQTriggers.PreDesc = "<MSMQ Windows feature is required for the GCI SMS provider. You can install it us" +
    "ing the button below>";
            this.preRequisiteMSMQTriggers.PreName = "<MSMQ Windows feature detection>";
            this.preRequisiteMSMQTriggers.PreRequisites = this.preRequisites;
            this.preRequisiteMSMQTriggers.Size = new System.Drawing.Size(402, 91);
            this.preRequisiteMSMQTriggers.TabIndex = 0;
            this.preRequisiteMSMQTriggers.Warning = false;
            this.preRequisiteMSMQTriggers.ActionClickedEvent += new MeltaTor.Shared.Delegates.Proc(this.preRequisiteMSMQTriggers_ActionClickedEvent);
            // 
            // PreRequisitesUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "PreRequisitesUI";
            this.Load += new System.EventHandler(this.PreRequisitesUI_Load);
            this.preRequisites.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private MeltaTor.Shared.Controls.PreRequisite preRequisiteHostName;
        private MeltaTor.Shared.Controls.PreRequisite preRequisiteMSMQHTTP;
        private MeltaTor.Shared.Controls.PreRequisite preRequisiteMSMQTriggers;
        private MeltaTor.Shared.Controls.PreRequisite preRequisiteMSMQService;
    }
}
