namespace MeltaTor.AddIns.Crystal.Modules
{
	public class RunCrystalReportUI : RunCrystalReportUIBase
	{
		private global::System.ComponentModel.IContainer components;

		private global::System.Windows.Forms.Label lblTitle;

		private global::System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

		private global::System.Windows.Forms.Label lblCrystalRunInstalled;

		private global::System.Windows.Forms.Label lblVersion;

		private global::System.Windows.Forms.Panel panel2;

		public global::System.Windows.Forms.Label lblNET;

		private global::System.Windows.Forms.Panel panel1;

		public global::System.Windows.Forms.Label lblNETNotInst;

		private global::System.Windows.Forms.Label lblProductInstStatus;

		public RunCrystalReportUI()
		{
			InitializeComponent();
			SetLanguage();
		}

		private void SetLanguage()
		{
			lblNETNotInst.Text = global::MeltaTor.Shared.Helpers.ResourceAddInHelper.GetStringDefault(704u, "<Not Installed>");
			lblTitle.Text = global::MeltaTor.Shared.Helpers.ResourceAddInHelper.GetStringDefault(700u, "<Run Crystal Report>");
			lblNET.Text = global::MeltaTor.Shared.Helpers.ResourceAddInHelper.GetStringDefault(703u, "<Installed>");
			lblCrystalRunInstalled.Text = global::MeltaTor.Shared.Helpers.ResourceAddInHelper.GetStringDefault(705u, "<Crystal Reports Runtime>");
			lblProductInstStatus.Text = global::MeltaTor.Shared.Helpers.ResourceAddInHelper.GetStringDefault(716u, "<Products Installed>");
			lblVersion.Text = "<Version>";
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
			lblTitle = new global::System.Windows.Forms.Label();
			lblNET = new global::System.Windows.Forms.Label();
			tableLayoutPanel1 = new global::System.Windows.Forms.TableLayoutPanel();
			panel1 = new global::System.Windows.Forms.Panel();
			lblNETNotInst = new global::System.Windows.Forms.Label();
			lblProductInstStatus = new global::System.Windows.Forms.Label();
			lblVersion = new global::System.Windows.Forms.Label();
			lblCrystalRunInstalled = new global::System.Windows.Forms.Label();
			panel2 = new global::System.Windows.Forms.Panel();
			((global::System.ComponentModel.ISupportInitialize)base.bindingSource).BeginInit();
			tableLayoutPanel1.SuspendLayout();
			panel1.SuspendLayout();
			panel2.SuspendLayout();
			SuspendLayout();
			lblTitle.AutoSize = true;
			lblTitle.Location = new global::System.Drawing.Point(15, 9);
			lblTitle.Name = "lblTitle";
			lblTitle.Size = new global::System.Drawing.Size(108, 13);
			lblTitle.TabIndex = 0;
			lblTitle.Text = "<Run Crystal Report>";
			lblNET.Anchor = global::System.Windows.Forms.AnchorStyles.Left;
			lblNET.DataBindings.Add(new global::System.Windows.Forms.Binding("Visible", base.bindingSource, "IsCrystalInstalled", true));
			lblNET.Location = new global::System.Drawing.Point(3, -1);
			lblNET.Name = "lblNET";
			lblNET.Size = new global::System.Drawing.Size(86, 14);
			lblNET.TabIndex = 5;
			lblNET.Text = "<Installed>";
			lblNET.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
			tableLayoutPanel1.ColumnCount = 5;
			tableLayoutPanel1.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Absolute, 180f));
			tableLayoutPanel1.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Absolute, 8f));
			tableLayoutPanel1.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle());
			tableLayoutPanel1.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Absolute, 8f));
			tableLayoutPanel1.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Absolute, 126f));
			tableLayoutPanel1.Controls.Add(panel1, 2, 2);
			tableLayoutPanel1.Controls.Add(lblProductInstStatus, 0, 0);
			tableLayoutPanel1.Controls.Add(lblVersion, 4, 2);
			tableLayoutPanel1.Controls.Add(lblCrystalRunInstalled, 0, 2);
			tableLayoutPanel1.Dock = global::System.Windows.Forms.DockStyle.Fill;
			tableLayoutPanel1.Location = new global::System.Drawing.Point(0, 0);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 5;
			tableLayoutPanel1.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
			tableLayoutPanel1.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 10f));
			tableLayoutPanel1.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 20f));
			tableLayoutPanel1.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 20f));
			tableLayoutPanel1.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
			tableLayoutPanel1.Size = new global::System.Drawing.Size(377, 239);
			tableLayoutPanel1.TabIndex = 7;
			panel1.Controls.Add(lblNET);
			panel1.Controls.Add(lblNETNotInst);
			panel1.Dock = global::System.Windows.Forms.DockStyle.Fill;
			panel1.Location = new global::System.Drawing.Point(191, 26);
			panel1.Name = "panel1";
			panel1.Size = new global::System.Drawing.Size(86, 14);
			panel1.TabIndex = 7;
			lblNETNotInst.Anchor = global::System.Windows.Forms.AnchorStyles.Left;
			lblNETNotInst.Location = new global::System.Drawing.Point(0, 0);
			lblNETNotInst.Name = "lblNETNotInst";
			lblNETNotInst.Size = new global::System.Drawing.Size(86, 14);
			lblNETNotInst.TabIndex = 9;
			lblNETNotInst.Text = "<Not installed>";
			lblNETNotInst.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
			lblProductInstStatus.Anchor = global::System.Windows.Forms.AnchorStyles.Left;
			lblProductInstStatus.AutoSize = true;
			lblProductInstStatus.Location = new global::System.Drawing.Point(3, 0);
			lblProductInstStatus.Name = "lblProductInstStatus";
			lblProductInstStatus.Size = new global::System.Drawing.Size(142, 13);
			lblProductInstStatus.TabIndex = 9;
			lblProductInstStatus.Text = "<Product Installation Status>";
			lblProductInstStatus.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
			lblVersion.Anchor = global::System.Windows.Forms.AnchorStyles.Left;
			lblVersion.AutoSize = true;
			lblVersion.DataBindings.Add(new global::System.Windows.Forms.Binding("Text", base.bindingSource, "VisibleNETRuntimeVersion", true));
			lblVersion.Location = new global::System.Drawing.Point(291, 26);
			lblVersion.Name = "lblVersion";
			lblVersion.Size = new global::System.Drawing.Size(54, 13);
			lblVersion.TabIndex = 6;
			lblVersion.Text = "<Version>";
			lblVersion.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
			lblCrystalRunInstalled.Anchor = global::System.Windows.Forms.AnchorStyles.Left;
			lblCrystalRunInstalled.AutoSize = true;
			lblCrystalRunInstalled.Location = new global::System.Drawing.Point(3, 26);
			lblCrystalRunInstalled.Name = "lblCrystalRunInstalled";
			lblCrystalRunInstalled.Padding = new global::System.Windows.Forms.Padding(10, 0, 0, 0);
			lblCrystalRunInstalled.Size = new global::System.Drawing.Size(151, 13);
			lblCrystalRunInstalled.TabIndex = 3;
			lblCrystalRunInstalled.Text = "<Crystal Reports .NET API:>";
			lblCrystalRunInstalled.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
			panel2.Anchor = global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Right;
			panel2.AutoSize = true;
			panel2.Controls.Add(tableLayoutPanel1);
			panel2.Location = new global::System.Drawing.Point(25, 35);
			panel2.Name = "panel2";
			panel2.Size = new global::System.Drawing.Size(377, 239);
			panel2.TabIndex = 8;
			base.AutoScaleDimensions = new global::System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
			base.Controls.Add(panel2);
			base.Controls.Add(lblTitle);
			base.Name = "RunCrystalReportUI";
			base.Size = new global::System.Drawing.Size(439, 314);
			((global::System.ComponentModel.ISupportInitialize)base.bindingSource).EndInit();
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel1.PerformLayout();
			panel1.ResumeLayout(false);
			panel2.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
