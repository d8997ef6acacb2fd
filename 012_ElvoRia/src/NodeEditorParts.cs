/*
 * Builds the WinForms pieces of the node editor: a hint bar, a field list with a property grid,
 * and a plain-text template editor with a resource list. The two editor controls hold no data of
 * their own. The owner assigns Fields, Html and Resources and supplies the delegates that add,
 * remove, duplicate or extract, so a button whose delegate is unset does nothing. Dropped strings
 * are passed out as TextDrop or ViewDrop events, which let the owner rewrite or cancel the text
 * before it becomes a field or is inserted at the caret. When the caret moves in the template, the
 * {{name}} fields under it are reported through FieldSelected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DrasaFen;
using MelvitoData;
using MinoFen;

namespace ElvoRia
{
    /// <summary>A hint line shown above an editor.</summary>
    public class ToolTipControl : UserControl
    {
        private readonly Label label = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(6, 0, 0, 0) };

        public ToolTipControl()
        {
            BackColor = SystemColors.Info;
            ForeColor = SystemColors.InfoText;
            Controls.Add(label);
        }

        [DefaultValue("")]
        public string Message
        {
            // Message is only the label's text, so setting it needs no refresh call.
            get => label.Text;
            set => label.Text = value;
        }
    }

    /// <summary>
    /// The fields of the selected node: a list to add, duplicate and remove fields and a property
    /// grid to edit the selected ones. A marker dropped on the list becomes a new field.
    /// </summary>
    public class NodeFieldsControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// MultiExtended selection lets shift and ctrl pick several fields, which the grid then
        /// edits together; AllowDrop is needed for the drag events wired in the constructor.
        /// </summary>
        private readonly ListBox list = new ListBox { Name = "fields", Dock = DockStyle.Fill, SelectionMode = SelectionMode.MultiExtended, IntegralHeight = false, AllowDrop = true };
        private readonly PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Bottom, Height = 220, ToolbarVisible = false, HelpVisible = false };
        /// <summary>
        /// The last list assigned through Fields; the ListBox holds the same items, so the two
        /// match until Fields is set again.
        /// </summary>
        private IReadOnlyList<FieldViewModel> fields;

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler FocusRequested;
        public event TextDropEventHandler TextDrop;

        public NodeFieldsControl()
        {
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 30 };
            // Each Add asks for a field named Field with no value; whether the name may repeat is
            // left to AddFieldDelegate.
            buttons.Controls.Add(Button("Add", () => AddField(new NewFieldModel { Name = "Field" })));
            buttons.Controls.Add(Button("Duplicate", () => ForSelected(DuplicateFieldDelegate)));
            buttons.Controls.Add(Button("Remove", () => ForSelected(RemoveFieldDelegate)));
            // The fill-docked list is added before the bottom grid and the top buttons, so
            // WinForms docks those edges first and the list takes the space left between them.
            Controls.Add(list);
            Controls.Add(grid);
            Controls.Add(buttons);
            // Whatever is selected, by a click or by TrySelectFields, goes to the grid; with
            // several items selected the grid shows only the properties they share.
            list.SelectedIndexChanged += (s, e) => grid.SelectedObjects = list.SelectedItems.Cast<object>().ToArray();
            // Refresh redraws the list, so an edited property that feeds an item's display text
            // shows at once.
            grid.PropertyValueChanged += (s, e) => list.Refresh();
            // Only string data is accepted; other drags show the no-drop cursor and never reach
            // List_DragDrop.
            list.DragEnter += (s, e) => e.Effect = e.Data.GetDataPresent(typeof(string)) ? DragDropEffects.Copy : DragDropEffects.None;
            list.DragDrop += List_DragDrop;
        }

        private static Button Button(string text, Action action)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += (s, e) => action();
            return button;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Func<NewFieldModel, bool> AddFieldDelegate { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Action<FieldViewModel> RemoveFieldDelegate { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Action<FieldViewModel> DuplicateFieldDelegate { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IReadOnlyCollection<string> Columns { get; set; }

        /// <summary>
        /// Setting Fields rebuilds the list from scratch: null gives an empty list, and each item's
        /// FocusRequested is forwarded as this control's FocusRequested. BeginUpdate and EndUpdate
        /// stop the list from repainting once per item.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IReadOnlyList<FieldViewModel> Fields
        {
            get => fields;
            set
            {
                fields = value;
                list.BeginUpdate();
                list.Items.Clear();
                foreach (var item in value ?? new FieldViewModel[0])
                {
                    list.Items.Add(item);
                    item.FocusRequested += (s, e) => FocusRequested?.Invoke(this, EventArgs.Empty);
                }
                list.EndUpdate();
                // The grid is emptied because the objects it showed may no longer be in the list.
                grid.SelectedObjects = new object[0];
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Fields)));
            }
        }

        /// <summary>Selects the fields with these names, when the list has them.</summary>
        public void TrySelectFields(IEnumerable<string> names)
        {
            // A null name list counts as empty, so the call then only clears the selection.
            var wanted = new HashSet<string>(names ?? Enumerable.Empty<string>());
            // Clearing first means no part of the old selection survives. For names [A, C] over
            // items A, B, C, items 0 and 2 end up selected.
            list.ClearSelected();
            for (int i = 0; i < list.Items.Count; i++)
            {
                if (wanted.Contains(((FieldViewModel)list.Items[i]).Name)) list.SetSelected(i, true);
            }
        }

        private void ForSelected(Action<FieldViewModel> action)
        {
            if (action == null) return;
            // The selection is copied to an array first, so an action that changes the list, for
            // example by reassigning Fields, cannot disturb the loop.
            foreach (var item in list.SelectedItems.Cast<FieldViewModel>().ToArray()) action(item);
        }

        private void AddField(NewFieldModel newField)
        {
            // With no AddFieldDelegate set, neither the Add button nor a drop adds anything.
            AddFieldDelegate?.Invoke(newField);
        }

        private void List_DragDrop(object sender, DragEventArgs e)
        {
            var text = e.Data.GetData(typeof(string)) as string;
            if (text == null) return;
            // A TextDrop handler may rename or veto the new field. The field's name is args.Value
            // as the handlers left it, the dropped text itself becomes the field's Value, and
            // Cancel stops the add.
            var args = new TextDropEventArgs(text);
            TextDrop?.Invoke(this, args);
            if (args.Cancel) return;
            AddField(new NewFieldModel { Name = args.Value, Value = text });
        }
    }

    /// <summary>
    /// The template as HTML text with the resources stored with it. Text dropped on it is put at
    /// the caret (a node marker becomes the node's table); the fields around the caret are
    /// reported. The WYSIWYG editor (WebViewControl) needs the IE WebBrowser and is not used here.
    /// </summary>
    public class NodeTemplateEditorControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Matches a {{name}} field whose name contains no braces; group 1 is the name, so
        /// {{Total}} gives Total, and {{{x}}} is found as {{x}} starting one character in.
        /// </summary>
        private static readonly Regex FieldPattern = new Regex(@"\{\{([^{}]+)\}\}");

        /// <summary>
        /// Monospace text, no wrapping and both scroll bars suit editing HTML by hand;
        /// AcceptsReturn and AcceptsTab keep Enter and Tab in the text instead of pressing a button
        /// or moving focus.
        /// </summary>
        private readonly TextBox text = new TextBox { Name = "template", Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Both, WordWrap = false, AcceptsReturn = true, AcceptsTab = true, AllowDrop = true, Font = new Font(FontFamily.GenericMonospace, 9f) };
        private readonly ListBox resources = new ListBox { Name = "resources", Dock = DockStyle.Fill, IntegralHeight = false };
        private IReadOnlyList<ResourceViewModel> resourceViews;

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler ResourcesFocusRequested;
        public event ViewDropEventHandler ViewDrop;
        public event TextDropEventHandler TextDrop;
        public event FieldSelectedEventHandler FieldSelected;

        public NodeTemplateEditorControl()
        {
            var resourceButtons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 60 };
            // The change to Resources is reported only when AddResourceDelegate returns true, so a
            // cancelled or failed add raises nothing.
            resourceButtons.Controls.Add(Button("Add Resource", () => { if (AddResourceDelegate?.Invoke() == true) PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Resources))); }));
            // Remove acts only on a selected ResourceViewModel and leaves any refresh of Resources
            // to the delegate.
            resourceButtons.Controls.Add(Button("Remove Resource", () => { if (resources.SelectedItem is ResourceViewModel r) RemoveResourceDelegate?.Invoke(r); }));
            resourceButtons.Controls.Add(Button("Extract", () => ExtractDelegate?.Invoke()));
            var resourcePanel = new Panel { Dock = DockStyle.Bottom, Height = 150 };
            resourcePanel.Controls.Add(resources);
            resourcePanel.Controls.Add(resourceButtons);
            Controls.Add(text);
            Controls.Add(resourcePanel);
            resources.Enter += (s, e) => ResourcesFocusRequested?.Invoke(this, EventArgs.Empty);
            // Raised on every edit, and also when Html is assigned a different text, because
            // assigning Text fires TextChanged as well.
            text.TextChanged += (s, e) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Html)));
            // Key release and mouse release are the points where the caret has settled, so the
            // fields are reported after each move or click.
            text.KeyUp += (s, e) => ReportFields();
            text.MouseUp += (s, e) => ReportFields();
            text.DragEnter += (s, e) => e.Effect = e.Data.GetDataPresent(typeof(string)) ? DragDropEffects.Copy : DragDropEffects.None;
            text.DragDrop += Text_DragDrop;
        }

        private static Button Button(string caption, Action action)
        {
            var button = new Button { Text = caption, AutoSize = true };
            button.Click += (s, e) => action();
            return button;
        }

        /// <summary>The node whose table holds the caret; the text editor does not track it.</summary>
        public string CurrentNode => null;

        [DefaultValue("")]
        public string Html
        {
            get => text.Text;
            // Null becomes an empty string, so Html never returns null.
            set => text.Text = value ?? string.Empty;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IReadOnlyList<ResourceViewModel> Resources
        {
            get => resourceViews;
            // Replaces the list items with the given resources, and null clears the list; no
            // PropertyChanged is raised here.
            set
            {
                resourceViews = value;
                resources.Items.Clear();
                foreach (var r in value ?? new ResourceViewModel[0]) resources.Items.Add(r);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Func<bool> AddResourceDelegate { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Action<ResourceViewModel> RemoveResourceDelegate { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Action<IEnumerable<ResourceData>> SetResourcesDelegate { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Action ExtractDelegate { get; set; }

        /// <summary>Text edits go to Html at once, so there is nothing pending.</summary>
        public void Commit()
        {
        }

        public void RequestTemplateFocus() => text.Focus();

        /// <summary>Puts markup at the caret.</summary>
        public void Insert(string html)
        {
            // Setting SelectedText replaces any selected text, so with a selection the markup
            // overwrites it; afterwards the caret sits after the inserted markup.
            text.SelectedText = html;
        }

        private void ReportFields()
        {
            // A field is reported when the caret lies between its first brace and the position
            // just after its closing braces, with that end pushed out by the selection length. In
            // "Hi {{Name}}!" the match starts at 3 and is 8 long, so carets 3 through 11 report
            // Name and caret 12 reports nothing. When no field qualifies, FieldSelected is not
            // raised.
            var caret = text.SelectionStart;
            var names = FieldPattern.Matches(text.Text).Cast<Match>()
                .Where(m => caret >= m.Index && caret <= m.Index + m.Length + text.SelectionLength)
                .Select(m => m.Groups[1].Value)
                .ToArray();
            if (names.Length > 0) FieldSelected?.Invoke(this, new FieldSelectedEventArgs(names));
        }

        private void Text_DragDrop(object sender, DragEventArgs e)
        {
            var value = e.Data.GetData(typeof(string)) as string;
            if (value == null) return;
            // Drag coordinates are in screen pixels, so they are turned into client coordinates
            // before the character under the mouse is found. The selection is then collapsed so
            // Insert puts the drop there instead of replacing selected text.
            var caret = text.GetCharIndexFromPosition(text.PointToClient(new Point(e.X, e.Y)));
            text.SelectionStart = caret;
            text.SelectionLength = 0;
            // A node marker goes to the ViewDrop handlers, which resolve it into a table whose
            // HTML is inserted. If no handler sets Resolved, nothing is inserted, and TextDrop is
            // never raised for markers.
            if (DataMarker.IsNode(value))
            {
                var args = new ViewDropEventArgs { View = DataMarker.UnwrapNode(value) };
                ViewDrop?.Invoke(this, args);
                if (args.Resolved != null) Insert(args.Resolved.MakeTable(true).Html);
                return;
            }
            // Any other text goes through TextDrop, where a handler can change Value or cancel the
            // insert.
            var drop = new TextDropEventArgs(value);
            TextDrop?.Invoke(this, drop);
            if (!drop.Cancel) Insert(drop.Value);
        }
    }
}
