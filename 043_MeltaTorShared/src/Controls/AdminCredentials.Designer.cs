using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using MeltaTor.Shared.Properties;

namespace MeltaTor.Shared.Controls
{
    partial class AdminCredentials
    {
        private IContainer components = null;

        private Label lblUsername;
        private Label lblPassword;
        private TableLayoutPanel credentialsLayout;
        private TableLayoutPanel buttonsLayout;
        private TCLabel lblHint;
        private TextBox txtPassword;
        private TextBox txtUsername;
        private TCButton btnOK;
        private TCButton btnCancel;
        private GroupBox gprLine;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AdminCredentials));
            this.lblUsername = new Label();
            this.lblPassword = new Label();
            this.credentialsLayout = new TableLayoutPanel();
            this.txtUsername = new TextBox();
            this.txtPassword = new TextBox();
            this.buttonsLayout = new TableLayoutPanel();
            this.btnOK = new TCButton();
            this.btnCancel = new TCButton();
            this.lblHint = new TCLabel();
            this.gprLine = new GroupBox();
            this.credentialsLayout.SuspendLayout();
            this.buttonsLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblUsername
            // 
            this.lblUsername.Anchor = AnchorStyles.Left;
            this.lblUsername.AutoSize = true;
            this.lblUsername.Location = new Point(3, 7);
            this.lblUsername.Name = "lblUsername";
            this.lblUsername.Size = new Size(39, 15);
            this.lblUsername.TabIndex = 2;
            this.lblUsername.Text = "Login:";
            // 
            // lblPassword
            // 
            this.lblPassword.Anchor = AnchorStyles.Left;
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new Point(3, 37);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new Size(60, 15);
            this.lblPassword.TabIndex = 4;
            this.lblPassword.Text = "Password:";
            // 
            // credentialsLayout
            // 
            this.credentialsLayout.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.credentialsLayout.ColumnCount = 3;
            this.credentialsLayout.ColumnStyles.Add(new ColumnStyle());
            this.credentialsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 5F));
            this.credentialsLayout.ColumnStyles.Add(new ColumnStyle());
            this.credentialsLayout.Controls.Add(this.lblUsername, 0, 0);
            this.credentialsLayout.Controls.Add(this.lblPassword, 0, 1);
            this.credentialsLayout.Controls.Add(this.txtUsername, 2, 0);
            this.credentialsLayout.Controls.Add(this.txtPassword, 2, 1);
            this.credentialsLayout.Location = new Point(12, 53);
            this.credentialsLayout.Name = "credentialsLayout";
            this.credentialsLayout.RowCount = 2;
            this.credentialsLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
            this.credentialsLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
            this.credentialsLayout.Size = new Size(328, 60);
            this.credentialsLayout.TabIndex = 6;
            // 
            // txtUsername
            // 
            this.txtUsername.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtUsername.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtUsername.Location = new Point(74, 3);
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.Size = new Size(251, 20);
            this.txtUsername.TabIndex = 1;
            // 
            // txtPassword
            // 
            this.txtPassword.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.txtPassword.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtPassword.Location = new Point(74, 34);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new Size(251, 20);
            this.txtPassword.TabIndex = 3;
            this.txtPassword.UseSystemPasswordChar = true;
            // 
            // buttonsLayout
            // 
            this.buttonsLayout.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.buttonsLayout.ColumnCount = 3;
            this.buttonsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.buttonsLayout.ColumnStyles.Add(new ColumnStyle());
            this.buttonsLayout.ColumnStyles.Add(new ColumnStyle());
            this.buttonsLayout.Controls.Add(this.btnOK, 1, 0);
            this.buttonsLayout.Controls.Add(this.btnCancel, 2, 0);
            this.buttonsLayout.Location = new Point(12, 137);
            this.buttonsLayout.Name = "buttonsLayout";
            this.buttonsLayout.RowCount = 2;
            this.buttonsLayout.RowStyles.Add(new RowStyle());
            this.buttonsLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 46F));
            this.buttonsLayout.Size = new Size(328, 39);
            this.buttonsLayout.TabIndex = 7;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnOK.BackgroundImage = Resources.OKArtboard_1mdpi;
            this.btnOK.BackgroundImageLayout = ImageLayout.Stretch;
            this.btnOK.FlatAppearance.BorderSize = 0;
            this.btnOK.FlatStyle = FlatStyle.Flat;
            this.btnOK.Location = new Point(151, 3);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(84, 23);
            this.btnOK.TabIndex = 9;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click_1);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Right;
            this.btnCancel.BackgroundImage = Resources.cancel_closeArtboard_1mdpi;
            this.btnCancel.BackgroundImageLayout = ImageLayout.Stretch;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.FlatAppearance.BorderSize = 0;
            this.btnCancel.FlatStyle = FlatStyle.Flat;
            this.btnCancel.Location = new Point(241, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(84, 23);
            this.btnCancel.TabIndex = 10;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // lblHint
            // 
            this.lblHint.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblHint.Location = new Point(12, 10);
            this.lblHint.Name = "lblHint";
            this.lblHint.Size = new Size(328, 39);
            this.lblHint.TabIndex = 8;
            // 
            // gprLine
            // 
            this.gprLine.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.gprLine.Location = new Point(12, 126);
            this.gprLine.Name = "gprLine";
            this.gprLine.Size = new Size(328, 2);
            this.gprLine.TabIndex = 10;
            this.gprLine.TabStop = false;
            // 
            // AdminCredentials
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(348, 176);
            this.Controls.Add(this.gprLine);
            this.Controls.Add(this.lblHint);
            this.Controls.Add(this.buttonsLayout);
            this.Controls.Add(this.credentialsLayout);
            this.Font = new Font("Open Sans", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximumSize = new Size(1000, 215);
            this.MinimumSize = new Size(346, 215);
            this.Name = "AdminCredentials";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.AdminCredentials_Load);
            this.Shown += new System.EventHandler(this.AdminCredentials_Shown);
            this.credentialsLayout.ResumeLayout(false);
            this.credentialsLayout.PerformLayout();
            this.buttonsLayout.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
