/*
 * A TextBox that searches the tree in SourceTree as the user types and lists up to ten matching
 * nodes in a dropdown under the box; clicking an entry scrolls to and selects that node in the
 * tree. Text without a backslash is matched as a case-insensitive prefix against node names at
 * every depth. Text with backslashes is read as a path: each segment before the last must equal a
 * node name exactly, and the last is a prefix searched below the nodes reached. SourceTree must be
 * set before typing, or no search runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace RALVANO.IntegrationToolSDK
{
    class TreeViewSearchControl : TextBox
    {
        TreeView sourceTree;
        System.ComponentModel.IContainer components;

        /// <summary>
        /// One dropdown is reused for every search; its items are cleared and rebuilt on each
        /// qualifying text change.
        /// </summary>
        ToolStripDropDown dropdown = new ToolStripDropDown();

        /// <summary>
        /// Default TreeViewSearchControl constructor
        /// </summary>
        public TreeViewSearchControl()
        {
            this.InitializeComponent();
            this.Leave += new EventHandler(this.TreeViewSearch_Leave);

        }

        /// <summary>
        /// While the dropdown is open, focus is pulled back to the box so the user can keep typing.
        /// </summary>
        private void TreeViewSearch_Leave(object sender, EventArgs e)
        {
            if (dropdown.Visible)
                this.Focus();
        }

        /// <summary>
        /// The source TreeView to search
        /// </summary>
        public TreeView SourceTree
        {
            get { return sourceTree; }
            set { sourceTree = value; }
        }

        /// <summary>
        /// When text in textbox changes, populate dropdown with search results, if any
        /// </summary>
        /// <param name="e"></param>
        protected override void OnTextChanged(EventArgs e)
        {
            // Searching starts at two characters; shorter text leaves the current dropdown items
            // untouched.
            if (sourceTree != null && Text != "" && Text.Length >= 2)
            {
                dropdown.Items.Clear();
                List<TreeNode> matchingNodeList = new List<TreeNode>();
                string displayText = "";
                if (this.BuildMatchingNodeList(sourceTree.Nodes, Text, ref matchingNodeList) == NodeAddedValue.NodeLimitReached)
                    displayText = priromex.MoreThan10ItemsFound;
                if (matchingNodeList.Count > 0)
                {
                    ToolStripItem item;

                    foreach (TreeNode node in matchingNodeList)
                    {
                        item = dropdown.Items.Add(node.FullPath);
                        item.Tag = node;
                        item.Click += new EventHandler(Item_Click);
                    }

                    if (displayText.Length > 0)
                    {
                        item = dropdown.Items.Add(displayText);
                        item.Tag = null;
                        item.Click += new EventHandler(Item_Click);
                    }

                    // AutoClose is off only while Show runs, then restored so the dropdown closes
                    // normally afterwards; it appears just below the box's bottom-left corner in
                    // screen coordinates.
                    dropdown.AutoClose = false;
                    dropdown.Show(PointToScreen(new Point(0, Height)));
                    dropdown.AutoClose = true;
                }
            }
            
            base.OnTextChanged(e);
        }

        /// <summary>
        /// Handles user selection of entry on dropdown, selects node in TreeView so that it's visible
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Item_Click(object sender, EventArgs e)
        {
            // The overflow entry has a null Tag, so clicking it only returns focus to the box.
            TreeNode selectedNode = (TreeNode)((ToolStripItem)sender).Tag;
            if (selectedNode != null)
            {
                // Clearing the text triggers OnTextChanged with an empty string, which runs no
                // search.
                this.Text = "";
                sourceTree.TopNode = selectedNode;
                sourceTree.SelectedNode = selectedNode;
                sourceTree.Select();//Hack to get the node to expand & make visible
            }
            else
                this.Select();
        }

        /// <summary>
        /// Down moves keyboard focus into the results with the first item selected; Escape closes
        /// an open dropdown.
        /// </summary>
        private void TreeViewSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Down)
            {
                dropdown.Focus(); // the toolstrip becomes focused
                if (dropdown.Items.Count > 0) //if we have results
                    dropdown.Items[0].Select(); // the first item selected
            }
            if (e.KeyCode == Keys.Escape && dropdown.Visible)
                dropdown.Close(ToolStripDropDownCloseReason.CloseCalled);
            
        }


        #region Doc Search

        private enum NodeAddedValue { NodeAddedOK, NodeLimitReached };
        /// <summary>
        /// Caps results at ten: the call that finds ten already in the list adds nothing and
        /// returns NodeLimitReached. With exactly ten matches no overflow entry is shown, because
        /// no further add is attempted.
        /// </summary>
        private NodeAddedValue AddNodeToList(ref List<TreeNode> nodeList, TreeNode nodeToAdd)
        {
            if (nodeList.Count < 10)
            {
                nodeList.Add(nodeToAdd);
                return NodeAddedValue.NodeAddedOK;
            }
            return NodeAddedValue.NodeLimitReached;
        }

        /// <summary>
        /// Looks only at the direct children in the collection, not deeper, using current-culture
        /// case-insensitive comparison.
        /// </summary>
        internal static List<TreeNode> FindNodesByText(TreeNodeCollection nodeCollection, string nodeText, bool partialMatch)
        {
            List<TreeNode> foundNodes = new List<TreeNode>();

            foreach (TreeNode node in nodeCollection)
            {
                if ((node.Text.StartsWith(nodeText, StringComparison.CurrentCultureIgnoreCase) && partialMatch == true) ||
                    (node.Text.Equals(nodeText, StringComparison.CurrentCultureIgnoreCase) && !partialMatch))
                {
                    foundNodes.Add(node);
                }
            }
            return foundNodes;
        }

        private NodeAddedValue BuildMatchingNodeList(TreeNodeCollection nodeCollection, string nodePath, ref List<TreeNode> matchingNodeList)
        {
            // Example: "Orders\Li" gives currentNodeText "Orders" and remainingNodeText "Li". A
            // trailing backslash leaves an empty remainder, which every name starts with, so all
            // children are listed up to the limit.
            if (nodePath.Contains("\\"))
            {
                string currentNodeText = nodePath.Substring(0, nodePath.IndexOf("\\"));
                string remainingNodeText = nodePath.Substring(nodePath.IndexOf("\\") + 1);


                List<TreeNode> foundNodes = FindNodesByText(nodeCollection, currentNodeText, false);
                NodeAddedValue nodeAddedValue = NodeAddedValue.NodeAddedOK;

                foreach (TreeNode node in foundNodes)
                {
                    // A node matched by an exact path segment is itself added to the results
                    // before its children are searched.
                    nodeAddedValue = this.AddNodeToList(ref matchingNodeList, node);
                    if (nodeAddedValue != NodeAddedValue.NodeAddedOK)
                        break;
                    // The remainder may hold further backslashes, so the recursion splits it again
                    // one level down.
                    nodeAddedValue = this.BuildMatchingNodeList(node.Nodes, remainingNodeText, ref matchingNodeList);

                    if (nodeAddedValue == NodeAddedValue.NodeLimitReached)
                        break;
                }
                return nodeAddedValue;
            }
            else
            {
                // Matches at this level are added first, then each child's subtree is searched, so
                // for "Or" a root "Orders" is listed before a grandchild "Order".
                List<TreeNode> foundNodes = FindNodesByText(nodeCollection, nodePath, true);

                NodeAddedValue nodeAddedValue = NodeAddedValue.NodeAddedOK;
                foreach (TreeNode node in foundNodes)
                {
                    nodeAddedValue = this.AddNodeToList(ref matchingNodeList, node);
                    if (nodeAddedValue == NodeAddedValue.NodeLimitReached)
                        break;
                }
                // Subtrees are only searched while the ten-node limit has not been hit.
                if (nodeAddedValue == NodeAddedValue.NodeAddedOK)
                {
                    foreach (TreeNode childNode in nodeCollection)
                    {
                        nodeAddedValue = this.BuildMatchingNodeList(childNode.Nodes, nodePath, ref matchingNodeList);
                        if (nodeAddedValue == NodeAddedValue.NodeLimitReached)
                            break;
                    }
                }
                return nodeAddedValue;
            }
        }

        #endregion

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
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TreeViewSearch_KeyDown);

            components = new System.ComponentModel.Container();
		}

        #endregion
    }
}
