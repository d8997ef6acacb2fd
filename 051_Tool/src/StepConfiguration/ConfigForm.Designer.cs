namespace Tool.StepConfiguration
{
	partial class ConfigForm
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

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigForm));
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.configTabControl = new System.Windows.Forms.TabControl();
			this.generalTab = new System.Windows.Forms.TabPage();
			this.sourceControl = new Tool.SourceDataControl.SourceDataControl();
			this.descriptionControl = new RALVANO.VSControls.DescriptionControl();
			this.ConfigFormBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.nameControl = new RALVANO.VSControls.NameControl();
			this.mainTab = new System.Windows.Forms.TabPage();
			this.groupBoxOutputDataStructure = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.schemaTreeView1 = new Tool.StepConfiguration.SchemaTreeView();
			this.dynamicPropertyGrid1 = new DynamicPropertyGrid.DynamicPropertyGrid();
			this.lblStructure = new System.Windows.Forms.Label();
			this.chckBoxReplicate = new System.Windows.Forms.CheckBox();
			this.chckBoxMinOccurs = new System.Windows.Forms.CheckBox();
			this.chckRawXml = new System.Windows.Forms.CheckBox();
			this.chckCustomHeader = new System.Windows.Forms.CheckBox();
			this.txtBoxCustomHeader = new System.Windows.Forms.TextBox();
			this.mainTabTipControl = new Tool.StepConfiguration.TipControl();
			this.grpMinOccurs = new System.Windows.Forms.GroupBox();
			this.mappingTab = new System.Windows.Forms.TabPage();
			this.dtlControl = new Dtl.Config.Ui.Controls.DtlControl();
			this.optionsTab = new System.Windows.Forms.TabPage();
			this.taskFailOptions = new RALVANO.VSControls.TaskFail();
			this.stepFailOptions = new RALVANO.VSControls.StepFail();
			this.configTabControl.SuspendLayout();
			this.generalTab.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ConfigFormBindingSource)).BeginInit();
			this.mainTab.SuspendLayout();
			this.groupBoxOutputDataStructure.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.mappingTab.SuspendLayout();
			this.optionsTab.SuspendLayout();
			this.SuspendLayout();
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(497, 475);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 1;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(578, 475);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 2;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// configTabControl
			// 
			this.configTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.configTabControl.Controls.Add(this.generalTab);
			this.configTabControl.Controls.Add(this.mainTab);
			this.configTabControl.Controls.Add(this.mappingTab);
			this.configTabControl.Controls.Add(this.optionsTab);
			this.configTabControl.Location = new System.Drawing.Point(12, 12);
			this.configTabControl.Name = "configTabControl";
			this.configTabControl.SelectedIndex = 0;
			this.configTabControl.Size = new System.Drawing.Size(641, 457);
			this.configTabControl.TabIndex = 0;
			this.configTabControl.SelectedIndexChanged += new System.EventHandler(this.ConfigTabControl_SelectedIndexChanged);
			this.configTabControl.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.configTabControl_Selecting);
			// 
			// generalTab
			// 
			this.generalTab.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.generalTab.Controls.Add(this.sourceControl);
			this.generalTab.Controls.Add(this.descriptionControl);
			this.generalTab.Controls.Add(this.nameControl);
			this.generalTab.Location = new System.Drawing.Point(4, 22);
			this.generalTab.Name = "generalTab";
			this.generalTab.Padding = new System.Windows.Forms.Padding(3);
			this.generalTab.Size = new System.Drawing.Size(633, 431);
			this.generalTab.TabIndex = 0;
			this.generalTab.Text = "General";
			// 
			// sourceControl
			// 
			this.sourceControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sourceControl.Location = new System.Drawing.Point(20, 330);
			this.sourceControl.Name = "sourceControl";
			this.sourceControl.ShowNoDataSource = true;
			this.sourceControl.ShowPredefinedDataSource = true;
			this.sourceControl.Size = new System.Drawing.Size(607, 95);
			this.sourceControl.TabIndex = 2;
			this.sourceControl.SelectionChanged += new System.EventHandler(this.sourceControl_SelectionChanged);
			this.sourceControl.CheckboxClicked += new System.EventHandler(this.sourceControl_CheckboxClicked);
			// 
			// descriptionControl
			// 
			this.descriptionControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.descriptionControl.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.descriptionControl.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.ConfigFormBindingSource, "StepDescription", true));
			this.descriptionControl.DescriptionLabel = "Description:";
			this.descriptionControl.Location = new System.Drawing.Point(6, 47);
			this.descriptionControl.Name = "descriptionControl";
			this.descriptionControl.Size = new System.Drawing.Size(621, 277);
			this.descriptionControl.TabIndex = 1;
			// 
			// ConfigFormBindingSource
			// 
			this.ConfigFormBindingSource.DataSource = typeof(Tool.StepConfiguration.ConfigFormController);
			// 
			// nameControl
			// 
			this.nameControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.nameControl.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.ConfigFormBindingSource, "StepName", true));
			this.nameControl.Location = new System.Drawing.Point(35, 21);
			this.nameControl.Name = "nameControl";
			this.nameControl.NameLabel = "Name:";
			this.nameControl.Size = new System.Drawing.Size(592, 20);
			this.nameControl.TabIndex = 0;
			// 
			// mainTab
			// 
			this.mainTab.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.mainTab.Controls.Add(this.groupBoxOutputDataStructure);
			this.mainTab.Controls.Add(this.mainTabTipControl);
			this.mainTab.Location = new System.Drawing.Point(4, 22);
			this.mainTab.Name = "mainTab";
			this.mainTab.Padding = new System.Windows.Forms.Padding(3);
			this.mainTab.Size = new System.Drawing.Size(633, 431);
			this.mainTab.TabIndex = 1;
			this.mainTab.Text = "Main";
			// 
			// groupBoxOutputDataStructure
			// 
			this.groupBoxOutputDataStructure.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
							| System.Windows.Forms.AnchorStyles.Left) 
							| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxOutputDataStructure.Controls.Add(this.tableLayoutPanel1);
			this.groupBoxOutputDataStructure.Controls.Add(this.lblStructure);
			this.groupBoxOutputDataStructure.Controls.Add(this.chckBoxReplicate);
			this.groupBoxOutputDataStructure.Location = new System.Drawing.Point(7, 82);
			this.groupBoxOutputDataStructure.Name = "groupBoxOutputDataStructure";
			this.groupBoxOutputDataStructure.Size = new System.Drawing.Size(620, 339);
			this.groupBoxOutputDataStructure.TabIndex = 1;
			this.groupBoxOutputDataStructure.TabStop = false;
			this.groupBoxOutputDataStructure.Text = "<Output data structure>";
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tableLayoutPanel1.ColumnCount = 2;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 49.8195F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50.1805F));
			this.tableLayoutPanel1.Controls.Add(this.schemaTreeView1, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.dynamicPropertyGrid1, 1, 0);
			this.tableLayoutPanel1.Location = new System.Drawing.Point(6, 61);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 1;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 278F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(608, 278);
			this.tableLayoutPanel1.TabIndex = 2;
			// 
			// schemaTreeView1
			// 
			this.schemaTreeView1.AttributeCounterValue = 1;
			this.schemaTreeView1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.schemaTreeView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.schemaTreeView1.ElementCounterValue = 1;
			this.schemaTreeView1.Location = new System.Drawing.Point(3, 3);
			this.schemaTreeView1.Name = "schemaTreeView1";
			this.schemaTreeView1.NodeCounterValue = 1;
			this.schemaTreeView1.SelectedNode = null;
			this.schemaTreeView1.Size = new System.Drawing.Size(296, 272);
			this.schemaTreeView1.TabIndex = 0;
			this.schemaTreeView1.BeforeSelectNode += new Tool.StepConfiguration.SchemaTreeView.BeforeSelectNodeEvent(this.schemaTreeView1_BeforeSelectNode);
			this.schemaTreeView1.AfterSelectNode += new Tool.StepConfiguration.SchemaTreeView.AfterSelectNodeEvent(this.schemaTreeView1_AfterSelectNode);
			this.schemaTreeView1.AfterAddNode += new Tool.StepConfiguration.SchemaTreeView.AfterAddNodeEvent(this.schemaTreeView1_AfterAddNode);
			this.schemaTreeView1.BeforeDeleteNode += new Tool.StepConfiguration.SchemaTreeView.BeforeDeleteNodeEvent(this.schemaTreeView1_BeforeDeleteNode);
			this.schemaTreeView1.AfterDeleteNode += new Tool.StepConfiguration.SchemaTreeView.AfterDeleteNodeEvent(this.schemaTreeView1_AfterDeleteNode);
			this.schemaTreeView1.ExportSchema += new Tool.StepConfiguration.SchemaTreeView.ExportSchemaEvent(this.schemaTreeView1_ExportSchemaEvent);
			this.schemaTreeView1.ImportSchema += new Tool.StepConfiguration.SchemaTreeView.ImportSchemaEvent(this.schemaTreeView1_ImportSchema);
			// 
			// dynamicPropertyGrid1
			// 
			this.dynamicPropertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dynamicPropertyGrid1.HelpBackColor = System.Drawing.SystemColors.Info;
			this.dynamicPropertyGrid1.Location = new System.Drawing.Point(305, 3);
			this.dynamicPropertyGrid1.Name = "dynamicPropertyGrid1";
			this.dynamicPropertyGrid1.PropertySort = System.Windows.Forms.PropertySort.NoSort;
			this.dynamicPropertyGrid1.Size = new System.Drawing.Size(300, 272);
			this.dynamicPropertyGrid1.TabIndex = 1;
			this.dynamicPropertyGrid1.ToolbarVisible = false;
			this.dynamicPropertyGrid1.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.dynamicPropertyGrid1_PropertyValueChanged);
			// 
			// lblStructure
			// 
			this.lblStructure.AutoSize = true;
			this.lblStructure.Location = new System.Drawing.Point(7, 44);
			this.lblStructure.Name = "lblStructure";
			this.lblStructure.Size = new System.Drawing.Size(62, 13);
			this.lblStructure.TabIndex = 1;
			this.lblStructure.Text = "<Structure>";
			// 
			// chckBoxReplicate
			// 
			this.chckBoxReplicate.AutoSize = true;
			this.chckBoxReplicate.Location = new System.Drawing.Point(7, 20);
			this.chckBoxReplicate.Name = "chckBoxReplicate";
			this.chckBoxReplicate.Size = new System.Drawing.Size(235, 17);
			this.chckBoxReplicate.TabIndex = 0;
			this.chckBoxReplicate.Text = "<Replicate structure from input data source>";
			this.chckBoxReplicate.UseVisualStyleBackColor = true;
			this.chckBoxReplicate.CheckedChanged += new System.EventHandler(this.chckBoxReplicate_CheckedChanged);
			// 
			// grpMinOccurs
			// 
			this.grpMinOccurs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.grpMinOccurs.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.grpMinOccurs.Controls.Add(this.txtBoxCustomHeader);
			this.grpMinOccurs.Controls.Add(this.chckCustomHeader);
			this.grpMinOccurs.Controls.Add(this.chckRawXml);
			this.grpMinOccurs.Controls.Add(this.chckBoxMinOccurs);
			this.grpMinOccurs.Location = new System.Drawing.Point(12, 175);
			this.grpMinOccurs.Name = "grpMinOccurs";
			this.grpMinOccurs.Size = new System.Drawing.Size(558, 200);
			this.grpMinOccurs.TabIndex = 0;
			this.grpMinOccurs.TabStop = false;
			this.grpMinOccurs.Text = "<Output Data Structure settings>";
			// 
			// chckBoxMinOccurs
			// 
			this.chckBoxMinOccurs.AutoSize = true;
			this.chckBoxMinOccurs.Location = new System.Drawing.Point(199, 20);
			this.chckBoxMinOccurs.Name = "chckBoxMinOccurs";
			this.chckBoxMinOccurs.Size = new System.Drawing.Size(254, 17);
			this.chckBoxMinOccurs.TabIndex = 0;
			this.chckBoxMinOccurs.Text = "<Set minOccurs to 0 for all nodes and elements>";
			this.chckBoxMinOccurs.UseVisualStyleBackColor = true;
			this.chckBoxMinOccurs.CheckedChanged += new System.EventHandler(this.chckBoxMinOccurs_CheckedChanged);
			this.chckBoxMinOccurs.Visible = false;
			// 
			// chckRawXml
			// 
			this.chckRawXml.AutoSize = true;
			this.chckRawXml.Location = new System.Drawing.Point(9, 20);
			this.chckRawXml.Name = "chckRawXml";
			this.chckRawXml.Size = new System.Drawing.Size(115, 17);
			this.chckRawXml.TabIndex = 1;
			this.chckRawXml.Text = "<Output raw XML>";
			this.chckRawXml.UseVisualStyleBackColor = true;
			this.chckRawXml.CheckedChanged += new System.EventHandler(this.chckRawXml_CheckedChanged);
			// 
			// chckCustomHeader
			// 
			this.chckCustomHeader.AutoSize = true;
			this.chckCustomHeader.Location = new System.Drawing.Point(9, 44);
			this.chckCustomHeader.Name = "chckCustomHeader";
			this.chckCustomHeader.Size = new System.Drawing.Size(154, 17);
			this.chckCustomHeader.TabIndex = 2;
			this.chckCustomHeader.Text = "<Set custom header node>";
			this.chckCustomHeader.Enabled = false;
			this.chckCustomHeader.UseVisualStyleBackColor = true;
			this.chckCustomHeader.CheckedChanged += new System.EventHandler(this.chckCustomHeader_CheckedChanged);
			this.chckCustomHeader.EnabledChanged += new System.EventHandler(this.chckCustomHeader_CheckedChanged);
			// 
			// txtBoxCustomHeader
			// 
			this.txtBoxCustomHeader.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.txtBoxCustomHeader.Location = new System.Drawing.Point(24, 68);
			this.txtBoxCustomHeader.Multiline = true;
			this.txtBoxCustomHeader.Name = "txtBoxCustomHeader";
			this.txtBoxCustomHeader.Size = new System.Drawing.Size(520, 123);
			this.txtBoxCustomHeader.Enabled = false;
			this.txtBoxCustomHeader.TabIndex = 3;
			this.txtBoxCustomHeader.TextChanged += new System.EventHandler(this.txtBoxCustomHeader_TextChanged);
			// 
			// mainTabTipControl
			// 
			this.mainTabTipControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.mainTabTipControl.BackColor = System.Drawing.Color.Transparent;
			this.mainTabTipControl.Location = new System.Drawing.Point(7, 7);
			this.mainTabTipControl.Name = "mainTabTipControl";
			this.mainTabTipControl.Size = new System.Drawing.Size(620, 68);
			this.mainTabTipControl.TabIndex = 0;
			this.mainTabTipControl.TabStop = false;
			this.mainTabTipControl.TipText = resources.GetString("mainTabTipControl.TipText");
			this.mainTabTipControl.TipTitle = "<Tip:>";
			// 
			// mappingTab
			// 
			this.mappingTab.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.mappingTab.Controls.Add(this.dtlControl);
			this.mappingTab.Location = new System.Drawing.Point(4, 22);
			this.mappingTab.Name = "mappingTab";
			this.mappingTab.Padding = new System.Windows.Forms.Padding(3);
			this.mappingTab.Size = new System.Drawing.Size(633, 431);
			this.mappingTab.TabIndex = 2;
			this.mappingTab.Text = "Mapping";
			// 
			// dtlControl
			// 
			this.dtlControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.dtlControl.DestinationPaneTitle = "No Provider Selected";
			this.dtlControl.DestinationSchemaSet = new System.Xml.Schema.XmlSchemaSet() {
				CompilationSettings = new System.Xml.Schema.XmlSchemaCompilationSettings() {
					EnableUpaCheck = true
				}
			};
			this.dtlControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dtlControl.IsValidUiState = true;
			this.dtlControl.Location = new System.Drawing.Point(3, 3);
			this.dtlControl.Name = "dtlControl";
			this.dtlControl.Size = new System.Drawing.Size(627, 425);
			this.dtlControl.SourcePaneTitle = "<Data Input>";
			this.dtlControl.SourceSchemaSet = new System.Xml.Schema.XmlSchemaSet() {
				CompilationSettings = new System.Xml.Schema.XmlSchemaCompilationSettings() {
					EnableUpaCheck = true
				}
			};
			this.dtlControl.TabIndex = 0;
			this.dtlControl.Tip = null;
			this.dtlControl.TipsText = "<Tips>";
			// 
			// optionsTab
			// 
			this.optionsTab.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.optionsTab.Controls.Add(this.taskFailOptions);
			this.optionsTab.Controls.Add(this.stepFailOptions);
			this.optionsTab.Controls.Add(this.grpMinOccurs);
			this.optionsTab.Location = new System.Drawing.Point(4, 22);
			this.optionsTab.Name = "optionsTab";
			this.optionsTab.Padding = new System.Windows.Forms.Padding(3);
			this.optionsTab.Size = new System.Drawing.Size(633, 431);
			this.optionsTab.TabIndex = 3;
			this.optionsTab.Text = "Options";
			// 
			// taskFailOptions
			// 
			this.taskFailOptions.AbortTaskLabel = "Abort Task";
			this.taskFailOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
			this.taskFailOptions.ContinueLabel = "Continue";
			this.taskFailOptions.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.ConfigFormBindingSource, "TaskFailOptions", true));
			this.taskFailOptions.GroupLabel = "If step aborted:";
			this.taskFailOptions.Location = new System.Drawing.Point(12, 94);
			this.taskFailOptions.Name = "taskFailOptions";
			this.taskFailOptions.Size = new System.Drawing.Size(564, 72);
			this.taskFailOptions.TabIndex = 1;
			this.taskFailOptions.Value = RALVANO.StrongTypes.TaskFailOptions.Abort;
			// 
			// stepFailOptions
			// 
			this.stepFailOptions.AbortStepLabel = "Abort Step";
			this.stepFailOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
			this.stepFailOptions.ContinueLabel = "Continue";
			this.stepFailOptions.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.ConfigFormBindingSource, "StepFailOptions", true));
			this.stepFailOptions.GroupLabel = "If an error occurs:";
			this.stepFailOptions.Location = new System.Drawing.Point(12, 16);
			this.stepFailOptions.Name = "stepFailOptions";
			this.stepFailOptions.Size = new System.Drawing.Size(564, 70);
			this.stepFailOptions.TabIndex = 0;
			this.stepFailOptions.Value = RALVANO.StrongTypes.StepFailOptions.Abort;
			// 
			// ConfigForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(665, 510);
			this.Controls.Add(this.configTabControl);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(580, 480);
			this.Name = "ConfigForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "<Data Transformation>";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ConfigForm_FormClosing);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ConfigForm_FormClosed);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.configTabControl_HelpRequested);
			this.Load += new System.EventHandler(this.ConfigForm_Load);
			this.configTabControl.ResumeLayout(false);
			this.generalTab.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ConfigFormBindingSource)).EndInit();
			this.mainTab.ResumeLayout(false);
			this.groupBoxOutputDataStructure.ResumeLayout(false);
			this.groupBoxOutputDataStructure.PerformLayout();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.mappingTab.ResumeLayout(false);
			this.optionsTab.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.TabControl configTabControl;
		private System.Windows.Forms.TabPage generalTab;
		private System.Windows.Forms.TabPage mainTab;
		private System.Windows.Forms.TabPage optionsTab;
		private System.Windows.Forms.TabPage mappingTab;
		private RALVANO.VSControls.TaskFail taskFailOptions;
		private RALVANO.VSControls.StepFail stepFailOptions;
		private System.Windows.Forms.GroupBox grpMinOccurs;
		private Tool.SourceDataControl.SourceDataControl sourceControl;
		private RALVANO.VSControls.DescriptionControl descriptionControl;
		private RALVANO.VSControls.NameControl nameControl;
		private System.Windows.Forms.BindingSource ConfigFormBindingSource;
		public Dtl.Config.Ui.Controls.DtlControl dtlControl;
		private TipControl mainTabTipControl;
		private System.Windows.Forms.GroupBox groupBoxOutputDataStructure;
		private SchemaTreeView schemaTreeView1;
		private System.Windows.Forms.CheckBox chckBoxReplicate;
		internal DynamicPropertyGrid.DynamicPropertyGrid dynamicPropertyGrid1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.CheckBox chckBoxMinOccurs;
		private System.Windows.Forms.Label lblStructure;
		private System.Windows.Forms.TextBox txtBoxCustomHeader;
		private System.Windows.Forms.CheckBox chckCustomHeader;
		private System.Windows.Forms.CheckBox chckRawXml;
	}
}
