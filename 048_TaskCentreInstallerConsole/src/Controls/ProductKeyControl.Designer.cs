namespace TaskCentre_Installer_Console.Controls
{
    partial class ProductKeyControl
    {
        private System.ComponentModel.IContainer components = null;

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
            this.label6 = new TaskCentre_Installer_Console.UI.Controls.ColouredLabel();
            this.label5 = new TaskCentre_Installer_Console.UI.Controls.ColouredLabel();
            this.label4 = new TaskCentre_Installer_Console.UI.Controls.ColouredLabel();
            this.label3 = new TaskCentre_Installer_Console.UI.Controls.ColouredLabel();
            this.label1 = new TaskCentre_Installer_Console.UI.Controls.ColouredLabel();
            this.txtKey5 = new CustomTextBox();
            this.txtKey6 = new CustomTextBox();
            this.txtKey4 = new CustomTextBox();
            this.txtKey3 = new CustomTextBox();
            this.txtKey2 = new CustomTextBox();
            this.txtKey1 = new CustomTextBox();
            this.SuspendLayout();
            // 
            // label6
            // 
            this.label6.AlternateTextColor = System.Drawing.Color.Empty;
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(288, 18);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(10, 13);
            this.label6.TabIndex = 21;
            this.label6.Text = "-";
            // 
            // label5
            // 
            this.label5.AlternateTextColor = System.Drawing.Color.Empty;
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(216, 18);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(10, 13);
            this.label5.TabIndex = 20;
            this.label5.Text = "-";
            // 
            // label4
            // 
            this.label4.AlternateTextColor = System.Drawing.Color.Empty;
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(144, 18);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(10, 13);
            this.label4.TabIndex = 19;
            this.label4.Text = "-";
            // 
            // label3
            // 
            this.label3.AlternateTextColor = System.Drawing.Color.Empty;
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(72, 18);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(10, 13);
            this.label3.TabIndex = 18;
            this.label3.Text = "-";
            // 
            // label1
            // 
            this.label1.AlternateTextColor = System.Drawing.Color.Empty;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(360, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(10, 13);
            this.label1.TabIndex = 23;
            this.label1.Text = "-";
            // 
            // txtKey5
            // 
            this.txtKey5.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtKey5.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.txtKey5.Location = new System.Drawing.Point(304, 16);
            this.txtKey5.MaxLength = 5;
            this.txtKey5.Name = "txtKey5";
            this.txtKey5.Size = new System.Drawing.Size(50, 16);
            this.txtKey5.TabIndex = 17;
            // 
            // txtKey6
            // 
            this.txtKey6.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtKey6.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.txtKey6.Location = new System.Drawing.Point(376, 16);
            this.txtKey6.MaxLength = 1;
            this.txtKey6.Name = "txtKey6";
            this.txtKey6.Size = new System.Drawing.Size(50, 16);
            this.txtKey6.TabIndex = 18;
            // 
            // txtKey4
            // 
            this.txtKey4.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtKey4.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.txtKey4.Location = new System.Drawing.Point(232, 16);
            this.txtKey4.MaxLength = 5;
            this.txtKey4.Name = "txtKey4";
            this.txtKey4.Size = new System.Drawing.Size(50, 16);
            this.txtKey4.TabIndex = 16;
            // 
            // txtKey3
            // 
            this.txtKey3.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtKey3.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.txtKey3.Location = new System.Drawing.Point(160, 16);
            this.txtKey3.MaxLength = 5;
            this.txtKey3.Name = "txtKey3";
            this.txtKey3.Size = new System.Drawing.Size(50, 16);
            this.txtKey3.TabIndex = 15;
            // 
            // txtKey2
            // 
            this.txtKey2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtKey2.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.txtKey2.Location = new System.Drawing.Point(88, 16);
            this.txtKey2.MaxLength = 5;
            this.txtKey2.Name = "txtKey2";
            this.txtKey2.Size = new System.Drawing.Size(50, 16);
            this.txtKey2.TabIndex = 14;
            // 
            // txtKey1
            // 
            this.txtKey1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtKey1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.txtKey1.Location = new System.Drawing.Point(16, 16);
            this.txtKey1.MaxLength = 5;
            this.txtKey1.Name = "txtKey1";
            this.txtKey1.Size = new System.Drawing.Size(50, 16);
            this.txtKey1.TabIndex = 13;
            // 
            // ProductKeyControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtKey5);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtKey6);
            this.Controls.Add(this.txtKey4);
            this.Controls.Add(this.txtKey3);
            this.Controls.Add(this.txtKey2);
            this.Controls.Add(this.txtKey1);
            this.Name = "ProductKeyControl";
            this.Size = new System.Drawing.Size(444, 47);
            this.Load += new System.EventHandler(this.ProductKeyControl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private TaskCentre_Installer_Console.UI.Controls.ColouredLabel label6;
        private TaskCentre_Installer_Console.UI.Controls.ColouredLabel label5;
        private TaskCentre_Installer_Console.UI.Controls.ColouredLabel label4;
        private TaskCentre_Installer_Console.UI.Controls.ColouredLabel label3;
        private CustomTextBox txtKey6;
        private CustomTextBox txtKey3;
        private CustomTextBox txtKey2;
        private CustomTextBox txtKey1;
        private CustomTextBox txtKey4;
        private TaskCentre_Installer_Console.UI.Controls.ColouredLabel label1;
        private CustomTextBox txtKey5;
    }
}
