/*
 * A TextBox that takes its colours from OemData. It raises TextPasted after a paste message when
 * the clipboard holds text, and it moves the caret to the start whenever Text is assigned.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TaskCentre_Installer_Console.Controls
{

    public class CustomTextBox : TextBox
    {
        /// <summary>
        /// The Win32 message id the box receives when text is pasted into it.
        /// </summary>
        private const int WM_PASTE = 0x0302;

        private IContainer components = null;

        public event EventHandler<EventArgs> TextPasted;

        
        public CustomTextBox() 
        {
            InitializeComponent();

            BackColor = OemData.Instance.TextColor;
            ForeColor = OemData.Instance.BorderColor;
        }

        protected override void WndProc(ref Message m)
        {
            // The base handler runs first, so the pasted text is already in the box when
            // TextPasted fires; the event is skipped when the clipboard holds no text.
            base.WndProc(ref m);
            if (m.Msg == WM_PASTE)
            {
                if (Clipboard.ContainsText() && TextPasted != null)
                    TextPasted(this, new EventArgs());
            }
        }

        private void CustomTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.A)
            {
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            ControlPaint.DrawBorder(e.Graphics, ClientRectangle,
                System.Drawing.Color.Red, ButtonBorderStyle.Solid);  
        }

        public override string Text 
        {
            get => base.Text;
            set 
            {
                base.Text = value;
                // Puts the caret at the start after every assignment, so a long value is shown
                // from its beginning.
                this.SelectionStart = 0;
            }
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
            this.SuspendLayout();
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.KeyDown += new KeyEventHandler(this.CustomTextBox_KeyDown);
            this.ResumeLayout(false);
        }
    }
}
