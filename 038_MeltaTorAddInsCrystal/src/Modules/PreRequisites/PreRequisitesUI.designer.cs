using System;
using System.Windows.Forms;
using MeltaTor.Shared.Controls;
using MeltaTor.Shared.Delegates;
using MeltaTor.Shared.Helpers;

namespace MeltaTor.AddIns.Crystal.Modules.PreRequisites
{
	public class PreRequisitesUI : PreRequisitesUIBase
	{
		private global::System.ComponentModel.IContainer components;

		private global::MeltaTor.Shared.Controls.PreRequisite preRequisite2;

		private global::MeltaTor.Shared.Controls.PreRequisite preRequisite1;

		public PreRequisitesUI()
		{
			InitializeComponent();
		}

		private void SetLanguage()
		{
			Storage storage2 = (Storage)base._component.Storage;
			preRequisite1.PreName = ResourceSharedHelper.OperatingSystem;
			preRequisite1.PreDesc = ResourceSharedHelper.FormatOS(new string[] { ResourceSharedHelper.Win2012, ResourceSharedHelper.Win2012R264, ResourceSharedHelper.Win201664, ResourceSharedHelper.Win201964, ResourceSharedHelper.Win8164, ResourceSharedHelper.Win1064 });
			preRequisite2.PreName = ResourceAddInHelper.GetStringDefault(719u, "<Valid Crystal Runtime libraries check>");
			preRequisite2.PreDesc = ResourceAddInHelper.GetStringDefault(720u, "<Check that V13.0.26 of the Crystal Reports Runtimes is installed>");
			if (storage2.CanInstallBuiltinRuntime || storage2.Is46SR1Aor47BuiltInRuntimeInstalled || storage2.Is48or48U1BuiltInRuntimeInstalled || storage2.Is49BuiltInRuntimeInstalled)
			{
				preRequisite2.PreDesc = ResourceAddInHelper.GetStringDefault(743u, "<V13.0.26 of the Crystal Reports Runtimes should be installed here using the ‘Install’ button.>");
			}
			if (storage2.Is46BuiltInRuntimeInstalled)
			{
				preRequisite2.PreDesc = ResourceAddInHelper.GetStringDefault(744u, "<V13.0.26 of the Crystal Reports Runtimes should be installed here using the ‘Install’ button. This will install in addition to any existing runtime versions you may have on your system.>");
			}
			if (storage2.IsCrystalRuntime13Installed && !storage2.Is46SR1Aor47BuiltInRuntimeInstalled && !storage2.Is48or48U1BuiltInRuntimeInstalled && !storage2.Is49BuiltInRuntimeInstalled && !storage2.IsBuiltInRuntimeInstalled)
			{
				if (storage2.IsCrystalRuntime13NewerThanSupportedInstalled)
				{
					preRequisite2.PreDesc = ResourceAddInHelper.GetStringDefault(746u, "<V13.0.26 of the Crystal Reports Runtime is required. A later version is detected on your machine. If any issues are encountered with the operation of the Run Crystal Reports Tool, please contact your System Administrator.>");
				}
				else
				{
					preRequisite2.PreDesc = ResourceAddInHelper.GetStringDefault(745u, "<V13.0.26 of the Crystal Reports Runtimes is required. An earlier version is detected on your machine. Upgrade to V13.0.26 is recommended to ensure you have the latest supported version. Please check with your System Administrator.>");
				}
			}
			if (storage2.IsBuiltInRuntimeInstalled || storage2.IsCurrentCrystalRuntimeInstalled)
			{
				preRequisite2.PreDesc = ResourceAddInHelper.GetStringDefault(720u, "<Check that V13.0.26 of the Crystal Reports Runtimes is installed>");
			}
			preRequisite2.ActionCaption = ResourceAddInHelper.GetStringDefault(718u, "<Install>");
			preRequisite2.AlternativeActionCaption = ResourceAddInHelper.GetStringDefault(726u, "<Uninstall>");
			preRequisite1.UpdateView();
			preRequisite2.UpdateView();
		}

