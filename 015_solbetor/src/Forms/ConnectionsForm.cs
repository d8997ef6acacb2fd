/*
 * Shows a dialog that lists connection entries loaded through an injected callback and lets the
 * user add, edit or remove one, or change its default flag. All data work goes to the callbacks
 * passed to the constructor. Each action runs through DoConnectionJob, which afterwards reloads
 * the list with RefreshConnections, keeping the selection by Guid, and then updates the button
 * state. A right-click first selects the item under the pointer, so the context menu's Opening
 * handler can pick which of its two items to show from that entry's Default flag. Control captions
 * come from the translate callback, keyed by the component and resource ids below.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using solbetor.Models;

// ReSharper disable LocalizableElement

namespace solbetor.Forms
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class ConnectionsForm : Form
    {
        /// <summary>
        /// Passed as the component id on every Translate call; the IDS_ constants below are the
        /// resource ids that go with it.
        /// </summary>
        private const int CID_IWTSMAIL = 19;

        private const int IDS_TSMAIL_ADD = 141;
        private const int IDS_TSMAIL_EDIT = 142;
        private const int IDS_TSMAIL_REMOVE = 143;

        private const int IDS_TSMAIL_CONNECTIONS_GROUP = 144;
        private const int IDS_TSMAIL_DO_YOUT_WANT_TO_REMOVE = 145;

        private const int IDS_TSMAIL_CLOSE = 148;
        private const int IDS_TSMAIL_CONNECTIONS_TITLE = 149;

        private readonly TranslateDelegate _translate;

        private readonly GetAllConnectionsDelegate _getAllConnections;
        private readonly RemoveConnectionDelegate _removeConnection;
        private readonly SetDefaultConnectionDelegate _setdefaultConnection;
        private readonly EditConnectionDelegate _editConnection;
        private readonly AddConnectionDelegate _addConnection;
        private readonly ContextMenuStrip collectionRoundMenuStrip;
        private readonly ToolStripMenuItem toolStripMenuItem1;
        private readonly ToolStripMenuItem toolStripMenuItem2;

        /// <summary>
        /// Parameterless overload wires callbacks that do nothing: translation returns the default
        /// text unchanged and the loader yields no entries, so the form opens with an empty list.
        /// </summary>
        public ConnectionsForm() : this(
            (defaultText, _, _, _) => defaultText,
            _ => { return Enumerable.Empty<ConnectionInfo>(); },
            (_, _) => { },
            (_, _) => { },
            _ => { },
            (_, _, _) => { })
        {
        }

        // ReSharper disable once MemberCanBePrivate.Global
        public ConnectionsForm(
            TranslateDelegate translate,
            GetAllConnectionsDelegate getAllConnections,
            RemoveConnectionDelegate removeConnection,
            EditConnectionDelegate editConnection,
            AddConnectionDelegate addConnection,
            SetDefaultConnectionDelegate setdefaultConnection)
        {
            _getAllConnections = getAllConnections;
            _removeConnection = removeConnection;
            _editConnection = editConnection;
            _addConnection = addConnection;
            _setdefaultConnection = setdefaultConnection;
            // This fallback is used only when translate is null, and it wraps the pieces in
            // markers: component 19, resource 141 and "<&Add>" give "##19#141#<&Add>##". The
            // default text sits inside the format string, so any {0}-style placeholder in it is
            // filled from args.
            _translate = translate ?? ((defaultString, component, resource, args) =>
                string.Format($"##{component}#{resource}#{defaultString}##", args.ToArray()));

            // The controls must exist before the captions below are assigned to them.
            InitializeComponent();

            connections.Text =
                Translate("<Connections>", IDS_TSMAIL_CONNECTIONS_GROUP);

            btnClose.Text =
                Translate("<&Close>", IDS_TSMAIL_CLOSE);

            btnRemove.Text =
                Translate("<&Remove>", IDS_TSMAIL_REMOVE);
            btnEdit.Text =
                Translate("<&Edit>", IDS_TSMAIL_EDIT);
            btnAdd.Text =
                Translate("<&Add>", IDS_TSMAIL_ADD);
            Text =
                Translate("<Send Message(SMTP) - Global Configuration>", IDS_TSMAIL_CONNECTIONS_TITLE);

            toolStripMenuItem1 = new ToolStripMenuItem
            {
                Text = "Set for use with legacy task import"
            };
            toolStripMenuItem1.Click += toolStripMenuItem_Click;


            toolStripMenuItem2 = new ToolStripMenuItem
            {
                Text = "Remove legacy task import setting"
            };
            toolStripMenuItem2.Click += toolStripMenuItem2_Click;

            // The menu is attached to the list, so it opens on a right-click over it, after the
            // MouseDown handler has already moved the selection to the clicked item.
            collectionRoundMenuStrip = new ContextMenuStrip();
            collectionRoundMenuStrip.Items.AddRange(new ToolStripItem[]
            {
                toolStripMenuItem1,
                toolStripMenuItem2
            });
            collectionRoundMenuStrip.Opening += CollectionRoundMenuStrip_Opening;

            listConnections.ContextMenuStrip = collectionRoundMenuStrip;
        }

        private void CollectionRoundMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            // Cancelling suppresses the menu entirely when no entry is selected, so neither menu
            // item can run without a selection.
            if (listConnections.SelectedItem is not ConnectionInfo entry)
            {
                e.Cancel = true;
                return;
            }

            // Exactly one item is shown: the set item for a non-default entry and the remove item
            // for the default one.
            var isDefault = entry.Default;
            toolStripMenuItem1.Visible = !isDefault;
            toolStripMenuItem2.Visible = isDefault;
        }

        /// <summary>
        /// A double-click edits the selected entry; with nothing selected, only the refresh in
        /// DoConnectionJob runs.
        /// </summary>
        private void listConnections_DoubleClick(object sender, EventArgs e) => DoEdit();

        // ReSharper disable once UnusedMember.Local
        private void btnAdd_Click(object sender, EventArgs e) => DoAdd();

        // ReSharper disable once UnusedMember.Local
        private void btnRemove_Click(object sender, EventArgs e) => DoRemove();

        // ReSharper disable once UnusedMember.Local
        private void btnEdit_Click(object sender, EventArgs e) => DoEdit();

        private void ConnectionsForm_Load(object sender, EventArgs e) => RefreshConnections();

        private void toolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoChangeDefault(true);
            RefreshUiState();
        }

        private void toolStripMenuItem2_Click(object sender, EventArgs e)
        {
            // No separate RefreshUiState call follows here, because DoConnectionJob already
            // refreshes both the list and the buttons.
            DoChangeDefault(false);
        }

        private void btnClose_Click(object sender, EventArgs e) => Close();

        private void listConnections_KeyDown(object sender, KeyEventArgs e)
        {
            // The Delete and Insert keys mirror the Remove and Add buttons and go through the same
            // confirmation and refresh path.
            if (e.KeyCode == Keys.Delete) DoRemove();
            if (e.KeyCode == Keys.Insert) DoAdd();
        }

        private void listConnections_SelectedIndexChanged(object sender, EventArgs e) => RefreshUiState();

        /// <summary>
        /// ToArray hands the callback a new array, not the caller's params array.
        /// </summary>
        private string Translate(string defaultText, int resourceId, params object[] args) =>
            _translate(defaultText, CID_IWTSMAIL, resourceId, args.ToArray());

        /// <summary>
        /// Each callback receives the form's window handle along with its arguments.
        /// </summary>
        private void DoAdd() => DoConnectionJob(() => _addConnection(Handle));

        private void DoRemove() => DoConnectionJob(() =>
        {
            // Nothing happens unless the selection is a ConnectionInfo marked Deletable; the
            // refresh in DoConnectionJob still runs afterwards.
            if (listConnections.SelectedItem is not ConnectionInfo entry || !entry.Deletable) return;
            // Button2 (No) is the default button, so pressing Enter keeps the connection.
            if (MessageBox.Show(
                    Translate("<Are you sure you want to remove this connection?>",
                        IDS_TSMAIL_DO_YOUT_WANT_TO_REMOVE),
                    entry.Name,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            _removeConnection(Handle, entry);
        });

        private void DoEdit() => DoConnectionJob(() =>
        {
            if (listConnections.SelectedItem is ConnectionInfo entry)
                _editConnection(Handle, entry);
        });

        private void DoChangeDefault(bool defaultFlag) => DoConnectionJob(() =>
        {
            if (listConnections.SelectedItem is ConnectionInfo entry)
                _setdefaultConnection(Handle, entry, defaultFlag);
        });

        /// <summary>
        /// The finally block reloads the list and the button state even when the job throws, and
        /// the exception still propagates to the caller. Early returns inside a job, such as a
        /// declined removal, also end in a refresh.
        /// </summary>
        private void DoConnectionJob(Action job)
        {
            try
            {
                job();
            }
            finally
            {
                RefreshConnections();
                RefreshUiState();
            }
        }

        private void RefreshConnections()
        {
            // The selection is read before Items.Clear drops it and is restored by matching Guid
            // rather than by reference, so it survives even when the callback returns fresh
            // objects.
            var connection = listConnections.SelectedItem as ConnectionInfo;
            // ToList materialises the callback's sequence once, before the list is cleared.
            var entries = _getAllConnections(Handle).ToList();

            listConnections.Items.Clear();
            foreach (var entry in entries)
            {
                listConnections.Items.Add(entry);
                if (connection != null && entry.Guid == connection.Guid)
                    listConnections.SelectedItem = entry;
            }
        }

        private void RefreshUiState()
        {
            // Buttons are only ever enabled here; with no ConnectionInfo selected, their current
            // state stays as it is, and both start disabled in the designer code.
            var selected = listConnections.SelectedItem is ConnectionInfo;

            if (listConnections.SelectedItem is ConnectionInfo)
            {
                btnRemove.Enabled = true;
                btnEdit.Enabled = selected;
            }
        }

        private void listConnections_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                return;
            }

            // IndexFromPoint returns ListBox.NoMatches for a click below the last item, which
            // leaves the selection unchanged.
            var index = listConnections.IndexFromPoint(e.Location);
            if (index != ListBox.NoMatches)
            {
                listConnections.SelectedIndex = index;
            }
        }

        /// <summary>
        /// Disposes the designer component container, if one was created, before the base form's
        /// own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(ConnectionsForm));
            connections = new GroupBox();
            listConnections = new ListBox();
            btnRemove = new Button();
            btnEdit = new Button();
            btnAdd = new Button();
            btnClose = new Button();
            connections.SuspendLayout();
            SuspendLayout();
            // 
            // connections
            // 
            connections.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            connections.Controls.Add(listConnections);
            connections.Controls.Add(btnRemove);
            connections.Controls.Add(btnEdit);
            connections.Controls.Add(btnAdd);
            connections.Location = new Point(12, 12);
            connections.Name = "connections";
            connections.Size = new Size(466, 285);
            connections.TabIndex = 0;
            connections.TabStop = false;
            connections.Text = "<Connections>";
            // 
            // listConnections
            // 
            listConnections.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            listConnections.FormattingEnabled = true;
            listConnections.Location = new Point(10, 19);
            listConnections.Margin = new Padding(10, 3, 3, 10);
            listConnections.Name = "listConnections";
            listConnections.Size = new Size(447, 225);
            listConnections.TabIndex = 0;
            listConnections.SelectedIndexChanged += listConnections_SelectedIndexChanged;
            listConnections.DoubleClick += listConnections_DoubleClick;
            listConnections.KeyDown += listConnections_KeyDown;
            listConnections.MouseDown += listConnections_MouseDown;
            // 
            // btnRemove
            // 
            btnRemove.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnRemove.Enabled = false;
            btnRemove.Location = new Point(301, 256);
            btnRemove.Name = "btnRemove";
            btnRemove.Size = new Size(75, 23);
            btnRemove.TabIndex = 11;
            btnRemove.Text = "<&Remove>";
            btnRemove.UseVisualStyleBackColor = true;
            btnRemove.Click += btnRemove_Click;
            // 
            // btnEdit
            // 
            btnEdit.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnEdit.Enabled = false;
            btnEdit.Location = new Point(382, 256);
            btnEdit.Name = "btnEdit";
            btnEdit.Size = new Size(75, 23);
            btnEdit.TabIndex = 12;
            btnEdit.Text = "<&Edit>";
            btnEdit.UseVisualStyleBackColor = true;
            btnEdit.Click += btnEdit_Click;
            // 
            // btnAdd
            // 
            btnAdd.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnAdd.Location = new Point(220, 256);
            btnAdd.Name = "btnAdd";
            btnAdd.Size = new Size(75, 23);
            btnAdd.TabIndex = 10;
            btnAdd.Text = "<&Add>";
            btnAdd.UseVisualStyleBackColor = true;
            btnAdd.Click += btnAdd_Click;
            // 
            // btnClose
            // 
            btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnClose.DialogResult = DialogResult.Cancel;
            btnClose.Location = new Point(394, 303);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(75, 23);
            btnClose.TabIndex = 13;
            btnClose.Text = "<&Close>";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += btnClose_Click;
            // 
            // ConnectionsForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnClose;
            ClientSize = new Size(490, 343);
            Controls.Add(btnClose);
            Controls.Add(connections);
            Icon = ((Icon)(resources.GetObject("$this.Icon")));
            Name = "ConnectionsForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "<Send Message(SMTP) - Global Configuration>";
            Load += ConnectionsForm_Load;
            connections.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private GroupBox connections;
        private Button btnRemove;
        private Button btnEdit;
        private Button btnAdd;
        private Button btnClose;
        private ListBox listConnections;
        private System.ComponentModel.IContainer components;
    }
}
