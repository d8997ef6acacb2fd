/*
 * Lets the user choose where the step's input comes from, keeping the choice in the controller's
 * SourceControlData. FillControl must come first, because it sets Controller, which the refresh
 * and default methods use without a check. User edits go through ChangeSource, which snapshots the
 * data, applies the edit, has the controller recompute, and then asks the handlers. A cancelled
 * edit restores the snapshot. While the control writes its own values, the _updating flag keeps
 * the resulting WinForms events from being treated as user edits.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using Tool.Shared;
using Tool.Shared.Classes;
using Tool.Shared.Enums;
using Tool.Shared.Helpers;
using Tool.Shared.Localization;

namespace Tool.SourceDataControl
{
    /// <summary>
    /// The data source choice of the General tab: no data source, the output of an earlier step,
    /// or a predefined schema whose XML comes from the input variable text. Each change is first
    /// offered to DataSourceChanged and then to CustomSchemaChanged; a handler that cancels puts
    /// the previous choice back.
    /// </summary>
    public class SourceDataControl : UserControl
    {
        /// <summary>
        /// A handler refuses the change by setting Cancel on the args.
        /// </summary>
        public delegate void OnDataSourceChanged(DataSourceChangedEventArgs args);
        public delegate void OnCustomSchemaChanged(object sender, DataSourceChangedEventArgs args);

        public event OnDataSourceChanged DataSourceChanged;
        public event OnCustomSchemaChanged CustomSchemaChanged;
        public event EventHandler SelectionChanged;
        public event EventHandler CheckboxClicked;

        /// <summary>
        /// The settings as they were before the change being handled.
        /// </summary>
        public SourceDataControlData _lastState = new SourceDataControlData();

        /// <summary>
        /// Fixed layout: the three choices are stacked 24 pixels apart, with their inputs in a
        /// column starting at x 150.
        /// </summary>
        private readonly RadioButton _noSourceRadio = new RadioButton { Location = new Point(3, 3), AutoSize = true };
        private readonly RadioButton _stepSourceRadio = new RadioButton { Location = new Point(3, 27), AutoSize = true };
        /// <summary>
        /// DropDownList allows only items already in the list to be chosen.
        /// </summary>
        private readonly ComboBox _stepSourceCombo = new ComboBox { Location = new Point(150, 25), Width = 300, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly RadioButton _predefinedRadio = new RadioButton { Location = new Point(3, 51), AutoSize = true };
        private readonly Button _schemaButton = new Button { Location = new Point(150, 48), Width = 90, Height = 22 };
        private readonly Label _schemaLabel = new Label { Location = new Point(246, 52), AutoSize = true };
        private readonly Label _variableLabel = new Label { Location = new Point(20, 75), AutoSize = true };
        private readonly TextBox _variableText = new TextBox { Location = new Point(150, 72), Width = 300 };
        /// <summary>
        /// True while FillControl or ResetBindings writes into the controls, so that the events
        /// those writes raise are ignored.
        /// </summary>
        private bool _updating;

        public SourceDataControl()
        {
            // Each label comes from the language provider, and the bracketed text is shown when no
            // translation exists.
            _noSourceRadio.Text = DttLanguageProvider.GetString(38u, 5u, "<No data source>");
            _stepSourceRadio.Text = DttLanguageProvider.GetString(38u, 6u, "<Step output:>");
            _predefinedRadio.Text = DttLanguageProvider.GetString(38u, 7u, "<Predefined schema:>");
            _schemaButton.Text = DttLanguageProvider.GetString(38u, 8u, "<Schema...>");
            _variableLabel.Text = DttLanguageProvider.GetString(38u, 9u, "<Input data:>");
            // Anchoring on both sides lets the combo and text box widen with the control.
            _variableText.Anchor = _stepSourceCombo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            Controls.AddRange(new Control[] { _noSourceRadio, _stepSourceRadio, _stepSourceCombo, _predefinedRadio, _schemaButton, _schemaLabel, _variableLabel, _variableText });

            _noSourceRadio.CheckedChanged += Radio_CheckedChanged;
            _stepSourceRadio.CheckedChanged += Radio_CheckedChanged;
            _predefinedRadio.CheckedChanged += Radio_CheckedChanged;
            // A combo selection goes through ChangeSource so the handlers can refuse it;
            // selections made by FillControl or ResetBindings are dropped there by the _updating
            // check.
            _stepSourceCombo.SelectedIndexChanged += (s, e) => ChangeSource(d => d.SelectedStepSource = (RALVANO.StrongTypes.IMappableObject)_stepSourceCombo.SelectedItem, true);
            _schemaButton.Click += SchemaButton_Click;
            // The variable text goes straight into the controller, without ChangeSource, so typing
            // raises no change events and does not recompute the schema state.
            _variableText.TextChanged += (s, e) =>
            {
                if (!_updating && Controller != null)
                {
                    Controller.SourceVariable = _variableText.Text;
                }
            };
        }

        /// <summary>
        /// Null until FillControl is called.
        /// </summary>
        public SourceDataControlController Controller { get; private set; }

        public bool ShowNoDataSource
        {
            get { return _noSourceRadio.Visible; }
            set { _noSourceRadio.Visible = value; }
        }

        public bool ShowPredefinedDataSource
        {
            get { return _predefinedRadio.Visible; }
            // The schema button, its label and the variable input are shown or hidden together
            // with the predefined-schema choice.
            set { _predefinedRadio.Visible = _schemaButton.Visible = _schemaLabel.Visible = _variableLabel.Visible = _variableText.Visible = value; }
        }

        public void FillControl(SourceDataControlController controller)
        {
            Controller = controller;
            _updating = true;
            try
            {
                _stepSourceCombo.Items.Clear();
                // Clearing and refilling the list raises SelectedIndexChanged, which the _updating
                // flag turns into no-ops.
                foreach (var output in controller.AvailableStepOutputs)
                {
                    _stepSourceCombo.Items.Add(output);
                }

                // A stored source missing from the task's outputs is still added, so the saved
                // choice can be shown and selected.
                if (controller.SelectedStepSource != null && !_stepSourceCombo.Items.Contains(controller.SelectedStepSource))
                {
                    _stepSourceCombo.Items.Add(controller.SelectedStepSource);
                }
            }
            finally
            {
                _updating = false;
            }

            // ResetBindings sets its own guard, so it is called only after this one has been
            // cleared.
            ResetBindings();
        }

        /// <summary>
        /// Shows the controller's settings again.
        /// </summary>
        public void ResetBindings()
        {
            _updating = true;
            try
            {
                // Exactly one radio is checked for the three real types; NoneSelected, which Load
                // uses when the stored type cannot be read, leaves all three unchecked.
                _noSourceRadio.Checked = Controller.DataSourceType == DataSourceTypeValues.NoDataSource;
                _stepSourceRadio.Checked = Controller.DataSourceType == DataSourceTypeValues.TaskStepSource;
                _predefinedRadio.Checked = Controller.DataSourceType == DataSourceTypeValues.CustomSchemaSource;
                // The step-output choice is disabled when there are no outputs to pick.
                _stepSourceRadio.Enabled = _stepSourceCombo.Items.Count > 0;
                // A null source, or one that is not in the list, leaves the combo without a
                // selection.
                _stepSourceCombo.SelectedItem = Controller.SelectedStepSource;
                _schemaLabel.Text = Controller.SchemaConfig?.Name ?? string.Empty;
                _variableText.Text = Controller.SourceVariable;
                // The inputs follow the radio states just set, so only the chosen source's inputs
                // can be edited.
                _stepSourceCombo.Enabled = _stepSourceRadio.Checked;
                _schemaButton.Enabled = _variableText.Enabled = _predefinedRadio.Checked;
            }
            finally
            {
                _updating = false;
            }
        }

        /// <summary>
        /// The default choice of a new step: no data source (the step output list when no-data is
        /// not offered), without raising the change events.
        /// </summary>
        public void CheckDefaultCheckBoxes()
        {
            // When the no-data choice is offered, or there are no outputs, the default is no
            // source; otherwise it is the first output in the list.
            if (ShowNoDataSource || _stepSourceCombo.Items.Count == 0)
            {
                Controller.DataSourceType = DataSourceTypeValues.NoDataSource;
            }
            else
            {
                Controller.DataSourceType = DataSourceTypeValues.TaskStepSource;
                Controller.SelectedStepSource = (RALVANO.StrongTypes.IMappableObject)_stepSourceCombo.Items[0];
            }

            // This path skips ChangeSource, so no handler is asked and none can cancel the
            // default.
            Controller.SourceChanged();
            ResetBindings();
        }

        /// <summary>
        /// Drops the source without asking.
        /// </summary>
        public void SetNoDataSource()
        {
            // The NoSourceChecked setter already calls SourceChanged; only SelectionChanged is
            // raised, with no chance to cancel.
            Controller.NoSourceChecked = true;
            ResetBindings();
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        private void Radio_CheckedChanged(object sender, EventArgs e)
        {
            var radio = (RadioButton)sender;
            // Checking one radio also raises CheckedChanged on the one being unchecked, and only
            // the newly checked radio carries on.
            if (_updating || !radio.Checked)
            {
                return;
            }

            var type = radio == _noSourceRadio ? DataSourceTypeValues.NoDataSource
                : radio == _stepSourceRadio ? DataSourceTypeValues.TaskStepSource
                : DataSourceTypeValues.CustomSchemaSource;
            ChangeSource(d =>
            {
                d.DataSourceType = type;
                // Switching to step output with nothing chosen yet picks the first output, so the
                // choice is never left empty while outputs exist.
                if (type == DataSourceTypeValues.TaskStepSource && d.SelectedStepSource == null && _stepSourceCombo.Items.Count > 0)
                {
                    d.SelectedStepSource = (RALVANO.StrongTypes.IMappableObject)_stepSourceCombo.Items[0];
                }
            }, true);
            // Raised after ChangeSource returns, whether the change was kept, cancelled or had no
            // effect.
            CheckboxClicked?.Invoke(this, EventArgs.Empty);
        }

        private void SchemaButton_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Filter = "XSD files (*.xsd)|*.xsd|XML files (*.xml)|*.xml", Multiselect = false })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                try
                {
                    // If the file cannot be loaded, a message is shown and the source stays as it
                    // was. The config is named after the file without its folder, for example
                    // "order.xsd".
                    var schema = LoadSchemaFile(dialog.FileName);
                    ChangeSource(d => d.SchemaConfig = new SchemaConfig { Name = Path.GetFileName(dialog.FileName), Schema = schema }, true);
                }
                catch (Exception ex)
                {
                    // The control's own Text serves as the message box caption.
                    MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        /// <summary>
        /// The schema text of an XSD file, or the schema inferred from an XML file.
        /// </summary>
        public static string LoadSchemaFile(string fileName)
        {
            var doc = new XmlDocument();
            doc.Load(fileName);
            // Every extension except ".xml" (compared without case, so ".XML" counts as XML) is
            // read as a schema and written back through DtlHelper; a ".xsd" file takes this path.
            if (!string.Equals(Path.GetExtension(fileName), ".xml", StringComparison.OrdinalIgnoreCase))
            {
                return DtlHelper.SchemaToString(DtlHelper.GetSchemaFromString(doc.OuterXml));
            }

            using (var reader = new XmlNodeReader(doc))
            {
                // Inference can produce one schema per namespace used in the document, but only
                // the first one the set yields is returned.
                var set = new XmlSchemaInference().InferSchema(reader);
                foreach (XmlSchema schema in set.Schemas())
                {
                    return DtlHelper.SchemaToString(schema);
                }
            }

            // Reached only when inference yields no schema at all.
            return string.Empty;
        }

        /// <summary>
        /// Applies a change, then offers it to the handlers; a cancelled change is undone.
        /// </summary>
        private void ChangeSource(Action<SourceDataControlData> change, bool ask)
        {
            // Ignores changes raised while the control is refreshing itself or before FillControl.
            if (_updating || Controller == null)
            {
                return;
            }

            // The snapshot is taken before the change so a cancel can put it back, and it stays in
            // the public field so handlers can see the previous settings.
            _lastState = (SourceDataControlData)Controller.SourceControlData.Clone();
            change(Controller.SourceControlData);
            // The any-type flags are recomputed before any handler runs, so handlers see the state
            // of the new source.
            Controller.SourceChanged();

            // An edit that leaves the data equal to the snapshot, such as picking the item already
            // selected, raises no events.
            if (_lastState.CompareTo(Controller.SourceControlData) == 0)
            {
                ResetBindings();
                return;
            }

            var args = new DataSourceChangedEventArgs(ask);
            DataSourceChanged?.Invoke(args);
            if (!args.Cancel)
            {
                // CustomSchemaChanged is asked only when DataSourceChanged did not cancel, and it
                // can still cancel.
                CustomSchemaChanged?.Invoke(this, args);
            }

            if (args.Cancel)
            {
                // After the restore, ResetBindings below puts the controls back on the previous
                // choice.
                Restore(_lastState);
            }
            else
            {
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }

            ResetBindings();
        }

        private void Restore(SourceDataControlData state)
        {
            // The fields are copied into the controller's existing data object, because the
            // controller keeps that instance in a readonly field and cannot take a new one.
            var data = Controller.SourceControlData;
            data.DataSourceType = state.DataSourceType;
            data.SelectedStepSource = state.SelectedStepSource;
            data.SchemaConfig = state.SchemaConfig;
            data.SourceVariable = state.SourceVariable;
            // Recomputed so the any-type flags match the restored source again.
            Controller.SourceChanged();
        }
    }
}
