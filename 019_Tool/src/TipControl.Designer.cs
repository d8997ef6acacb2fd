using System.Drawing;
using System.Windows.Forms;

namespace Tool
{
    partial class TipControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        internal ImageGroupBox imageGroupBox;
        internal Label textLabel;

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
            this.imageGroupBox = new ImageGroupBox();
            this.textLabel = new System.Windows.Forms.Label();
            this.imageGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageGroupBox
            // 
            this.imageGroupBox.BackColor = System.Drawing.Color.Transparent;
            this.imageGroupBox.Controls.Add(this.textLabel);
            this.imageGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.imageGroupBox.Image = null;
            this.imageGroupBox.Location = new System.Drawing.Point(0, 0);
            this.imageGroupBox.Name = "imageGroupBox";
            this.imageGroupBox.Padding = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.imageGroupBox.Size = new System.Drawing.Size(177, 35);
            this.imageGroupBox.TabIndex = 0;
            this.imageGroupBox.TabStop = false;
            this.imageGroupBox.Text = "imageGroupBox1";
            // 
            // textLabel
            // 
            this.textLabel.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textLabel.AutoEllipsis = true;
            this.textLabel.BackColor = System.Drawing.Color.Transparent;
            this.textLabel.Location = new System.Drawing.Point(7, 14);
            this.textLabel.Name = "textLabel";
            this.textLabel.Size = new System.Drawing.Size(164, 13);
            this.textLabel.TabIndex = 0;
            this.textLabel.Text = "Default tip text";
            // 
            // TipControl
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.imageGroupBox);
            this.Name = "TipControl";
            this.Size = new System.Drawing.Size(177, 35);
            this.imageGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
