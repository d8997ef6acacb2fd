/*
 * Shows a dialog that asks for a new administrator password twice and hands it back through
 * Password. The constructor builds the controls, then swaps the designer's placeholder texts for
 * localized strings. Pressing OK checks that both entries match and meet the OEM minimum length
 * before storing the value and closing with DialogResult.OK. Cancel closes with
 * DialogResult.Cancel and leaves Password unset, so callers should read Password only after an OK
 * result.
 */
namespace MeltaTor.Shared.Controls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using MeltaTor.Shared.Helpers;
    using MeltaTor.Shared.Properties;

    /// <summary>
    /// Form to set new store administrator credentials.
    /// </summary>
    public class SetCredentialsUI : TCForm
    {
        private System.ComponentModel.IContainer components;
        private Label lblPassword1;
        private Label lblPassword2;
        private TableLayoutPanel credentialsLayout;
        private TableLayoutPanel buttonsLayout;
        private TCLabel lblHint;
        private TextBox txtPassword2;
        private TextBox txtPassword1;
        private TCButton btnOK;
        private TCButton btnCancel;
        private GroupBox gprLine;

        /// <summary>
        /// Initializes a new instance of the <see cref="SetCredentialsUI"/> class.
        /// </summary>
        public SetCredentialsUI()
        {
            this.InitializeComponent();
            // These assignments must follow InitializeComponent, which writes placeholder texts
            // that would otherwise replace them.
            this.Text = ResourceCoreHelper.GetStringDefault(613U, "<Set New Store Password>");
            this.lblHint.Text = ResourceCoreHelper.GetStringDefault(575U, "<Please enter the administrator password for your new store>");
            this.lblPassword1.Text = ResourceCoreHelper.GetStringDefault(611U, "<Password:>");
            this.lblPassword2.Text = ResourceCoreHelper.GetStringDefault(612U, "<Confirm:>");
            this.btnOK.Text = ResourceSharedHelper.OK;
            this.btnCancel.Text = ResourceSharedHelper.Cancel;
        }

        /// <summary>
        /// Gets a username.
        /// </summary>
        /// <value>The username.</value>
        public string Username
        {
            get
            {
                // Nobody types the user name; it is always the administrator name from shared
                // resources.
                return ResourceSharedHelper.AdministratorName;
            }
        }

        /// <summary>
        /// Gets or sets a password.
        /// </summary>
        /// <value>The password.</value>
        public string Password { get; set; }

        /// <summary>
        /// Releases the resources used by the form.
        /// </summary>
        /// <param name="disposing">True to release managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Designer-created components are disposed only on an explicit dispose, not during
            // finalization.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Handles Cancel button click to cancel closing.
        /// </summary>
        /// <param name="sender">Button control.</param>
        /// <param name="e">Event parameters argument.</param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Load SetStoreCredentialsUI form.
        /// </summary>
        /// <param name="sender">Form window.</param>
        /// <param name="e">Event parameters.</param>
        private void SetCredentialsUI_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Validate and close password form.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">args</param>
        private void btnOK_Click_1(object sender, EventArgs e)
        {
            // The minimum is kept as an object so it can be unboxed for the comparison below and
            // passed as a format argument to the message. The unboxing cast throws unless the
            // value is a boxed int.
            object minPasswordLength = OEMHelper.MinPasswordLength;

            // The match check runs first. For example, "abc" and "abd" report a mismatch even when
            // both are also too short.
            if (this.txtPassword1.Text != this.txtPassword2.Text)
            {
                var text = ResourceCoreHelper.GetStringDefault(609U, "<The passwords specified do not match>");
                var caption = ResourceCoreHelper.GetStringDefault(630U, "<Store Password>");
                MessageBox.Show(text, caption);
                return;
            }

            // A password exactly as long as the minimum passes. With a minimum of 6, "abc" typed
            // twice shows the too-short message with 6 filled in.
            if (this.txtPassword1.Text.Length < (int)minPasswordLength)
            {
                var text = ResourceCoreHelper.GetStringDefault(610U, "<The Administrator password is too short, the minimum length is {0}>", new[]
                {
                     minPasswordLength
                });
                var caption = ResourceCoreHelper.GetStringDefault(630U, "<Store Password>");
                MessageBox.Show(text, caption);
                return;
            }

            // Both boxes hold the same text here, so taking the confirm box gives the same result.
            Password = this.txtPassword2.Text;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void SetCredentialsUI_Shown(object sender, EventArgs e)
        {
            // Focus is set in Shown rather than Load because a control cannot take focus before
            // the form is visible.
            this.txtPassword1.Focus();
        }

        /// <summary>
        /// AcceptButton lets Enter run the OK validation. CancelButton, together with the Cancel
        /// button's own DialogResult, lets Esc or a click close the dialog. Equal minimum and
        /// maximum heights allow the window to be resized only horizontally.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(SetCredentialsUI));
            this.lblPassword1 = new Label();
            this.lblPassword2 = new Label();
            this.credentialsLayout = new TableLayoutPanel();
            this.txtPassword1 = new TextBox();
            this.txtPassword2 = new TextBox();
            this.buttonsLayout = new TableLayoutPanel();
            this.btnOK = new TCButton();
            this.btnCancel = new TCButton();
            this.lblHint = new TCLabel();
            this.gprLine = new GroupBox();
            this.credentialsLayout.SuspendLayout();
            this.buttonsLayout.SuspendLayout();
            this.SuspendLayout();

            // lblPassword1
            this.lblPassword1.Anchor = AnchorStyles.Left;
            this.lblPassword1.AutoSize = true;
            this.lblPassword1.Location = new Point(3, 7);
            this.lblPassword1.Name = "lblPassword1";
            this.lblPassword1.Size = new Size(72, 15);
            this.lblPassword1.TabIndex = 2;
            this.lblPassword1.Text = "<Password:>";

            // lblPassword2
            this.lblPassword2.Anchor = AnchorStyles.Left;
            this.lblPassword2.AutoSize = true;
            this.lblPassword2.Location = new Point(3, 37);
            this.lblPassword2.Name = "lblPassword2";
            this.lblPassword2.Size = new Size(64, 15);
            this.lblPassword2.TabIndex = 4;
            this.lblPassword2.Text = "<Confirm:>";

            // credentialsLayout
            this.credentialsLayout.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.credentialsLayout.ColumnCount = 3;
            this.credentialsLayout.ColumnStyles.Add(new ColumnStyle());
            this.credentialsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 5F));
            this.credentialsLayout.ColumnStyles.Add(new ColumnStyle());
            this.credentialsLayout.Controls.Add(this.lblPassword1, 0, 0);
            this.credentialsLayout.Controls.Add(this.lblPassword2, 0, 1);
            this.credentialsLayout.Controls.Add(this.txtPassword1, 2, 0);
            this.credentialsLayout.Controls.Add(this.txtPassword2, 2, 1);
            this.credentialsLayout.Location = new Point(12, 53);
            this.credentialsLayout.Name = "credentialsLayout";
            this.credentialsLayout.RowCount = 2;
            this.credentialsLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
            this.credentialsLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
            this.credentialsLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 23F));
            this.credentialsLayout.Size = new Size(290, 60);
            this.credentialsLayout.TabIndex = 6;

            // txtPassword1
            this.txtPassword1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtPassword1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.txtPassword1.Location = new Point(86, 3);
            this.txtPassword1.Name = "txtPassword1";
            this.txtPassword1.Size = new Size(205, 20);
            this.txtPassword1.TabIndex = 1;
            this.txtPassword1.UseSystemPasswordChar = true;

            // txtPassword2
            this.txtPassword2.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.txtPassword2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.txtPassword2.Location = new Point(86, 34);
            this.txtPassword2.Name = "txtPassword2";
            this.txtPassword2.Size = new Size(205, 20);
            this.txtPassword2.TabIndex = 3;
            this.txtPassword2.UseSystemPasswordChar = true;

            // buttonsLayout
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
            this.buttonsLayout.Size = new Size(287, 39);
            this.buttonsLayout.TabIndex = 7;

            // btnOK
            this.btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnOK.BackColor = Color.Transparent;
            this.btnOK.BackgroundImage = Resources.OKArtboard_1mdpi;
            this.btnOK.BackgroundImageLayout = ImageLayout.Stretch;
            this.btnOK.FlatAppearance.BorderSize = 0;
            this.btnOK.FlatStyle = FlatStyle.Flat;
            this.btnOK.Location = new Point(110, 3);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(84, 23);
            this.btnOK.TabIndex = 9;
            this.btnOK.Text = "<&OK>";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new EventHandler(this.btnOK_Click_1);

            // btnCancel
            this.btnCancel.Anchor = AnchorStyles.Right;
            this.btnCancel.BackColor = Color.Transparent;
            this.btnCancel.BackgroundImage = Resources.cancel_closeArtboard_1mdpi;
            this.btnCancel.BackgroundImageLayout = ImageLayout.Stretch;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.FlatAppearance.BorderSize = 0;
            this.btnCancel.FlatStyle = FlatStyle.Flat;
            this.btnCancel.Location = new Point(200, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(84, 23);
            this.btnCancel.TabIndex = 10;
            this.btnCancel.Text = "<&Cancel>";
            this.btnCancel.UseVisualStyleBackColor = false;

            // lblHint
            this.lblHint.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblHint.Location = new Point(12, 10);
            this.lblHint.Name = "lblHint";
            this.lblHint.Size = new Size(287, 39);
            this.lblHint.TabIndex = 8;

            // gprLine
            this.gprLine.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.gprLine.Location = new Point(12, 125);
            this.gprLine.Name = "gprLine";
            this.gprLine.Size = new Size(288, 2);
            this.gprLine.TabIndex = 9;
            this.gprLine.TabStop = false;

            // SetCredentialsUI
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(307, 181);
            this.Controls.Add(this.gprLine);
            this.Controls.Add(this.lblHint);
            this.Controls.Add(this.buttonsLayout);
            this.Controls.Add(this.credentialsLayout);
            this.Font = new Font("Open Sans", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximumSize = new Size(1000, 215);
            this.MinimumSize = new Size(311, 215);
            this.Name = "SetCredentialsUI";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Load += new EventHandler(this.SetCredentialsUI_Load);
            this.Shown += new EventHandler(this.SetCredentialsUI_Shown);
            this.credentialsLayout.ResumeLayout(false);
            this.credentialsLayout.PerformLayout();
            this.buttonsLayout.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
