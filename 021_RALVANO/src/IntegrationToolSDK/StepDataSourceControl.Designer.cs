using System;
using System.Windows.Forms;
using RALVANO.StrongTypes;

namespace RALVANO.IntegrationToolSDK
{
    public partial class StepDataSourceControl : UserControl
    {
        private Button btnDefine;
        private ComboBox cmbTaskSteps;
        private RadioButton rbnCustom;
        private RadioButton rbnTaskStep;
        private RadioButton rbnNoSource;
        private GroupBox groupBox3;
        private iwctllbn.DragDropEditControl txtInputVariable;
        private Label lblInputVariable;
        private Label labDataSourceExplanation;

        public DataSourceTypeValues DataSourceType
        {
            get
            {
                if (rbnNoSource.Checked) { return DataSourceTypeValues.NoDataSource; }
                if (rbnTaskStep.Checked) { return DataSourceTypeValues.TaskStepSource; }
                if (rbnCustom.Checked) { return DataSourceTypeValues.CustomSchemaSource; }
                return DataSourceTypeValues.NoDataSource;
            }
            set
            {
                switch (value)
                {
                    default:
                        break;
                    case DataSourceTypeValues.NoDataSource:
                        rbnNoSource.Checked = true;
                        break;
                    case DataSourceTypeValues.TaskStepSource:
                        rbnTaskStep.Checked = true;
                        break;
                    case DataSourceTypeValues.CustomSchemaSource:
                        rbnCustom.Checked = true;
                        break;
                }
            }
        }

        public string InputVariable
        {
            get { return txtInputVariable.Text; }
            set { txtInputVariable.Text = value; }
        }

        public object SelectedSource
        {
            get
            {
                if (rbnNoSource.Checked) { return null; }
                if (rbnTaskStep.Checked) { return cmbTaskSteps.SelectedItem; }
                if (rbnCustom.Checked) { return selectedCustomSource; }
                return null;
            }
            set
            {
                if (value == null)
                {
                    rbnNoSource.Checked = true;
                    if (SelectedSourceChanged != null)
                    {
                        SelectedSourceChanged(this, new EventArgs());
                    }
                    return ;
                }
                if (value.GetType() == typeof(CustomSourceConfig))
                {
                    if (rbnCustom.Checked)
                    {
                        selectedCustomSource = (CustomSourceConfig)value;
                        if (SelectedSourceChanged != null)
                        {
                            SelectedSourceChanged(this, new EventArgs());
                        }
                    }
                    return;
                }
                var interfaces = value.GetType().GetInterfaces();
                foreach (var iface in interfaces)
                {
                    if (iface == typeof(RALVANO.StrongTypes.IMappableObject))
                    {
                        rbnTaskStep.Checked = true;
                        cmbTaskSteps.SelectedItem = (IMappableObject)value;
                    }
                }
            }
        }
        private void EnableControls()
        {
            cmbTaskSteps.Enabled = rbnTaskStep.Checked;
            btnDefine.Enabled = rbnCustom.Checked;
            lblInputVariable.Enabled = rbnCustom.Checked;
            labDataSourceExplanation.Enabled = rbnCustom.Checked;
            txtInputVariable.Enabled = rbnCustom.Checked;
        }

        public event SelectedSourceChangedEventHandler SelectedSourceChanged;

        public StepDataSourceControl()
        {
            InitializeComponent();
        }

        public void SetupData(System.Collections.Generic.IList<RALVANO.StrongTypes.IMappableObject> availableStepOutputs)
        {
            cmbTaskSteps.Items.Clear();
            rbnTaskStep.Enabled = false;
            if (availableStepOutputs != null)
            {
                foreach (var stepOutput in availableStepOutputs)
                {
                    cmbTaskSteps.Items.Add(stepOutput);
                    if (!rbnTaskStep.Checked)
                    {
                        rbnTaskStep.Enabled = true;
                        cmbTaskSteps.SelectedIndex = 0;
                    }
                }
            }
        }
        private CustomSourceConfig selectedCustomSource = null;

        public void SelectSourceControl()
        {
            if (rbnTaskStep.Checked) { cmbTaskSteps.Select(); }
        }

        private void RadioButtons_CheckedChanged(object sender, EventArgs e)
        {
            if ((sender as RadioButton).Checked && SelectedSourceChanged != null)
            {
                SelectedSourceChanged(this, new EventArgs());
            }
            EnableControls();
        }

        private void btnDefine_Click(object sender, EventArgs e)
        {
            var frmCustomConfig = new CustomSchemaConfigForm();
            if (selectedCustomSource != null)
            {
                frmCustomConfig.CustomSourceRaw  = selectedCustomSource.CustomSourceRaw;
            }
            if (frmCustomConfig.ShowDialog(this) == DialogResult.OK)
            {
                selectedCustomSource = new CustomSourceConfig();
                selectedCustomSource.CustomSourceRaw = frmCustomConfig.CustomSourceRaw;
                var customSource = new System.IO.StringWriter();
                frmCustomConfig.CustomSchema.Write(customSource);
                selectedCustomSource.CustomSchema = customSource.ToString();
                customSource.Close();
                if (SelectedSourceChanged != null)
                {
                    SelectedSourceChanged(this, new EventArgs());
                }

            }
        }

        private void cmbTaskSteps_SelectedIndexChanged(object sender, EventArgs e)
        {
            if ((rbnTaskStep.Checked) && (SelectedSourceChanged != null))
            {
                SelectedSourceChanged(this, new EventArgs());
            }
        }

