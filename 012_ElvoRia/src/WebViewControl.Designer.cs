using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ElvoRia
{
    partial class WebViewControl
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.browser = new MelvitoWebBrowser();
            this.insertContextMenu = new ContextMenuStrip(this.components);
            this.tableToolStripMenuItem = new ToolStripMenuItem();
            this.tableWithChildrenToolStripMenuItem = new ToolStripMenuItem();
            this.flatTableToolStripMenuItem = new ToolStripMenuItem();
            this.insertContextMenu.SuspendLayout();
            this.SuspendLayout();
            //
            // browser
            //
            this.browser.Dock = DockStyle.Fill;
            this.browser.IsWebBrowserContextMenuEnabled = false;
            this.browser.Location = new System.Drawing.Point(0, 0);
            this.browser.MinimumSize = new System.Drawing.Size(20, 20);
            this.browser.Name = "browser";
            this.browser.Size = new System.Drawing.Size(150, 150);
            this.browser.TabIndex = 0;
            this.browser.PreviewKeyDown += new PreviewKeyDownEventHandler(this.browser_PreviewKeyDown);
            //
            // insertContextMenu
            //
            this.insertContextMenu.Items.AddRange(new ToolStripItem[] {
            this.tableToolStripMenuItem,
            this.tableWithChildrenToolStripMenuItem,
            this.flatTableToolStripMenuItem});
            this.insertContextMenu.Name = "insertContextMenu";
            this.insertContextMenu.Size = new System.Drawing.Size(181, 92);
            this.insertContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.InsertContextMenu_Opening);
            //
            // tableToolStripMenuItem
            //
            this.tableToolStripMenuItem.Name = "tableToolStripMenuItem";
            this.tableToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.tableToolStripMenuItem.Text = "Table";
            this.tableToolStripMenuItem.Click += new EventHandler(this.TableToolStripMenuItem_Click);
            //
            // tableWithChildrenToolStripMenuItem
            //
            this.tableWithChildrenToolStripMenuItem.Name = "tableWithChildrenToolStripMenuItem";
            this.tableWithChildrenToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.tableWithChildrenToolStripMenuItem.Text = "Table with Children";
            this.tableWithChildrenToolStripMenuItem.Click += new EventHandler(this.TableWithChildrenToolStripMenuItem_Click);
            //
            // flatTableToolStripMenuItem
            //
            this.flatTableToolStripMenuItem.Name = "flatTableToolStripMenuItem";
            this.flatTableToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.flatTableToolStripMenuItem.Text = "Flat Table";
            this.flatTableToolStripMenuItem.Click += new EventHandler(this.FlatTableToolStripMenuItem_Click);
            //
            // WebViewControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.browser);
            this.Name = "WebViewControl";
            this.insertContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code

        #region Private Fields

        private MelvitoWebBrowser browser;
        private ContextMenuStrip insertContextMenu;
        private ToolStripMenuItem tableToolStripMenuItem;
        private ToolStripMenuItem tableWithChildrenToolStripMenuItem;
        private ToolStripMenuItem flatTableToolStripMenuItem;

        #endregion Private Fields
    }
}
