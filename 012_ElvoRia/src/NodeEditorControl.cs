/*
 * Places a field list and a template editor side by side under a tip banner, and exposes their
 * data, callbacks and events as its own so a host works with one control. Most properties and
 * events pass straight through to one of the two child editors. Drag-and-drop runs through this
 * control: text dropped on the template can register a new field through AddFieldDelegate and be
 * replaced by a field marker. Selecting fields in the template selects them in the field list.
 * Change notices for CurrentNode, Html and Fields from the children are raised again as this
 * control's PropertyChanged. InitializeComponent must run before any pass-through is used, because
 * they dereference the child fields it creates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using DrasaFen;
using MelvitoData;
using MinoFen;

namespace ElvoRia
{
    public class NodeEditorControl : UserControl, INotifyPropertyChanged
    {
        private IContainer components;
        private NodeTemplateEditorControl viewTemplateEditor;
        private NodeFieldsControl viewFieldsControl1;
        private Panel panel1;
        private Label label1;
        private Panel panel2;
        private Splitter splitter1;
        private Panel panel3;
        private ToolTipControl toolTipControl1;
        /// <summary>
        /// Backing delegate for SplitterLayout; it is invoked only from the SplitterMoved handler
        /// attached in the constructor.
        /// </summary>
        private LayoutEventHandler splitterLayout;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false), DefaultValue(0)]
        public int SplitterPosition
        {
            // Reads and writes the splitter directly, so the value is the left field panel's width
            // in pixels, bounded by the splitter's MinSize of 175 and MinExtra of 500.
            get => splitter1.SplitPosition;
            set => splitter1.SplitPosition = value;
        }

        /// <summary>
        /// This lets a host react after the divider moves, for example to read SplitterPosition.
        /// </summary>
        public event LayoutEventHandler SplitterLayout
        {
            add => splitterLayout += value;
            remove => splitterLayout -= value;
        }

        public event EventHandler ResourcesFocusRequested
        {
            // Handlers are attached to the template editor's own event; this control keeps no
            // handler list for it.
            add => viewTemplateEditor.ResourcesFocusRequested += value;
            remove => viewTemplateEditor.ResourcesFocusRequested -= value;
        }

        public event EventHandler FocusRequested
        {
            add => viewFieldsControl1.FocusRequested += value;
            remove => viewFieldsControl1.FocusRequested -= value;
        }

        public event ViewDropEventHandler ViewDrop
        {
            add => viewTemplateEditor.ViewDrop += value;
            remove => viewTemplateEditor.ViewDrop -= value;
        }

        /// <summary>
        /// Read-only here; its change notice arrives through ViewTemplateEditor_PropertyChanged.
        /// </summary>
        public string CurrentNode => viewTemplateEditor.CurrentNode;

        [DefaultValue("")]
        [Bindable(true)]
        public string Html
        {
            get => viewTemplateEditor.Html;
            set => viewTemplateEditor.Html = value;
        }

        [DefaultValue((string)null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IReadOnlyList<ResourceViewModel> Resources
        {
            get => viewTemplateEditor.Resources;
            set => viewTemplateEditor.Resources = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue((string)null)]
        public Func<NewFieldModel, bool> AddFieldDelegate
        {
            get => viewFieldsControl1.AddFieldDelegate;
            set => viewFieldsControl1.AddFieldDelegate = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue((string)null)]
        public Action<FieldViewModel> RemoveFieldDelegate
        {
            get => viewFieldsControl1.RemoveFieldDelegate;
            set => viewFieldsControl1.RemoveFieldDelegate = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue((string)null)]
        public Action<FieldViewModel> DuplicateFieldDelegate
        {
            get => viewFieldsControl1.DuplicateFieldDelegate;
            set => viewFieldsControl1.DuplicateFieldDelegate = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue((string)null)]
        public Func<bool> AddResourceDelegate
        {
            get => viewTemplateEditor.AddResourceDelegate;
            set => viewTemplateEditor.AddResourceDelegate = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue((string)null)]
        public Action<ResourceViewModel> RemoveResourceDelegate
        {
            get => viewTemplateEditor.RemoveResourceDelegate;
            set => viewTemplateEditor.RemoveResourceDelegate = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue((string)null)]
        public Action<IEnumerable<ResourceData>> SetResourcesDelegate
        {
            get => viewTemplateEditor.SetResourcesDelegate;
            set => viewTemplateEditor.SetResourcesDelegate = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue((string)null)]
        public Action ExtractDelegate
        {
            get => viewTemplateEditor.ExtractDelegate;
            set => viewTemplateEditor.ExtractDelegate = value;
        }

        [DefaultValue((string)null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Bindable(true)]
        public IReadOnlyList<FieldViewModel> Fields
        {
            get => viewFieldsControl1.Fields;
            set => viewFieldsControl1.Fields = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue((string)null)]
        [Bindable(true)]
        public IReadOnlyCollection<string> Columns
        {
            get => viewFieldsControl1.Columns;
            set => viewFieldsControl1.Columns = value;
        }

        public NodeEditorControl()
        {
            this.InitializeComponent();

            // Passes the splitter as sender and names SplitterPosition as the affected property,
            // so a host knows which value to read back; with no subscriber the move is ignored.
            splitter1.SplitterMoved += (s, e) => splitterLayout?.Invoke(splitter1, new LayoutEventArgs(splitter1, nameof(SplitterPosition)));
            // This is in addition to the designer-wired htmlEditorControl1_PropertyChanged, so
            // every template editor change notice reaches two handlers: one relays CurrentNode and
            // the other relays Html.
            viewTemplateEditor.PropertyChanged += ViewTemplateEditor_PropertyChanged;
        }

        private void ViewTemplateEditor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only CurrentNode is relayed; every other name falls through with no effect.
            switch (e.PropertyName)
            {
                case "CurrentNode":
                    OnPropertyChanged(e.PropertyName);
                    break;
            }
        }

        private void htmlEditorControl1_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Html")
                OnPropertyChanged(e.PropertyName);
        }

        private void viewFieldsControl1_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Fields")
                OnPropertyChanged(e.PropertyName);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Every caller here passes the child's property name explicitly, so CallerMemberName never
        /// supplies it.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = "") =>
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        private void htmlEditorControl1_TextDrop(object sender, TextDropEventArgs e)
        {
            // Text that BpaMarker.TryParse rejects leaves the event untouched, so the drop goes
            // ahead with the original text.
            if (!BpaMarker.TryParse(e.Value, out var field))
                return;

            // Value keeps the raw dropped text, while Name starts as the parsed marker's Value.
            var newField = new NewFieldModel
            {
                Value = e.Value,
                Name = field.Value
            };

            // A missing delegate counts as a refusal through the null-coalescing false, so with no
            // AddFieldDelegate set, every parsed drop is cancelled.
            if (!(AddFieldDelegate?.Invoke(newField) ?? false))
            {
                e.Cancel = true;
                return;
            }

            // Name is read after the delegate runs, so a name the delegate changed is the one that
            // gets wrapped into the inserted text.
            e.Value = FieldMarker.Wrap(newField.Name);
        }

        private void htmlEditorControl1_FieldSelected(object sender, FieldSelectedEventArgs e)
        {
            // Keeps the field list in step with the fields selected in the template.
            viewFieldsControl1.TrySelectFields(e.Names);
        }

        private void viewFieldsControl1_TextDrop(object sender, TextDropEventArgs e)
        {
            // A drop on the field list is cut down to the marker's Value when it parses; any other
            // text stays as dropped.
            if (BpaMarker.TryParse(e.Value, out var marker))
            {
                e.Value = marker.Value;
            }
        }

        internal void Commit()
        {
            // Only the template editor is committed; the field list has no commit step here.
            viewTemplateEditor.Commit();
        }

        internal void RequestTemplatFocus() => viewTemplateEditor.RequestTemplateFocus();

        #region IDisposable Support

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// The tip banner docks at the top at 40 px and panel3 fills the rest. Inside panel3,
        /// panel1 docks left at 300 px, the splitter takes Splitter's default left dock beside it,
        /// and panel2 fills the remainder. Controls are added in reverse order because the last one
        /// added docks first. MinSize 175 and MinExtra 500 keep the field panel at least 175 px
        /// wide and the template side at least 500 px. The child events are wired to the handlers
        /// above here.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new Panel();
            this.viewFieldsControl1 = new NodeFieldsControl();
            this.label1 = new Label();
            this.panel2 = new Panel();
            this.viewTemplateEditor = new NodeTemplateEditorControl();
            this.splitter1 = new Splitter();
            this.panel3 = new Panel();
            this.toolTipControl1 = new ToolTipControl();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            //
            // panel1
            //
            this.panel1.Controls.Add(this.viewFieldsControl1);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = DockStyle.Left;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Margin = new Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(300, 355);
            this.panel1.TabIndex = 4;
            //
            // viewFieldsControl1
            //
            this.viewFieldsControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.viewFieldsControl1.Location = new Point(3, 16);
            this.viewFieldsControl1.Name = "viewFieldsControl1";
            this.viewFieldsControl1.Size = new Size(294, 336);
            this.viewFieldsControl1.TabIndex = 2;
            this.viewFieldsControl1.TextDrop += new TextDropEventHandler(this.viewFieldsControl1_TextDrop);
            this.viewFieldsControl1.PropertyChanged += new PropertyChangedEventHandler(this.viewFieldsControl1_PropertyChanged);
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Location = new Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(37, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Fields:";
            //
            // panel2
            //
            this.panel2.Controls.Add(this.viewTemplateEditor);
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Location = new Point(303, 0);
            this.panel2.Margin = new Padding(0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(447, 355);
            this.panel2.TabIndex = 5;
            //
            // viewTemplateEditor
            //
            this.viewTemplateEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.viewTemplateEditor.Location = new Point(3, 0);
            this.viewTemplateEditor.Name = "viewTemplateEditor";
            this.viewTemplateEditor.Size = new Size(441, 352);
            this.viewTemplateEditor.TabIndex = 1;
            this.viewTemplateEditor.TextDrop += new TextDropEventHandler(this.htmlEditorControl1_TextDrop);
            this.viewTemplateEditor.FieldSelected += new FieldSelectedEventHandler(this.htmlEditorControl1_FieldSelected);
            this.viewTemplateEditor.PropertyChanged += new PropertyChangedEventHandler(this.htmlEditorControl1_PropertyChanged);
            //
            // splitter1
            //
            this.splitter1.Location = new Point(300, 0);
            this.splitter1.MinExtra = 500;
            this.splitter1.MinSize = 175;
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new Size(3, 355);
            this.splitter1.TabIndex = 6;
            this.splitter1.TabStop = false;
            //
            // panel3
            //
            this.panel3.Controls.Add(this.panel2);
            this.panel3.Controls.Add(this.splitter1);
            this.panel3.Controls.Add(this.panel1);
            this.panel3.Dock = DockStyle.Fill;
            this.panel3.Location = new Point(0, 40);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(750, 355);
            this.panel3.TabIndex = 4;
            //
            // toolTipControl1
            //
            this.toolTipControl1.Dock = DockStyle.Top;
            this.toolTipControl1.Location = new Point(0, 0);
            this.toolTipControl1.Message = "Add and remove fields for the highlighted node in the Structure.  This can include Browser nodes such as variables.";
            this.toolTipControl1.Name = "toolTipControl1";
            this.toolTipControl1.Size = new Size(750, 40);
            this.toolTipControl1.TabIndex = 4;
            //
            // NodeEditorControl
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.toolTipControl1);
            this.Name = "NodeEditorControl";
            this.Size = new Size(750, 395);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
