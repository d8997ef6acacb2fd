/*
 * Builds its layout in code: a bold product label, a read-only licence box that grows with the
 * window, and an acceptance box with OK and Cancel pinned to the bottom. OK starts disabled and
 * follows the box's Checked state, so the dialog can close with OK only after acceptance. Cancel,
 * which CancelButton also ties to Esc, always records a refusal. Callers set LicenceName,
 * ProductName and LicenceTextRtf before showing the dialog and read LicenceAccepted afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MeltaTor.Shared.Controls;
using MeltaTor.Shared.Helpers;
using MSRSAddIn;

namespace MSRSAddin
{
    /// <summary>
    /// Shows a redistributable's licence agreement (RTF) and asks for its acceptance: OK is only
    /// possible with the acceptance box ticked, and LicenceAccepted tells the caller the answer.
    /// </summary>
    public class LicenceDialog : TCForm
    {
        private readonly Label lblProduct = new Label();
        private readonly RichTextBox rtbLicence = new RichTextBox();
        private readonly CheckBox chkAccept = new CheckBox();
        private readonly Button btnOK = new Button();
        private readonly Button btnCancel = new Button();

        public LicenceDialog()
        {
            ClientSize = new Size(560, 440);
            FormBorderStyle = FormBorderStyle.Sizable;
            lblProduct.SetBounds(12, 10, 536, 20);
            // Takes a bold copy of the form's font as it is at construction time.
            lblProduct.Font = new Font(Font, FontStyle.Bold);
            rtbLicence.SetBounds(12, 36, 536, 320);
            rtbLicence.ReadOnly = true;
            // Anchored on all four sides, so the licence area takes up any resizing of the sizable
            // form.
            rtbLicence.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            chkAccept.SetBounds(12, 366, 536, 24);
            chkAccept.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            chkAccept.Name = "chkAccept";
            chkAccept.Text = LanguageManager.Text(LanguageConstants.IDS_ADDIN_MSRS_LICENCE_ACCEPT);
            // Together with OK starting disabled, this keeps OK usable exactly while the box is
            // ticked.
            chkAccept.CheckedChanged += (s, e) => btnOK.Enabled = chkAccept.Checked;
            btnOK.Name = "btnOK";
            btnOK.Text = ResourceSharedHelper.OK;
            btnOK.Enabled = false;
            btnOK.SetBounds(392, 400, 75, 28);
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            // Checked is always true when this runs, since OK is enabled only while the box is
            // ticked. DialogResult is set so that ShowDialog returns OK.
            btnOK.Click += (s, e) => { LicenceAccepted = chkAccept.Checked; DialogResult = DialogResult.OK; Close(); };
            btnCancel.Name = "btnCancel";
            btnCancel.Text = ResourceSharedHelper.Cancel;
            btnCancel.SetBounds(473, 400, 75, 28);
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            // Records a refusal even if the box was ticked.
            btnCancel.Click += (s, e) => { LicenceAccepted = false; DialogResult = DialogResult.Cancel; Close(); };
            Controls.AddRange(new Control[] { lblProduct, rtbLicence, chkAccept, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        /// <summary>Title of the dialog: the licence's name.</summary>
        public string LicenceName
        {
            get { return Text; }
            set { Text = value; }
        }

        /// <summary>
        /// The new modifier hides Control.ProductName, so this property names the licensed product
        /// shown in the bold label rather than the assembly's product.
        /// </summary>
        public new string ProductName
        {
            get { return lblProduct.Text; }
            set { lblProduct.Text = value; }
        }

        /// <summary>The licence text in RTF (plain text is shown as it is).</summary>
        public string LicenceTextRtf
        {
            get { return rtbLicence.Rtf; }
            set
            {
                // An ordinal prefix check for an RTF header. Anything else, such as "Terms apply",
                // is set as plain text, and null becomes empty. The getter always returns Rtf, so
                // text set as plain comes back wrapped in RTF markup.
                if (!string.IsNullOrEmpty(value) && value.StartsWith("{\\rtf", StringComparison.Ordinal))
                {
                    rtbLicence.Rtf = value;
                }
                else
                {
                    rtbLicence.Text = value ?? string.Empty;
                }
            }
        }

        /// <summary>
        /// Only the OK and Cancel handlers change this; it stays false until OK is clicked.
        /// </summary>
        public bool LicenceAccepted { get; private set; }
    }
}