        private void StepDataSource_Load(object sender, EventArgs e)
        {
            EnableControls();
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.txtInputVariable = new iwctllbn.DragDropEditControl();
            this.lblInputVariable = new System.Windows.Forms.Label();
            this.labDataSourceExplanation = new System.Windows.Forms.Label();
            this.rbnNoSource = new System.Windows.Forms.RadioButton();
            this.cmbTaskSteps = new System.Windows.Forms.ComboBox();
            this.btnDefine = new System.Windows.Forms.Button();
            this.rbnTaskStep = new System.Windows.Forms.RadioButton();
            this.rbnCustom = new System.Windows.Forms.RadioButton();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.txtInputVariable);
            this.groupBox3.Controls.Add(this.lblInputVariable);
            this.groupBox3.Controls.Add(this.labDataSourceExplanation);
            this.groupBox3.Controls.Add(this.rbnNoSource);
            this.groupBox3.Controls.Add(this.cmbTaskSteps);
            this.groupBox3.Controls.Add(this.btnDefine);
            this.groupBox3.Controls.Add(this.rbnTaskStep);
            this.groupBox3.Controls.Add(this.rbnCustom);
            this.groupBox3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox3.Location = new System.Drawing.Point(0, 0);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(580, 140);
            this.groupBox3.TabIndex = 0;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Data source ";
            // 
            // txtInputVariable
            // 
            this.txtInputVariable.AllowDrop = true;
            this.txtInputVariable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtInputVariable.Location = new System.Drawing.Point(154, 94);
            this.txtInputVariable.Name = "txtInputVariable";
            this.txtInputVariable.Size = new System.Drawing.Size(414, 20);
            this.txtInputVariable.TabIndex = 8;
            // 
            // lblInputVariable
            // 
            this.lblInputVariable.AutoSize = true;
            this.lblInputVariable.Location = new System.Drawing.Point(20, 97);
            this.lblInputVariable.Name = "lblInputVariable";
            this.lblInputVariable.Size = new System.Drawing.Size(112, 13);
            this.lblInputVariable.TabIndex = 7;
            this.lblInputVariable.Text = "&Input source variable :";
            // 
            // labDataSourceExplanation
            // 
            this.labDataSourceExplanation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labDataSourceExplanation.Location = new System.Drawing.Point(20, 119);
            this.labDataSourceExplanation.Name = "labDataSourceExplanation";
            this.labDataSourceExplanation.Size = new System.Drawing.Size(511, 18);
            this.labDataSourceExplanation.TabIndex = 9;
            this.labDataSourceExplanation.Text = "Drag a variable that will contain the XML data from the browser window to the text" +
                " box above.";
            // 
            // rbnNoSource
            // 
            this.rbnNoSource.AutoSize = true;
            this.rbnNoSource.Checked = true;
            this.rbnNoSource.Location = new System.Drawing.Point(23, 19);
            this.rbnNoSource.Name = "rbnNoSource";
            this.rbnNoSource.Size = new System.Drawing.Size(98, 17);
            this.rbnNoSource.TabIndex = 0;
            this.rbnNoSource.TabStop = true;
            this.rbnNoSource.Text = "&No data source";
            this.rbnNoSource.UseVisualStyleBackColor = true;
            this.rbnNoSource.CheckedChanged += new System.EventHandler(this.RadioButtons_CheckedChanged);
            // 
            // cmbTaskSteps
            // 
            this.cmbTaskSteps.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbTaskSteps.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTaskSteps.Enabled = false;
            this.cmbTaskSteps.FormattingEnabled = true;
            this.cmbTaskSteps.Location = new System.Drawing.Point(154, 40);
            this.cmbTaskSteps.Name = "cmbTaskSteps";
            this.cmbTaskSteps.Size = new System.Drawing.Size(414, 21);
            this.cmbTaskSteps.TabIndex = 2;
            this.cmbTaskSteps.SelectedIndexChanged += new System.EventHandler(this.cmbTaskSteps_SelectedIndexChanged);
            // 
            // btnDefine
            // 
            this.btnDefine.Enabled = false;
            this.btnDefine.Location = new System.Drawing.Point(154, 66);
            this.btnDefine.Name = "btnDefine";
            this.btnDefine.Size = new System.Drawing.Size(75, 23);
            this.btnDefine.TabIndex = 3;
            this.btnDefine.Text = "&Define";
            this.btnDefine.UseVisualStyleBackColor = true;
            this.btnDefine.Click += new System.EventHandler(this.btnDefine_Click);
            // 
            // rbnTaskStep
            // 
            this.rbnTaskStep.Location = new System.Drawing.Point(23, 42);
            this.rbnTaskStep.Name = "rbnTaskStep";
            this.rbnTaskStep.Size = new System.Drawing.Size(85, 17);
            this.rbnTaskStep.TabIndex = 1;
            this.rbnTaskStep.Text = "&Task step :";
            this.rbnTaskStep.UseVisualStyleBackColor = true;
            this.rbnTaskStep.CheckedChanged += new System.EventHandler(this.RadioButtons_CheckedChanged);
            // 
            // rbnCustom
            // 
            this.rbnCustom.Location = new System.Drawing.Point(23, 67);
            this.rbnCustom.Name = "rbnCustom";
            this.rbnCustom.Size = new System.Drawing.Size(125, 17);
            this.rbnCustom.TabIndex = 2;
            this.rbnCustom.Text = "&Custom schema :";
            this.rbnCustom.UseVisualStyleBackColor = true;
            this.rbnCustom.CheckedChanged += new System.EventHandler(this.RadioButtons_CheckedChanged);
            // 
            // StepDataSourceControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox3);
            this.Name = "StepDataSourceControl";
            this.Size = new System.Drawing.Size(580, 140);
            this.Load += new System.EventHandler(this.StepDataSource_Load);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
