namespace ElvoRia
{
    partial class StructureControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.viewsTree = new System.Windows.Forms.TreeView();
            this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setAsDocumentGeneratorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.templatesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.subtotalsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.convertToFlatTableToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.grandTotalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.propertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // viewsTree
            // 
            this.viewsTree.AllowDrop = true;
            this.viewsTree.ContextMenuStrip = this.contextMenu;
            this.viewsTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewsTree.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.viewsTree.HideSelection = false;
            this.viewsTree.ImageIndex = 0;
            this.viewsTree.ImageList = this.imageList;
            this.viewsTree.LabelEdit = true;
            this.viewsTree.Location = new System.Drawing.Point(0, 0);
            this.viewsTree.Name = "viewsTree";
            this.viewsTree.SelectedImageIndex = 0;
            this.viewsTree.Size = new System.Drawing.Size(150, 150);
            this.viewsTree.TabIndex = 0;
            this.viewsTree.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.viewsTree_BeforeLabelEdit);
            this.viewsTree.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.viewsTree_AfterLabelEdit);
            this.viewsTree.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.ViewsTree_DrawNode);
            this.viewsTree.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.viewsTree_ItemDrag);
            this.viewsTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.viewsTree_AfterSelect);
            this.viewsTree.DragDrop += new System.Windows.Forms.DragEventHandler(this.viewsTree_DragDrop);
            this.viewsTree.DragEnter += new System.Windows.Forms.DragEventHandler(this.viewsTree_DragEnter);
            this.viewsTree.DragOver += new System.Windows.Forms.DragEventHandler(this.viewsTree_DragOver);
            this.viewsTree.KeyDown += new System.Windows.Forms.KeyEventHandler(this.viewsTree_KeyDown);
            this.viewsTree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.viewsTree_MouseDown);
            // 
            // contextMenu
            // 
            this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editToolStripMenuItem,
            this.propertiesToolStripMenuItem,
            this.removeToolStripMenuItem,
            this.setAsDocumentGeneratorToolStripMenuItem,
            this.templatesToolStripMenuItem});
            this.contextMenu.Name = "contextMenu";
            this.contextMenu.Size = new System.Drawing.Size(219, 136);
            this.contextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenu_Opening);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(218, 22);
            this.editToolStripMenuItem.Text = "&Edit";
            this.editToolStripMenuItem.Click += new System.EventHandler(this.editToolStripMenuItem_Click);
            // 
            // removeToolStripMenuItem
            // 
            this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
            this.removeToolStripMenuItem.Size = new System.Drawing.Size(218, 22);
            this.removeToolStripMenuItem.Text = "&Remove";
            this.removeToolStripMenuItem.Click += new System.EventHandler(this.removeToolStripMenuItem_Click);
            // 
            // setAsDocumentGeneratorToolStripMenuItem
            // 
            this.setAsDocumentGeneratorToolStripMenuItem.Name = "setAsDocumentGeneratorToolStripMenuItem";
            this.setAsDocumentGeneratorToolStripMenuItem.Size = new System.Drawing.Size(218, 22);
            this.setAsDocumentGeneratorToolStripMenuItem.Text = "&Set as Document Generator";
            this.setAsDocumentGeneratorToolStripMenuItem.Click += new System.EventHandler(this.setAsDocumentGeneratorToolStripMenuItem_Click);
            // 
            // templatesToolStripMenuItem
            // 
            this.templatesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.subtotalsToolStripMenuItem,
            this.convertToFlatTableToolStripMenuItem,
            this.grandTotalToolStripMenuItem,
            this.groupToolStripMenuItem});
            this.templatesToolStripMenuItem.Name = "templatesToolStripMenuItem";
            this.templatesToolStripMenuItem.Size = new System.Drawing.Size(218, 22);
            this.templatesToolStripMenuItem.Text = "&Templates";
            // 
            // subtotalsToolStripMenuItem
            // 
            this.subtotalsToolStripMenuItem.Name = "subtotalsToolStripMenuItem";
            this.subtotalsToolStripMenuItem.Size = new System.Drawing.Size(194, 22);
            this.subtotalsToolStripMenuItem.Text = "Add Subtotals";
            this.subtotalsToolStripMenuItem.Click += new System.EventHandler(this.SubtotalsToolStripMenuItem_Click);
            // 
            // convertToFlatTableToolStripMenuItem
            // 
            this.convertToFlatTableToolStripMenuItem.Name = "convertToFlatTableToolStripMenuItem";
            this.convertToFlatTableToolStripMenuItem.Size = new System.Drawing.Size(194, 22);
            this.convertToFlatTableToolStripMenuItem.Text = "Convert to Flat Table";
            this.convertToFlatTableToolStripMenuItem.Click += new System.EventHandler(this.ConvertToFlatTableToolStripMenuItem_Click);
            // 
            // grandTotalToolStripMenuItem
            // 
            this.grandTotalToolStripMenuItem.Name = "grandTotalToolStripMenuItem";
            this.grandTotalToolStripMenuItem.Size = new System.Drawing.Size(194, 22);
            this.grandTotalToolStripMenuItem.Text = "Convert to Grand Total";
            this.grandTotalToolStripMenuItem.Click += new System.EventHandler(this.GrandTotalToolStripMenuItem_Click);
            // 
            // groupToolStripMenuItem
            // 
            this.groupToolStripMenuItem.Name = "groupToolStripMenuItem";
            this.groupToolStripMenuItem.Size = new System.Drawing.Size(194, 22);
            this.groupToolStripMenuItem.Text = "Convert to Group";
            this.groupToolStripMenuItem.Click += new System.EventHandler(this.GroupToolStripMenuItem_Click);
            // 
            // imageList
            // 
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageList.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // propertiesToolStripMenuItem
            // 
            this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
            this.propertiesToolStripMenuItem.Size = new System.Drawing.Size(218, 22);
            this.propertiesToolStripMenuItem.Text = "&Properties";
            this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.PropertiesToolStripMenuItem_Click);
            // 
            // StructureControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.viewsTree);
            this.Name = "StructureControl";
            this.contextMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.TreeView viewsTree;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.ContextMenuStrip contextMenu;
        private System.Windows.Forms.ToolStripMenuItem removeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setAsDocumentGeneratorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem templatesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem subtotalsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem grandTotalToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem groupToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem convertToFlatTableToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem propertiesToolStripMenuItem;
    }
}