		private void preRequisite2_ActionClickedEvent()
		{
			try
			{
				if (((Storage)base._component.Storage).IsBuiltInRuntimeInstalled)
				{
					base._component.UninstallBuiltinRuntime();
				}
				else
				{
					base._component.InstallBuiltinRuntime();
				}
			}
			catch (global::System.Exception ex)
			{
				TraceHelper.Error(ex.Message);
				MessageBox.Show(ex.Message, ResourceAddInHelper.GetStringDefault(700u, "<Run Crystal Report>"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void bindingSource_CurrentChanged(object sender, global::System.EventArgs e)
		{
			SetLanguage();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			preRequisite1 = new global::MeltaTor.Shared.Controls.PreRequisite();
			preRequisite2 = new global::MeltaTor.Shared.Controls.PreRequisite();
			base.preRequisites.SuspendLayout();
			((global::System.ComponentModel.ISupportInitialize)base.bindingSource).BeginInit();
			SuspendLayout();
			base.preRequisites.Controls.Add(preRequisite1);
			base.preRequisites.Controls.Add(preRequisite2);
			base.preRequisites.PreReqs = new MeltaTor.Shared.Controls.PreRequisite[2] { preRequisite1, preRequisite2 };
			base.bindingSource.CurrentChanged += new global::System.EventHandler(bindingSource_CurrentChanged);
			preRequisite1.ActionCaption = "";
			preRequisite1.ActionImage = MeltaTor.Shared.Enums.ActionButtonImagesEnum.None;
			preRequisite1.ActionNotVisible = true;
			preRequisite1.ActionVisible = false;
			preRequisite1.Active = true;
			preRequisite1.AlternativeActionCaption = "";
			preRequisite1.AlternativeActionView = true;
			preRequisite1.Anchor = global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Right;
			preRequisite1.BackColor = global::System.Drawing.Color.White;
			preRequisite1.ContentMode = global::MeltaTor.Shared.Controls.ContentModePreReq.ErrorAndAlternative;
			preRequisite1.DataBindings.Add(new global::System.Windows.Forms.Binding("NotWarning", base.bindingSource, "IsValidOS", formattingEnabled: true, global::System.Windows.Forms.DataSourceUpdateMode.Never));
			preRequisite1.IconType = global::MeltaTor.Shared.Controls.PreReqIconType.TikOK;
			preRequisite1.IconTypeStop = false;
			preRequisite1.Location = new global::System.Drawing.Point(0, 0);
			preRequisite1.MinimumSize = new global::System.Drawing.Size(100, 0);
			preRequisite1.Name = "preRequisite1";
			preRequisite1.NotActive = false;
			preRequisite1.NotWarning = false;
			preRequisite1.PreDesc = "";
			preRequisite1.PreName = "<Windows XP, Windows 2003 or newer>";
			preRequisite1.PreRequisites = base.preRequisites;
			preRequisite1.Size = new global::System.Drawing.Size(356, 243);
			preRequisite1.TabIndex = 0;
			preRequisite1.Warning = true;
			preRequisite2.ActionCaption = "<Install>";
			preRequisite2.ActionImage = MeltaTor.Shared.Enums.ActionButtonImagesEnum.Install;
			preRequisite2.ActionNotVisible = true;
			preRequisite2.ActionVisible = false;
			preRequisite2.Active = true;
			preRequisite2.AlternativeActionCaption = "<Uninstall>";
			preRequisite2.AlternativeActionView = false;
			preRequisite2.Anchor = global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Right;
			preRequisite2.BackColor = global::System.Drawing.Color.White;
			preRequisite2.ContentMode = global::MeltaTor.Shared.Controls.ContentModePreReq.ErrorAndAlternative;
			preRequisite2.DataBindings.Add(new global::System.Windows.Forms.Binding("AlternativeActionView", base.bindingSource, "CanUninstallBuiltinRuntime", formattingEnabled: true, global::System.Windows.Forms.DataSourceUpdateMode.Never));
			preRequisite2.DataBindings.Add(new global::System.Windows.Forms.Binding("Warning", base.bindingSource, "IsNoRuntimeInstalled", formattingEnabled: true, global::System.Windows.Forms.DataSourceUpdateMode.Never));
			preRequisite2.DataBindings.Add(new global::System.Windows.Forms.Binding("ActionVisible", base.bindingSource, "DisplayBuiltinRuntimeAction", formattingEnabled: true, global::System.Windows.Forms.DataSourceUpdateMode.Never));
			preRequisite2.IconType = global::MeltaTor.Shared.Controls.PreReqIconType.IconError;
			preRequisite2.IconTypeStop = true;
			preRequisite2.Location = new global::System.Drawing.Point(0, 0);
			preRequisite2.MinimumSize = new global::System.Drawing.Size(100, 0);
			preRequisite2.Name = "preRequisite2";
			preRequisite2.NotActive = false;
			preRequisite2.NotWarning = false;
			preRequisite2.PreDesc = "<Crystal Runtime libraries>";
			preRequisite2.PreName = "<The Crystal Runtime libraries were not found on the machine and they are required for this tool to function properly>";
			preRequisite2.PreRequisites = base.preRequisites;
			preRequisite2.Size = new global::System.Drawing.Size(356, 243);
			preRequisite2.TabIndex = 1;
			preRequisite2.Warning = true;
			preRequisite2.ActionClickedEvent += new MeltaTor.Shared.Delegates.Proc(preRequisite2_ActionClickedEvent);
			base.AutoScaleDimensions = new global::System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
			base.Name = "PreRequisitesUI";
			base.preRequisites.ResumeLayout(false);
			((global::System.ComponentModel.ISupportInitialize)base.bindingSource).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
