/*
 * Lets a user map elements of a source XML tree onto a destination XML tree by drag and drop,
 * draws the links between the two tree views, and turns the links into an XSLT 1.0 stylesheet.
 * Links live in _mappingLinks and are also listed in the XmlTreeNodeTag of their source and
 * destination nodes. SetupMappingLinks binds stored links to nodes by path, and RemoveLink keeps
 * both lists in step. Any change that moves tree rows goes through RecalculateAllLinkLines before
 * DesignTab is repainted, since painting reads the points stored on each link rather than working
 * them out. The stylesheet builds destination branches and source loops, while per-leaf output
 * comes from linkto, filterfield and linktoparentpath attributes that AddLinksToSourceDocument
 * writes onto the input before TranslateXmlDocument runs.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Collections.Generic;
using SolidColorBrush = System.Drawing.SolidBrush;
using SC = System.Drawing.Color;
using System.Drawing.Drawing2D;
using RALVANO.StrongTypes;
using RALVANO.IntegrationToolSDK;

namespace RALVANO.IntegrationToolSDK
{
	/// <summary>
	/// Hosts two tabs. On the Design tab, sourceTree and destinationTree sit side by side and the
	/// link lines are painted on the tab surface between them. On the XSLT tab, a text box shows
	/// the generated stylesheet or holds a hand-written one in free-type mode.
	/// </summary>
	internal class XMLtoXMLMapperControl : UserControl
	{
		#region Private Fields
		/// <summary>
		/// Master list of links, walked by GenerateXSLT, painting and hit testing. Each bound link
		/// is also held in the MappingLinks of its nodes' XmlTreeNodeTag, so removals go through
		/// RemoveLink, which updates both. The MappingLinks property hands out this same list.
		/// </summary>
		private List<MappingLink> _mappingLinks = new List<MappingLink>();
        /// <summary>
        /// Decides which links SetupMappingLinks keeps: FilterOnly drops plain links, NoFiltering
        /// drops filter links, and any other value keeps both. Under FilterOnly every new link is
        /// made a filter. The setting also controls which filter items appear in the context menus,
        /// so set it before InitializeControl.
        /// </summary>
        private FilterSettings _filterSettings;
        /// <summary>
        /// Pipe-separated list of filter condition names. Each menu for a filter link splits it on
        /// "|", dropping empty entries, so "A||B" offers A and B. The entry equal to the link's
        /// FilterCondition is shown checked.
        /// </summary>
        private string _filterConditions;
		/// <summary>
		/// Shared map handed to MappingLink.CalculateLinkLine for each link.
		/// RecalculateAllLinkLines empties both of its levels before the links are computed again.
		/// </summary>
		private Dictionary<Point, Dictionary<Point, byte>> _visiblePoints = new Dictionary<Point, Dictionary<Point, byte>>();
		/// <summary>
		/// Variable and formula markers placed in the source tree, each with its marker text and a
		/// backslash-separated key path ending in the marker. InitializeControl adopts the caller's
		/// list object when one is given, so later drops and removals change that list too.
		/// </summary>
		private List<DynamicData> _dynamicData = new List<DynamicData>();
        /// <summary>
        /// Schema of the destination document. GenerateXSLT builds an example document from it, so
        /// it has to be set before a stylesheet is generated: through XSLTDocument outside
        /// free-type mode, through RefreshXSLT, or after a successful link drop.
        /// </summary>
        private XmlSchema outputDataSchema;
        /// <summary>
        /// Set only while ExpandCollapseAllNodes runs. During that time the AfterExpand and
        /// AfterCollapse handlers skip their per-node recalculation and repaint, and one
        /// recalculation follows once the whole branch has changed.
        /// </summary>
        private bool _isWithinAutoExpandCollapse;
		/// <summary>
		/// Bold copy of the tree font. It is created on first use and then reused for required
		/// nodes in both trees.
		/// </summary>
		private Font _treeNodeFont;
        /// <summary>
        /// The XSLT namespace. It is registered as the "xsl" prefix in the namespace managers, and
        /// CreateNodeFromPath compares element namespaces with it to tell loop and template
        /// instructions apart from literal destination elements.
        /// </summary>
        private static string xslNamespaceURI = "http://www.w3.org/1999/XSL/Transform";
        #endregion

        #region Public Properties
        /// <summary>
        /// Read by SetupMappingLinks, CreateMappingLink and the menu builders. The setter only
        /// stores the value, so existing links are not revisited until the trees or links are set
        /// up again.
        /// </summary>
        public FilterSettings FilterSettings
        {
            get { return _filterSettings; }
            set { _filterSettings = value; }
        }

        public string FilterConditions
        {
            get { return _filterConditions; }
            set { _filterConditions = value; }
        }

        public XmlSchema OutputDataSchema
        {
            get { return outputDataSchema; }
            set { outputDataSchema = value; }
        }

        /// <summary>
        /// Mirrors the checkbox. Setting it raises CheckedChanged, which switches the text box on
        /// and the design controls off, or back again.
        /// </summary>
        public bool FreeTypeXSLT
        {
            get { return this.chkFreeType.Checked; }
            set { this.chkFreeType.Checked = value; }
        }

        /// <summary>
        /// Exposes the inner tab control that holds the Design and XSLT tabs.
        /// </summary>
        public TabControl TabControl1
        {
            get { return tabControl1; }
        }

        /// <summary>
        /// Returns the live list, not a copy. A caller that edits it directly bypasses the node
        /// tags that RemoveLink keeps in step.
        /// </summary>
        public List<MappingLink> MappingLinks
        {
            get { return _mappingLinks; }
        }

        /// <summary>
        /// Returns the live marker list, which is the caller's own list if InitializeControl was
        /// given one.
        /// </summary>
        public List<DynamicData> DynamicDataList
        {
            get { return _dynamicData; }
        }

		/// <summary>
		/// In free-type mode returns the text box content, otherwise a fresh stylesheet from
		/// GenerateXSLT. Either way the text is parsed by XmlDocument, so malformed free text
		/// throws XmlException here, and the result is the parsed document's serialization. In the
		/// designer, or when the text is empty, null is returned.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public string XSLTDocument
		{
			get
			{
				// Because we draw the UI elements of the parent control and the MappingLink UserControl as children,
				// When this control is visible in a WinForms Designer, the parent's Dispose function will inadvertantly cause this Getter to be
				// invoked through the DrawToBitmap call even after the child control has been disposed.
				if (!this.DesignMode)
				{
					string xsltString = "";
					if (chkFreeType.Checked)
					{
						xsltString = txtXSLTFreeType.Text;
					}
					else
					{
						xsltString = GenerateXSLT();
					}

					// An empty string would make LoadXml throw for a missing root element, so it
					// becomes null instead.
					if (xsltString.Length > 0)
					{
						XmlDocument retDoc = new XmlDocument();
						// PreserveWhitespace stays at its default of false, so insignificant
						// whitespace between elements in typed text is dropped from the returned
						// string.
						retDoc.LoadXml(xsltString);
						return retDoc.InnerXml;
					}
					else
						return null;
				}
				else
					return null;
			}
			// Only the text box is written; the checkbox keeps its state. The getter returns this
			// text only while FreeTypeXSLT is true, and the next successful link drop overwrites
			// it.
			set
			{
				txtXSLTFreeType.Text = value;
			}
		}

		/// <summary>
		/// Shows or hides the button that raises SchemaRefreshed; the designer starts it hidden.
		/// </summary>
		public bool RefreshSchemaVisible
		{
			get { return btnSchemaRefresh.Visible; }
			set { btnSchemaRefresh.Visible = value; }
		}
        #endregion

        #region Constructor
        public XMLtoXMLMapperControl()
		{
			InitializeComponent();
        }

        #endregion

        #region API Functionality

        /// <summary>
        /// Tells which side of the mapping a tree is built for. SetupTreeXML passes it down through
        /// the recursion of AddXmlNodeToTreeNode.
        /// </summary>
        private enum MappingLinkNodeSetup
        {
            NoSetup,
            SourceNodes,
            DestinationNodes
        }

        /// <summary>
        /// Rebuilds both trees and rebinds the given links. The link list is cleared first, and
        /// links are added only after both trees exist, because SetupMappingLinks finds each link's
        /// nodes by path in the new trees. The list is copied, but the MappingLink objects are
        /// shared and get their node references set. BeginUpdate and EndUpdate hold off repainting
        /// while nodes are added.
        /// </summary>
        public void InitializeControl(XmlDocument sourceDocument, XmlDocument destinationDocument, List<MappingLink> mappingLinks, List<DynamicData> dynamicData)
        {
            // A null list keeps the existing _dynamicData. The source tree below is built from the
            // argument, though, so in that case no markers are inserted.
            if (dynamicData != null)
                _dynamicData = dynamicData;
            destinationTree.BeginUpdate();
            sourceTree.BeginUpdate();
            destinationTree.Nodes.Clear();
            sourceTree.Nodes.Clear();
            _mappingLinks.Clear();
            SetupTreeXML(sourceTree, sourceDocument, MappingLinkNodeSetup.SourceNodes, dynamicData);
            SetupTreeXML(destinationTree, destinationDocument, MappingLinkNodeSetup.DestinationNodes, null);
            if (mappingLinks != null)
            {
                _mappingLinks.AddRange(mappingLinks);
            }
            SetupMappingLinks();
            sourceTree.EndUpdate();
            destinationTree.EndUpdate();
        }

        /// <summary>
        /// Binds each link in _mappingLinks to the current tree nodes through its stored paths,
        /// registers it in both nodes' tags and sets the icons. Links that clash with the filter
        /// setting, or whose source or destination path no longer resolves, are collected and
        /// removed after the loop. RemoveLink edits _mappingLinks, and a List cannot change during
        /// foreach. One message is shown if anything was removed.
        /// </summary>
        private void SetupMappingLinks()
        {
            List<MappingLink> purgeLinks = new List<MappingLink>();
            foreach (MappingLink link in _mappingLinks)
            {
                // With FilterOnly a plain link is dropped, and with NoFiltering a filter link is
                // dropped; SelectableFiltering keeps both kinds.
                if ((!link.Filter && (_filterSettings == FilterSettings.FilterOnly)) ||
                    (link.Filter && (_filterSettings == FilterSettings.NoFiltering)))
                {
                    purgeLinks.Add(link);
                    continue;
                }

                TreeNode sourceNode = Utilities.FindNodeFromPath(sourceTree, link.SourceNodePath);
                if (sourceNode != null)
                {
                    link.SourceNode = sourceNode;
                    if (link.SourceNode.Tag == null)
                        link.SourceNode.Tag = new XmlTreeNodeTag();

                    TreeNode destinationNode = Utilities.FindNodeFromPath(destinationTree, link.DestinationNodePath);
                    if (destinationNode != null)
                    {
                        // This method also runs after only one tree is rebuilt. The other tree's
                        // nodes keep their tags, which already list the link, so these Contains
                        // checks stop it from being added twice.
                        if (!(link.SourceNode.Tag as XmlTreeNodeTag).MappingLinks.Contains(link))
                        {
                            // The source icon is set only when the link is first registered there,
                            // since a source node may carry several links.
                            link.SourceNode.ImageKey = link.SourceNode.SelectedImageKey = "LinkIcon.ico";
                            (link.SourceNode.Tag as XmlTreeNodeTag).MappingLinks.Add(link);
                        }

                        link.DestinationNode = destinationNode;
                        if (link.DestinationNode.Tag == null)
                            link.DestinationNode.Tag = new XmlTreeNodeTag();
                        if (!(link.DestinationNode.Tag as XmlTreeNodeTag).MappingLinks.Contains(link))
                            (link.DestinationNode.Tag as XmlTreeNodeTag).MappingLinks.Add(link);

                        // The destination icon shows the link's kind and is set on every pass, so
                        // it follows the current Filter flag.
                        if (link.Filter)
                        {
                            link.DestinationNode.ImageKey = link.DestinationNode.SelectedImageKey = "FilterIcon.ico";
                        }
                        else
                        {
                            link.DestinationNode.ImageKey = link.DestinationNode.SelectedImageKey = "LinkIcon.ico";
                        }
                    }
                    else
                    {
                        // A link whose source resolves but whose destination does not is purged as
                        // well. RemoveLink then resets the source icon if that node has no other
                        // links.
                        purgeLinks.Add(link);
                    }
                }
                else
                {
                    purgeLinks.Add(link);
                }
            }

            // Removal is deferred to this point so _mappingLinks is not changed while it is being
            // enumerated.
            foreach (MappingLink link in purgeLinks)
            {
                RemoveLink(link);
            }

            if (purgeLinks.Count > 0)
            {
                // The message box caption is the hosting form's title.
                MessageBox.Show(this, priromex.SomeLinksWereInvalidAndHaveBeenRemoved, this.FindForm().Text);
            }
        }

        /// <summary>
        /// Rebuilds only the source tree, reinserting the markers in _dynamicData, then rebinds
        /// every link, so links whose source paths are gone get purged. Destination nodes keep
        /// their tags and icons.
        /// </summary>
        public void SetSourceTreeXML(XmlDocument sourceDocument)
        {
            sourceTree.BeginUpdate();

            sourceTree.Nodes.Clear();

            SetupTreeXML(sourceTree, sourceDocument, MappingLinkNodeSetup.SourceNodes, _dynamicData);

            SetupMappingLinks();

            sourceTree.EndUpdate();
        }

        /// <summary>
        /// Same as SetSourceTreeXML but for the destination side; no markers are added there.
        /// </summary>
        public void SetDestinationTreeXML(XmlDocument destinationDocument)
        {
            destinationTree.BeginUpdate();

            destinationTree.Nodes.Clear();

            SetupTreeXML(destinationTree, destinationDocument, MappingLinkNodeSetup.DestinationNodes, null);

            SetupMappingLinks();

            destinationTree.EndUpdate();
        }

        /// <summary>
        /// Nodes are built from the document element down before any marker is inserted, because
        /// AddDynamicDataToTree finds each marker's parent by key path in the finished tree.
        /// </summary>
        private void SetupTreeXML(TreeView treeToBeSet, XmlDocument xmlDoc, MappingLinkNodeSetup linksNodesSetup, List<DynamicData> dynamicDataList)
        {
            AddXmlNodeToTreeNode(xmlDoc.DocumentElement, treeToBeSet, null, linksNodesSetup);

            if (dynamicDataList != null)
                AddDynamicDataToTree(treeToBeSet, dynamicDataList);
        }

		/// <summary>
		/// Resets the icon and drops the tag on every linked node, then empties _mappingLinks.
		/// Markers and unlinked nodes are left alone. No recalculation is needed before the
		/// repaint, because painting walks the link list, which is now empty.
		/// </summary>
		public void ClearLinks()
		{
			foreach (MappingLink mapLink in _mappingLinks)
			{
				if (mapLink.SourceNode != null)
				{
					mapLink.SourceNode.SelectedImageKey = @"blankicon.ico";
					mapLink.SourceNode.ImageKey = @"blankicon.ico";
					if (mapLink.SourceNode.Tag != null)
					{
						((XmlTreeNodeTag)mapLink.SourceNode.Tag).MappingLinks.Clear();
						mapLink.SourceNode.Tag = null;
					}
				}

				if (mapLink.DestinationNode != null)
				{
					mapLink.DestinationNode.ImageKey = @"blankicon.ico";
					mapLink.DestinationNode.SelectedImageKey = @"blankicon.ico";
					if (mapLink.DestinationNode.Tag != null)
					{
						((XmlTreeNodeTag)mapLink.DestinationNode.Tag).MappingLinks.Clear();
						mapLink.DestinationNode.Tag = null;
					}
				}
			}
			_mappingLinks.Clear();
			DesignTab.Refresh();
		}

		/// <summary>
		/// Removes a variable or formula marker chosen from the source tree menu; the menu item's
		/// Tag holds the marker node. The node's links are removed first, through a copy of its tag
		/// list, because RemoveLink removes from that list while it runs. Then the stored entry
		/// leaves _dynamicData, the node is removed, and link lines are recomputed because the rows
		/// below move up.
		/// </summary>
		private void RemoveDynamicDataObject_Click(object sender, EventArgs e)
		{
			MenuItem clickedItem = (MenuItem)sender;
			TreeNode dynamicDataNode = (TreeNode)clickedItem.Tag;
			if (MessageBox.Show(this, priromex.AreYouSure, clickedItem.Text, MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				if (dynamicDataNode.Tag != null)
				{
					// just in case there are invalid links sitting around, make sure all have tagged links removed
					List<MappingLink> removeLinks = new List<MappingLink>();
					removeLinks.AddRange(((XmlTreeNodeTag)dynamicDataNode.Tag).MappingLinks);
					foreach (MappingLink link in removeLinks)
					{
						this.RemoveLink(link); // remove link will remove the link from the tag list as well
					}
					removeLinks.Clear();
				}
				// pull up the dynamic data object
				DynamicData dynData = new DynamicData(dynamicDataNode.Name, GetNodeKeyPath(dynamicDataNode));
				_dynamicData.Remove(dynData);
				dynData = null;

				// The neighbour is captured before removal, since a removed node can no longer
				// report visible neighbours. It is then scrolled into view.
				TreeNode prevNode = dynamicDataNode.PrevVisibleNode;
				dynamicDataNode.Remove();
                if (prevNode != null)
				    prevNode.EnsureVisible();
				RecalculateAllLinkLines();
				DesignTab.Refresh();
			}
			// The tree's menu is cleared whether or not the user confirmed, so the next
			// right-click builds a fresh one.
			sourceTree.ContextMenu = null;
		}
        #endregion

        #region Drag and Drop

        #region SourceTree
        /// <summary>
        /// The TreeNode itself is the drag data. Drop handlers read it back by type and check its
        /// TreeView to tell which side it came from.
        /// </summary>
        private void sourceTree_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // Set the drag node and initiate the DragDrop
            DoDragDrop(e.Item, DragDropEffects.Link);
        }

        /// <summary>
        /// Any drag entering the tree is first offered Link; DragOver then narrows the effect to
        /// suit the actual data.
        /// </summary>
        private void sourceTree_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Link;
        }
        
        /// <summary>
        /// Accepts two kinds of drag. Text naming a variable or formula marker shows Copy where
        /// IsDynamicDataDropAllowed agrees. A node dragged from destinationTree shows Link over any
        /// source node. Anything else, or empty space, gets None. Near the edges the tree scrolls
        /// so a target out of view can be reached.
        /// </summary>
        private void sourceTree_DragOver(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.Text))
            {
                XmlTreeView destTree = (XmlTreeView)sender;

                string markerName = (string)e.Data.GetData(DataFormats.Text);

                TreeNode dropNode;
                if (IsDynamicDataDropAllowed(markerName, new Point(e.X, e.Y), destTree, out dropNode))
                    e.Effect = DragDropEffects.Copy;
                else
                    e.Effect = DragDropEffects.None;
            }    
            else
            if (e.Data.GetDataPresent(typeof(TreeNode)) && ((TreeNode)e.Data.GetData(typeof(TreeNode))).TreeView == destinationTree)
            {
				// The mouse locations are relative to the screen, so they must be 
				// converted to client coordinates.
				TreeNode dragOverNode = sourceTree.GetNodeAt(sourceTree.PointToClient(new Point(e.X, e.Y)));
				if (dragOverNode == null)
				{
					e.Effect = DragDropEffects.None;
					return;
				}

				Point ptAt = sourceTree.PointToClient(new Point(e.X, e.Y));
				// Within 3 pixels of the top edge the previous visible node is scrolled into view,
				// and within 3 pixels of the bottom the next one. For a client height of 331, the
				// lower band starts at Y 328.
				if (ptAt.Y <= 3 &&
					dragOverNode.PrevVisibleNode != null)
				{
					dragOverNode.PrevVisibleNode.EnsureVisible();
				}
				else
				if (sourceTree.PointToClient(new Point(e.X, e.Y)).Y >= sourceTree.ClientSize.Height-3 &&
					dragOverNode.NextVisibleNode != null)
				{
					dragOverNode.NextVisibleNode.EnsureVisible();
				}

                e.Effect = DragDropEffects.Link;
            }
            else
                e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Handles both kinds of drop accepted by sourceTree_DragOver. A marker becomes the first
        /// child of the target node. A destination node dropped on a source node makes a link, with
        /// the source node passed first. Leaf on leaf makes one link, branch on branch offers an
        /// autolink, and a leaf mixed with a branch does nothing.
        /// </summary>
        private void sourceTree_DragDrop(object sender, DragEventArgs e)
        {
            XmlTreeView destTree = (XmlTreeView)sender;

            if (e.Data.GetDataPresent(DataFormats.Text))
            {
                string markerName = (string)e.Data.GetData(DataFormats.Text);

                TreeNode dropNode;
                if (IsDynamicDataDropAllowed(markerName, new Point(e.X, e.Y), destTree, out dropNode))
                {
                    // Key and text are both the marker name. The key is what
                    // IsDynamicDataDropAllowed checks to refuse the same marker twice under one
                    // node.
                    TreeNode addedMarker = dropNode.Nodes.Insert(0, markerName, markerName);
                    dropNode.Expand();

                    // The key path is read after insertion so it includes the marker.
                    // AddDynamicDataToTree later walks all but this last segment to find the
                    // parent.
                    DynamicData dynData = new DynamicData(markerName, GetNodeKeyPath(addedMarker));
                    _dynamicData.Add(dynData);

                    // The new row pushes later rows down, so link lines are recomputed. The
                    // stylesheet text is not regenerated for a marker drop.
                    RecalculateAllLinkLines();
                    DesignTab.Refresh();
                }
            }
            else
                if (e.Data.GetDataPresent(typeof(TreeNode)) && ((TreeNode)e.Data.GetData(typeof(TreeNode))).TreeView == destinationTree)
            {
                bool isChangedControl = false;
                // The mouse locations are relative to the screen, so they must be 
                // converted to client coordinates.
                TreeNode dropTargetNode = destTree.GetNodeAt(destTree.PointToClient(new Point(e.X, e.Y)));
                TreeNode dragDropNode = (TreeNode)e.Data.GetData(typeof(TreeNode));
                if (dropTargetNode == null)
                    return;

                // If no children, we don't need to autolink child nodes
                if (dropTargetNode.Nodes.Count == 0)
                {
                    if (dragDropNode.Nodes.Count == 0)
                    {
                        // Add the link...NOTE: The visible points are recalculated once all links have been added below
                        CreateMappingLink(dropTargetNode, dragDropNode, false);

                        isChangedControl = true;
                    }
                }
                else
                {
                    // dropTargetNode has child nodes, notify user and give choices...
                    if (dragDropNode.Nodes.Count > 0)
                    {
                        // Yes links matching children at every depth, No links only the direct
                        // children, and Cancel does nothing.
                        DialogResult result = MessageBox.Show(priromex.DoYouWishToPerformADeepAutolink, priromex.AutolinkNodes, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                        if (result != DialogResult.Cancel)
                        {
                            bool doDeepLink = result == DialogResult.Yes ? true : false;

                            AutoLinkChildren(dropTargetNode, dragDropNode, doDeepLink);

                            isChangedControl = true;
                        }
                    }
                }

                if (isChangedControl)
                {
                    RecalculateAllLinkLines();
                    DesignTab.Refresh();
                    // After any change, the XSLT text box is overwritten with a freshly generated
                    // stylesheet.
                    txtXSLTFreeType.Text = GenerateXSLT();
                }
            }
        }
        #endregion

        #region DestinationTree
        /// <summary>
        /// A destination node that already has a link starts its drag with no allowed effect, so it
        /// cannot be dropped on the source tree; CreateMappingLink would refuse it anyway.
        /// </summary>
        private void destinationTree_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if (((TreeNode)e.Item).Tag != null &&
                ((XmlTreeNodeTag)((TreeNode)e.Item).Tag).MappingLinks.Count > 0)
            {
                DoDragDrop(e.Item, DragDropEffects.None);
            }
            else
                DoDragDrop(e.Item, DragDropEffects.Link);
        }

        private void destinationTree_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Link;
        }

        /// <summary>
        /// Handles only nodes dragged from sourceTree. Over an already linked destination node the
        /// effect is None, matching CreateMappingLink's refusal of a second link there. Edge
        /// scrolling works as in sourceTree_DragOver.
        /// </summary>
        private void destinationTree_DragOver(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(TreeNode)) && ((TreeNode)e.Data.GetData(typeof(TreeNode))).TreeView == sourceTree)
            {
                XmlTreeView treeViewControl = (XmlTreeView)sender;

				// The mouse locations are relative to the screen, so they must be 
				// converted to client coordinates.
				TreeNode dragOverNode = treeViewControl.GetNodeAt(treeViewControl.PointToClient(new Point(e.X, e.Y)));
				if (dragOverNode == null)
				{
					e.Effect = DragDropEffects.None;
					return;
				}

				Point ptAt = destinationTree.PointToClient(new Point(e.X, e.Y));
				if (ptAt.Y <= 3 &&
					dragOverNode.PrevVisibleNode != null)
				{
					dragOverNode.PrevVisibleNode.EnsureVisible();
				}
				else
				if (destinationTree.PointToClient(new Point(e.X, e.Y)).Y >= destinationTree.ClientSize.Height-3 &&
					dragOverNode.NextVisibleNode != null)
				{
					dragOverNode.NextVisibleNode.EnsureVisible();
				}

				if (dragOverNode.Tag != null &&
					((XmlTreeNodeTag)dragOverNode.Tag).MappingLinks.Count > 0)
				{
					e.Effect = DragDropEffects.None;
				}
				else
				{
					e.Effect = DragDropEffects.Link;
				}
			}
		}

        /// <summary>
        /// Mirrors the node branch of sourceTree_DragDrop with the roles swapped: the dragged node
        /// is the source, and the node under the cursor is the destination.
        /// </summary>
        private void destinationTree_DragDrop(object sender, DragEventArgs e)
        {
            XmlTreeView destTree = (XmlTreeView)sender;

            if (e.Data.GetDataPresent(typeof(TreeNode)) && ((TreeNode)e.Data.GetData(typeof(TreeNode))).TreeView == sourceTree)
            {
                bool isChangedControl = false;

                TreeNode sourceDragDropNode = (TreeNode)e.Data.GetData(typeof(TreeNode));

                // The mouse locations are relative to the screen, so they must be 
                // converted to client coordinates.
                TreeNode destDropTargetNode = destTree.GetNodeAt(destTree.PointToClient(new Point(e.X, e.Y)));
                if (destDropTargetNode == null)
                    return;

                // If no children, we don't need to autolink child nodes
                if (destDropTargetNode.Nodes.Count == 0)
                {
                    if (sourceDragDropNode.Nodes.Count == 0)
                    {
                        // Add the link...NOTE: The visible points are recalculated once all links have been added below
                        CreateMappingLink(sourceDragDropNode, destDropTargetNode, false);

                        isChangedControl = true;
                    }
                }
                else
                {
                    // dropTargetNode has child nodes, notify user and give choices...
                    if (sourceDragDropNode.Nodes.Count > 0)
                    {
                        DialogResult result = MessageBox.Show(priromex.DoYouWishToPerformADeepAutolink, priromex.AutolinkNodes, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                        if (result != DialogResult.Cancel)
                        {
                            bool doDeepLink = result == DialogResult.Yes ? true : false;

                            AutoLinkChildren(sourceDragDropNode, destDropTargetNode, doDeepLink);

                            isChangedControl = true;
                        }
                    }
                }

                if (isChangedControl)
                {
                    RecalculateAllLinkLines();
                    DesignTab.Refresh();
                    txtXSLTFreeType.Text = GenerateXSLT();
                }
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Regenerates the stylesheet into the text box; outputDataSchema must be set.
        /// </summary>
        public void RefreshXSLT()
        {
			txtXSLTFreeType.Text = GenerateXSLT();
		}

        #region Event Handlers

        /// <summary>
        /// Splits the tab width between the two trees around a 109-pixel middle band where the
        /// links are drawn, with 6 pixels of padding on each side. For a tab 601 wide: (601 - 109 -
        /// 12) / 2 = 240 per tree, and destinationTree.Left = 240 + 109 + 6 = 355, the designer's
        /// values. The destination search box starts 44 pixels right of its label, which is the
        /// label's width.
        /// </summary>
        private void DesignTab_Resize(object sender, EventArgs e)
		{
            int midControlWidth = 109;
            int sidePadding = 6;
            int individualControlWidth = ((((TabPage)sender).Width - midControlWidth) - (sidePadding * 2)) / 2;
            sourceTree.Width = individualControlWidth;
            destinationTree.Left = sourceTree.Width + midControlWidth + sidePadding;
            destinationTree.Width = individualControlWidth;

            sourceTreeSearch.Width = sourceTree.Right - sourceTreeSearch.Left;
            labDestinationTreeSearch.Left = destinationTree.Left;
            destinationTreeSearch.Left = labDestinationTreeSearch.Left + 44;
            destinationTreeSearch.Width = destinationTree.Right - destinationTreeSearch.Left;

			if (!this.DesignMode)
				RecalculateAllLinkLines();
		}

		/// <summary>
		/// Paints the links in two passes: unselected ones first, then selected ones with the
		/// highlight brush, so a selection stays on top of its neighbours. Links flagged invisible
		/// are skipped, and nothing is drawn in the designer.
		/// </summary>
		private void DesignTab_Paint(object sender, PaintEventArgs e)
		{
			if (!this.DesignMode)
			{
				List<MappingLink> selectedLinks = new List<MappingLink>();

				// Reusable Pen Objects for speed:
				Pen[] linkPens = { new Pen(SC.DarkGray, 1),
								   new Pen(SC.LightGray, 1),
								   new Pen(SC.White, 1),
								   new Pen(SC.DarkGray, 1),
								   new Pen(SC.Black, 1)};
				SolidColorBrush linkPolyOutsideFill = new SolidColorBrush(SC.Black);
				SolidColorBrush linkPolyCenterFill = new SolidColorBrush(this.BackColor);

				e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
				foreach (MappingLink link in _mappingLinks)
				{
					GraphicsPath linkArrowPath;
					GraphicsPath[] linkLinePaths;
					Point[] outsideFillPoints;
					GraphicsPath outsideFillPath;

					// its possible that at a given time the link has no checked parent
					if (link.IsInvisible)
						continue;

					if (link.Selected)
					{
						selectedLinks.Add(link);
						continue;
					}
					// The link's polygon is first filled with the control's back colour, clearing
					// the area under the line.
					if (link.LinkPolyPoints != null)
					{
						linkArrowPath = new GraphicsPath();
						linkArrowPath.StartFigure();
						linkArrowPath.AddPolygon(link.LinkPolyPoints);
						linkArrowPath.CloseFigure();

						e.Graphics.FillPath(linkPolyCenterFill, linkArrowPath);
					}

					if (link.LinkLinePoints != null)
					{
						// The line is drawn as five four-point polylines: row i of LinkLinePoints
						// uses pen i, in the order dark grey, light grey, white, dark grey, black.
						// This gives the line its layered look.
						linkLinePaths = new GraphicsPath[5];
						linkLinePaths[0] = new GraphicsPath();
						linkLinePaths[1] = new GraphicsPath();
						linkLinePaths[2] = new GraphicsPath();
						linkLinePaths[3] = new GraphicsPath();
						linkLinePaths[4] = new GraphicsPath();

						for (int i = 0; i < 5; i++)
						{
							linkLinePaths[i].StartFigure();
							linkLinePaths[i].AddLines(new Point[] {	link.LinkLinePoints[i, 0], link.LinkLinePoints[i, 1], 
															link.LinkLinePoints[i, 2], link.LinkLinePoints[i, 3]});

							e.Graphics.DrawPath(linkPens[i], linkLinePaths[i]);
						}

						// determine the points for the inner black fill for the arrow head
						outsideFillPoints = new Point[4];
						// The arrow head is a triangle from polygon points 4, 5 and 6, closed by
						// repeating point 4, and filled black. This relies on the point order
						// CalculateLinkLine produces, and on at least seven polygon points
						// whenever line points exist.
						outsideFillPoints[0] = link.LinkPolyPoints[4];
						outsideFillPoints[1] = link.LinkPolyPoints[5];
						outsideFillPoints[2] = link.LinkPolyPoints[6];
						outsideFillPoints[3] = link.LinkPolyPoints[4];

						outsideFillPath = new GraphicsPath();
						outsideFillPath.StartFigure();
						outsideFillPath.AddPolygon(outsideFillPoints);
						outsideFillPath.CloseFigure();
						e.Graphics.FillPath(linkPolyOutsideFill, outsideFillPath);
					}
				}

			    // Now lets do the selected link path, so it highlights correctly...
			    foreach (MappingLink link in selectedLinks)
			    {
				    // A selected link gets only its polygon filled in the system highlight colour;
				    // no lines or black arrow head are drawn for it.
				    if (link.LinkPolyPoints != null)
				    {
					    GraphicsPath linkArrowPath = new GraphicsPath();
					    linkArrowPath.StartFigure();
					    linkArrowPath.AddPolygon(link.LinkPolyPoints);
					    linkArrowPath.CloseFigure();

					    e.Graphics.FillPath(System.Drawing.SystemBrushes.Highlight, linkArrowPath);
				    }
			    }
			}
		}

		/// <summary>
		/// A right-click builds a menu for the clicked node and attaches it to the tree to be
		/// shown. Any other click clears the menu, so an old one does not appear for the wrong
		/// node.
		/// </summary>
		private void destinationTree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			TreeNode clickedNode = e.Node;
			XmlTreeView treeViewControl = (XmlTreeView)clickedNode.TreeView;
			// first of all, check to see if a context menu for removing links can appear:
			if (e.Button == MouseButtons.Right)
			{
				CreateTreeContextMenu(clickedNode);
			}
			else
			{
				treeViewControl.ContextMenu = null;
			}
		}

        /// <summary>
        /// Free-type mode enables the text box and disables both trees, their searches and the
        /// clear button, so links cannot change while a hand-written stylesheet is in use.
        /// Unchecking reverses this; the schema refresh button is not touched.
        /// </summary>
        private void chkFreeType_CheckedChanged(object sender, EventArgs e)
        {
            this.txtXSLTFreeType.Enabled = chkFreeType.Checked;
            this.sourceTree.Enabled = !chkFreeType.Checked;
            this.destinationTree.Enabled = !chkFreeType.Checked;
            this.sourceTreeSearch.Enabled = !chkFreeType.Checked;
            this.destinationTreeSearch.Enabled = !chkFreeType.Checked;
            this.labDestinationTreeSearch.Enabled = !chkFreeType.Checked;
            this.labSourceTreeSearch.Enabled = !chkFreeType.Checked;
            this.btnClearAllLinks.Enabled = !chkFreeType.Checked;
        }

        /// <summary>
        /// Same behaviour as destinationTree_NodeMouseClick, for the source tree.
        /// </summary>
        private void sourceTree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			TreeNode clickedNode = e.Node;
			XmlTreeView treeViewControl = (XmlTreeView)clickedNode.TreeView;
			// first of all, check to see if a context menu for removing links can appear:
			if (e.Button == MouseButtons.Right)
			{
				CreateTreeContextMenu(clickedNode);
			}
			else
			{
				treeViewControl.ContextMenu = null;
			}
		}

		/// <summary>
		/// A right-click on the surface hit-tests the link lines. On a hit, the link is selected
		/// and a menu is shown: a disabled caption with both paths, filter items when filtering is
		/// enabled, and Remove Link last. A left-click selects the link under the cursor, or
		/// deselects all on empty space. Other buttons just clear the menu.
		/// </summary>
		private void TabPageSurface_MouseClick(object sender, MouseEventArgs e)
		{
			TabPage tabSurface = (TabPage)sender;
			bool doShowMenu = false;
			// first of all, check to see if a context menu for removing links can appear:
			if (e.Button == MouseButtons.Right)
			{
				MappingLink selectedLink = SelectLink(new Point(e.X, e.Y));
				if (selectedLink != null)
				{
					selectedLink.Selected = true;
					// display the context menu with remove link button
					tabSurface.ContextMenu = new ContextMenu();
					tabSurface.ContextMenu.MenuItems.Add(selectedLink.SourceNodePath + " -> " + selectedLink.DestinationNodePath);

                    if ((_filterSettings == FilterSettings.SelectableFiltering) || (_filterSettings == FilterSettings.FilterOnly))
                    {
                        if (selectedLink.Filter)
                        {
                            MenuItem filterConditionMenuItem = tabSurface.ContextMenu.MenuItems.Add(priromex.SetFilterCondition);
                            // The condition item's Tag holds the link because SetFilterCondition
                            // reads it from the parent of each condition entry.
                            filterConditionMenuItem.Tag = selectedLink;

                            string[] filterConditions = _filterConditions.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);

                            foreach (string filterCondition in filterConditions)
                            {
                                MenuItem submenuItem = filterConditionMenuItem.MenuItems.Add(filterCondition, SetFilterCondition);
                                if (submenuItem.Text == selectedLink.FilterCondition)
                                    submenuItem.Checked = true;
                            }

                            // allow the filter to be undone here....
							if (_filterSettings == FilterSettings.SelectableFiltering)
								tabSurface.ContextMenu.MenuItems.Add(priromex.CancelFilter, new EventHandler(ToggleLinkFilter));
                        }
                        else
                        {
                            // allow the filter to be set here....
                            tabSurface.ContextMenu.MenuItems.Add(priromex.SetAsFilter, new EventHandler(ToggleLinkFilter));
                        }
                    }

                    tabSurface.ContextMenu.MenuItems.Add(priromex.RemoveLink, new EventHandler(RemoveLinkClick));
					// Remove Link is the last item added, so its Tag is set through the last
					// index.
					tabSurface.ContextMenu.MenuItems[tabSurface.ContextMenu.MenuItems.Count - 1].Tag = selectedLink;
					tabSurface.ContextMenu.MenuItems[0].Enabled = false;
					// For items placed directly on this menu the parent is the ContextMenu, so
					// ToggleLinkFilter finds the link in the menu's own Tag.
					tabSurface.ContextMenu.Tag = selectedLink;
					doShowMenu = true;
					tabSurface.Refresh();
				}

				if (!doShowMenu)
				{
					tabSurface.ContextMenu = null;
				}
				else
				{
					tabSurface.ContextMenu.Show(tabSurface, new Point(e.X, e.Y));
				}
			}
			else
			if (e.Button == MouseButtons.Left)
			{
				tabSurface.ContextMenu = null;
				SelectLink(new Point(e.X, e.Y));
				tabSurface.Refresh();
			}
			else
			{
				tabSurface.ContextMenu = null;
			}
		}

		/// <summary>
		/// Hit test by point. The first link in list order whose LinkIntersects is true becomes
		/// selected, and every other link, before or after it, is deselected; a click on empty
		/// space therefore clears the selection and returns null. Setting SelectedNode can raise
		/// the trees' AfterSelect handlers, which select the first link of a node.
		/// </summary>
		private MappingLink SelectLink(Point selectionPoint)
		{
			MappingLink selectedLink = null;
			foreach (MappingLink link in _mappingLinks)
			{
				if (selectedLink == null && link.LinkIntersects(selectionPoint))
				{
					link.Selected = true;
					sourceTree.SelectedNode = link.SourceNode;
					sourceTree.SelectedNode.EnsureVisible();

					destinationTree.SelectedNode = link.DestinationNode;
					destinationTree.SelectedNode.EnsureVisible();

					selectedLink = link;
				}
				else
				{
					link.Selected = false;
				}
			}

			return selectedLink;
		}

		/// <summary>
		/// Selects the given link by reference, deselects all others and scrolls both of its nodes
		/// into view. Used by the AfterSelect handlers.
		/// </summary>
		private void SelectLink(MappingLink selectionLink)
		{
			foreach (MappingLink link in _mappingLinks)
			{
				if (link == selectionLink)
				{
					link.Selected = true;
					sourceTree.SelectedNode = link.SourceNode;
					sourceTree.SelectedNode.EnsureVisible();

					destinationTree.SelectedNode = link.DestinationNode;
					destinationTree.SelectedNode.EnsureVisible();
				}
				else
				{
					link.Selected = false;
				}
			}
		}

		/// <summary>
		/// The surface menu is dropped on every mouse press, so MouseClick decides afresh whether a
		/// link was hit.
		/// </summary>
		private void TabPageSurface_MouseDown(object sender, MouseEventArgs e)
		{
			TabPage tabSurface = (TabPage)sender;
			tabSurface.ContextMenu = null;
		}
		
		private void btnClearAllLinks_Click(object sender, EventArgs e)
		{
			if (MessageBox.Show(priromex.ThisWillRemoveAllLinksFromAllObjects, this.FindForm().Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				ClearLinks();
			}
		}

		/// <summary>
		/// Expanding or collapsing moves the rows below the node, so each link is recomputed and
		/// redrawn. Inside ExpandCollapseAllNodes this is skipped, and one recalculation runs at
		/// the end instead.
		/// </summary>
		private void destinationTree_AfterCollapse(object sender, TreeViewEventArgs e)
		{
			if (!_isWithinAutoExpandCollapse)
			{
				RecalculateAllLinkLines();
				DesignTab.Refresh();
			}
		}

		private void destinationTree_AfterExpand(object sender, TreeViewEventArgs e)
		{
			if (!_isWithinAutoExpandCollapse)
			{
				RecalculateAllLinkLines();
				DesignTab.Refresh();
			}
		}

		private void sourceTree_AfterCollapse(object sender, TreeViewEventArgs e)
		{
			if (!_isWithinAutoExpandCollapse)
			{
				RecalculateAllLinkLines();
				DesignTab.Refresh();
			}
		}

		private void sourceTree_AfterExpand(object sender, TreeViewEventArgs e)
		{
			if (!_isWithinAutoExpandCollapse)
			{
				RecalculateAllLinkLines();
				DesignTab.Refresh();
			}
		}

        /// <summary>
        /// Selecting a linked node selects the first link in its tag. Recomputation follows because
        /// the selection may have scrolled either tree.
        /// </summary>
        private void destinationTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node.Tag != null && ((XmlTreeNodeTag)e.Node.Tag).MappingLinks.Count > 0)
                SelectLink(((XmlTreeNodeTag)e.Node.Tag).MappingLinks[0]);

			RecalculateAllLinkLines();
			DesignTab.Refresh();
		}

        private void sourceTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
			if (e.Node.Tag != null && ((XmlTreeNodeTag)e.Node.Tag).MappingLinks.Count > 0)
				SelectLink(((XmlTreeNodeTag)e.Node.Tag).MappingLinks[0]);

			RecalculateAllLinkLines();
			DesignTab.Refresh();
		}
        #endregion

        #region Nested Helper Functions

        // Any operation where a changed cause is triggered causes an update of all of the visible
		// points for all links so that calling operations don't require any logic of knowing
		// which link info needs to be recalcuated
		internal void RecalculateAllLinkLines()
		{
			// Both map levels are emptied before recomputation. Every link is then computed
			// against the same first visible node of each tree, so positions follow the trees'
			// current scroll state.
			foreach (KeyValuePair<Point, Dictionary<Point, byte>> kvp in _visiblePoints)
			{
				kvp.Value.Clear();
			}
			_visiblePoints.Clear();
			TreeNode firstVisSourceNode = FindFirstVisibleNode(sourceTree);
			TreeNode firstVisDestinationNode = FindFirstVisibleNode(destinationTree);
			foreach (MappingLink link in _mappingLinks)
			{
				link.CalculateLinkLine(_visiblePoints, firstVisSourceNode, firstVisDestinationNode);
			}
		}

		/// <summary>
		/// Builds the right-click menu for one tree node. Branch nodes get Collapse All and Expand
		/// All. Each link on the node gets a submenu titled with the other end, holding a scroll-to
		/// item at index 0, Remove Link at index 1 and, with filtering on, the filter items. A
		/// remove-all item follows, and source-tree variable or formula markers get a remove item.
		/// The menu is attached only if it has items.
		/// </summary>
		private void CreateTreeContextMenu(TreeNode clickedNode)
		{
			XmlTreeView treeViewControl = (XmlTreeView)clickedNode.TreeView;
			if (clickedNode != null)
			{
				ContextMenu treeNodeMenu = new ContextMenu();
				MenuItem cmiCopy;

                if (clickedNode.Nodes.Count > 0)
                {
                    // give the collapse option
                    cmiCopy = new MenuItem(priromex.CollapseAll, new EventHandler(CollapseAllNodes));
                    cmiCopy.Tag = clickedNode;
                    treeNodeMenu.MenuItems.Add(cmiCopy);

                    // give the expand option
                    cmiCopy = new MenuItem(priromex.ExpandAll, new EventHandler(ExpandAllNodes));
                    cmiCopy.Tag = clickedNode;
                    treeNodeMenu.MenuItems.Add(cmiCopy);
                }

				if (clickedNode.Tag != null)
				{
					// make a new context menu with options to remove the links from the branch (if node has children) or just this node (if not)
					foreach (MappingLink mLink in ((XmlTreeNodeTag)clickedNode.Tag).MappingLinks)
					{
						if (object.ReferenceEquals(treeViewControl, destinationTree))
						{
							// From the destination side the title uses the source node's full
							// display path; from the source side it uses only the destination
							// node's text.
							cmiCopy = new MenuItem(priromex.Source + mLink.SourceNode.FullPath);
						}
						else
						{
							cmiCopy = new MenuItem(priromex.Destination + mLink.DestinationNode.Text);
						}
						// put the mlink object into the button so it can just be casted out in the event handlers
						cmiCopy.Tag = mLink;
						if (object.ReferenceEquals(treeViewControl, destinationTree))
						{
							cmiCopy.MenuItems.Add(priromex.ScrollToSource, new EventHandler(ScrollXmlSource));
							// The scroll handlers read the target node from this item's Tag, and
							// RemoveLinkClick reads the link from the item at index 1, so these
							// positions have to stay as they are.
							cmiCopy.MenuItems[0].Tag = mLink.SourceNode;
						}
						else
						{
							cmiCopy.MenuItems.Add(priromex.ScrollToDestination, new EventHandler(ScrollXmlDestination));
							cmiCopy.MenuItems[0].Tag = mLink.DestinationNode;
						}
						cmiCopy.MenuItems.Add(priromex.RemoveLink, new EventHandler(RemoveLinkClick));
						cmiCopy.MenuItems[1].Tag = mLink;
						treeNodeMenu.MenuItems.Add(cmiCopy);

                        if ((_filterSettings == FilterSettings.SelectableFiltering) || (_filterSettings == FilterSettings.FilterOnly))
                        {
                            if (mLink.Filter)
                            {
                                // The filter items go into the link submenu just added, which is
                                // the menu's last item. That submenu's Tag is the link, which
                                // ToggleLinkFilter reads through Parent.
                                MenuItem filterConditionMenuItem = treeNodeMenu.MenuItems[treeNodeMenu.MenuItems.Count - 1].MenuItems.Add(priromex.SetFilterCondition);
                                filterConditionMenuItem.Tag = mLink;

                                string[] filterConditions = _filterConditions.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);

                                foreach (string filterCondition in filterConditions)
                                {
                                    MenuItem submenuItem = filterConditionMenuItem.MenuItems.Add(filterCondition, SetFilterCondition);
                                    if (submenuItem.Text == mLink.FilterCondition)
                                        submenuItem.Checked = true;
                                }

								// allow the filter to be undone here....
								if (_filterSettings == FilterSettings.SelectableFiltering)
									treeNodeMenu.MenuItems[treeNodeMenu.MenuItems.Count - 1].MenuItems.Add(priromex.CancelFilter, new EventHandler(ToggleLinkFilter));
                            }
                            else
                            {
                                // allow the filter to be set here....
                                treeNodeMenu.MenuItems[treeNodeMenu.MenuItems.Count - 1].MenuItems.Add(priromex.SetAsFilter, new EventHandler(ToggleLinkFilter));
                            }
                        }
					}
				}

                // A branch node gets a remove-all that works on its children. A leaf gets one only
                // when it has more than one link, since a single link already has Remove Link in
                // its own submenu.
                if (clickedNode.Nodes.Count > 0)
                {
                    cmiCopy = treeNodeMenu.MenuItems.Add(priromex.RemoveAllLinks, new EventHandler(RemoveAllBranchLinksClick));
                    cmiCopy.Tag = clickedNode;
                }
                else if ((clickedNode.Tag != null) && ((clickedNode.Tag as XmlTreeNodeTag).MappingLinks.Count > 1))
                {
                    cmiCopy = treeNodeMenu.MenuItems.Add(priromex.RemoveAllLinks, new EventHandler(RemoveAllLeafLinksClick));
                    cmiCopy.Tag = clickedNode;
                }

				if (object.ReferenceEquals(treeViewControl, sourceTree))
				{
					// Only text that Utilities.GetDynamicDataType reports as a variable or formula
					// gets the remove item; its handler finds the marker node through the item's
					// Tag.
					Utilities.DynamicDataType dynDataType = Utilities.GetDynamicDataType(clickedNode.Text.ToString());
					if (dynDataType == Utilities.DynamicDataType.GlobalVariable || dynDataType == Utilities.DynamicDataType.TaskVariable)
					{
						cmiCopy = treeNodeMenu.MenuItems.Add(priromex.RemoveVariable, new EventHandler(RemoveDynamicDataObject_Click));
						cmiCopy.Tag = clickedNode;
					}
					if (dynDataType == Utilities.DynamicDataType.GlobalFormula || dynDataType == Utilities.DynamicDataType.TaskFormula)
					{
						cmiCopy = treeNodeMenu.MenuItems.Add(priromex.RemoveFormula, new EventHandler(RemoveDynamicDataObject_Click));
						cmiCopy.Tag = clickedNode;
					}
				}

				if (treeNodeMenu.MenuItems.Count > 0)
				{
					treeViewControl.ContextMenu = treeNodeMenu;
				}
				else
				{
					treeViewControl.ContextMenu = null;
				}
			}
		}

		/// <summary>
		/// Returns the topmost node shown on screen; RecalculateAllLinkLines and CreateMappingLink
		/// pass it to CalculateLinkLine. The walk starts at the first root and follows
		/// NextVisibleNode, which steps through expanded nodes only, until IsVisible reports a node
		/// inside the client area. If none does, the first root is returned; the result is null
		/// only for an empty tree.
		/// </summary>
		private TreeNode FindFirstVisibleNode(XmlTreeView treeViewControl)
		{
			TreeNode firstVisNode = null;

			if (treeViewControl.Nodes.Count > 0)
				firstVisNode = treeViewControl.Nodes[0];

			while (firstVisNode != null && !firstVisNode.IsVisible)
				firstVisNode = firstVisNode.NextVisibleNode;

			if (firstVisNode == null && treeViewControl.Nodes.Count > 0)
				firstVisNode = treeViewControl.Nodes[0];

			return firstVisNode;
		}

		/// <summary>
		/// Under FilterOnly, every new link is a filter. Nothing is added when the destination node
		/// already carries a link, as GenerateXSLT keys links by destination index, or when the
		/// source node's tagged links already hold this destination.
		/// </summary>
		private void CreateMappingLink(TreeNode sourceNode, TreeNode destinationNode, bool doLinkLineCalc)
		{
			bool filterFlag;
            if (_filterSettings == FilterSettings.FilterOnly)
				filterFlag = true;
			else
				filterFlag = false;

			// Make sure there isn't already a link here...return if one exists...
			if (destinationNode.Tag != null && ((XmlTreeNodeTag)destinationNode.Tag).MappingLinks.Count > 0)
				return;
			if (sourceNode.Tag != null)
			{
				foreach (MappingLink link in ((XmlTreeNodeTag)sourceNode.Tag).MappingLinks)
				{
					if (ReferenceEquals(link.DestinationNode, destinationNode))
					{
						return;
					}
				}
			}

			// Instantiate the MappingLink User Control, then add it all of the Mapping lists
			// and memebers that need to be updated.
			MappingLink ocMappingLink = new MappingLink(sourceNode, destinationNode, filterFlag);
			_mappingLinks.Add(ocMappingLink);

			// Only recalcuate the link lines if this is called independantly.  If called from
			// an outside process, the recalculation is handled at the upper level.
			if (doLinkLineCalc)
			{
				// Only the new link is computed, against the map as it stands. All three call
				// sites in this file pass false.
				TreeNode firstVisSourceNode = FindFirstVisibleNode(sourceTree);
				TreeNode firstVisDestinationNode = FindFirstVisibleNode(destinationTree);
				ocMappingLink.CalculateLinkLine(_visiblePoints, firstVisSourceNode, firstVisDestinationNode);
			}
		}

		/// <summary>
		/// Matches the direct children of sourceNode to the direct children of destinationNode by
		/// display text, using TreeViewSearchControl.FindNodesByText. Leaf pairs are linked, branch
		/// pairs are recursed into only when doDeepLink is set, and a leaf paired with a branch is
		/// skipped. Repeating an autolink adds nothing, because CreateMappingLink refuses
		/// destinations that already have a link.
		/// </summary>
		private void AutoLinkChildren(TreeNode sourceNode, TreeNode destinationNode, bool doDeepLink)
		{
			string sourceNodeText, destNodeText;

			foreach (TreeNode sourceChildNode in sourceNode.Nodes)
			{
				// check to see if its dynamic data
				if (Utilities.GetDynamicDataType(sourceChildNode.Text) == Utilities.DynamicDataType.None)
				{
					// its not dynamic data, just assign the text
					sourceNodeText = sourceChildNode.Text;
				}
				else
				{
					// its dynamic data, so reduce the text to the quoted name so it can be matched
					// against the destination nodes

					// first, find the index of the first quote
					int firstIndex = sourceChildNode.Text.IndexOf("\"");

					// second, find the index of the last quote
					int secondIndex = sourceChildNode.Text.LastIndexOf("\"");

					// assuming that the former two checks for quotes worked, reduce the text to the quoted name, otherwise just leave it as is
					if (firstIndex != secondIndex)
						sourceNodeText = sourceChildNode.Text.Substring(firstIndex + 1, secondIndex - firstIndex - 1);
					else
						sourceNodeText = sourceChildNode.Text;
				}

				// find nodes that this one should link to...assume the entire tree is about equal...

				List<TreeNode> nodesToLink = TreeViewSearchControl.FindNodesByText(destinationNode.Nodes, sourceNodeText, false);
				// Matching uses display text, so a friendly name or the " [Key]" suffix on a
				// destination node takes part in the comparison. A marker's text is first cut to
				// the part between its first and last double quote. For example, abc"Total"def has
				// quotes at 3 and 9, and Substring(4, 5) gives Total.
				foreach (TreeNode nodeToLink in nodesToLink)
				{
					if (sourceChildNode.Nodes.Count == 0 && nodeToLink.Nodes.Count == 0)
					{
						CreateMappingLink(sourceChildNode, nodeToLink, false);
					}
					else if (sourceChildNode.Nodes.Count > 0 && nodeToLink.Nodes.Count > 0)
					{
						if (doDeepLink)
							AutoLinkChildren(sourceChildNode, nodeToLink, doDeepLink);
					}
				}
			}
		}

		/// <summary>
		/// Switches a link between filter and plain from either context menu; the clicked item's
		/// parent carries the link in its Tag. The direction comes from comparing the item text
		/// with the CancelFilter string. The source icon is reset to the link icon and the
		/// destination icon follows the new flag. The stylesheet text and the drawing are not
		/// refreshed here.
		/// </summary>
		private void ToggleLinkFilter(object sender, EventArgs e)
		{
			MenuItem clickedItem = (MenuItem)sender;
            if (clickedItem.Text == priromex.CancelFilter)
            {
                ((MappingLink)clickedItem.Parent.Tag).Filter = false;
            }
            else
            {
                ((MappingLink)clickedItem.Parent.Tag).Filter = true;
            }

            ((MappingLink)clickedItem.Parent.Tag).SourceNode.ImageKey = ((MappingLink)clickedItem.Parent.Tag).SourceNode.SelectedImageKey = "LinkIcon.ico";
            if ((_filterSettings == FilterSettings.FilterOnly) || (_filterSettings == FilterSettings.SelectableFiltering))
            {
                if (((MappingLink)clickedItem.Parent.Tag).Filter)
                    ((MappingLink)clickedItem.Parent.Tag).DestinationNode.ImageKey = ((MappingLink)clickedItem.Parent.Tag).DestinationNode.SelectedImageKey = "FilterIcon.ico";
                else
                    ((MappingLink)clickedItem.Parent.Tag).DestinationNode.ImageKey = ((MappingLink)clickedItem.Parent.Tag).DestinationNode.SelectedImageKey = "LinkIcon.ico";
            }
		}

        /// <summary>
        /// Stores the clicked condition name on the link held in the parent item's Tag. The check
        /// mark moves the next time a menu is built, since menus are rebuilt on each right-click.
        /// </summary>
        private void SetFilterCondition(Object sender, EventArgs e)
        {
            ((MappingLink)((MenuItem)sender).Parent.Tag).FilterCondition = ((MenuItem)sender).Text;
        }

        /// <summary>
        /// Accepts only variable or formula markers. The node under the point must have children or
        /// be a root, and must not already have a child keyed with the same marker name. Dropping
        /// on a non-root leaf, or a second copy of a marker on the same node, returns false.
        /// dropDestNode is set to the node under the point even when the answer is false.
        /// </summary>
        private bool IsDynamicDataDropAllowed(string markerName, Point dropPoint, XmlTreeView dropDestTree, out TreeNode dropDestNode)
        {
            dropDestNode = null;
            Utilities.DynamicDataType dataType = Utilities.GetDynamicDataType(markerName);
            if (dataType == Utilities.DynamicDataType.GlobalFormula || dataType == Utilities.DynamicDataType.GlobalVariable ||
                dataType == Utilities.DynamicDataType.TaskFormula || dataType == Utilities.DynamicDataType.TaskVariable)
            {
                Point ptAt = dropDestTree.PointToClient(dropPoint);
                dropDestNode = dropDestTree.GetNodeAt(ptAt);
                if (dropDestNode != null)
                {
                    if ((dropDestNode.Nodes.Count > 0) || (dropDestTree.Nodes.Contains(dropDestNode)))
                    {
                        if (! dropDestNode.Nodes.ContainsKey(markerName))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            else
                return false;
        }

		/// <summary>
		/// Scrolls destinationTree to the node stored in the clicked item's Tag and selects it. The
		/// owning ContextMenu is found one or two levels up, because the item may sit in a link
		/// submenu. A menu shown on a tree maps to the tree's parent tab page, and a menu shown on
		/// the tab page maps to the page itself.
		/// </summary>
		private void ScrollXmlDestination(object sender, EventArgs e)
		{
			MenuItem clickedItem = (MenuItem)sender;
			ContextMenu parentMenu = null;
			if (clickedItem.Parent is MenuItem)
				parentMenu = (ContextMenu)((MenuItem)clickedItem.Parent).Parent;
			else
				parentMenu = ((ContextMenu)clickedItem.Parent);
			TabPage tabSurface = null;
			if (parentMenu.SourceControl is TreeView)
			{
				tabSurface = (TabPage)parentMenu.SourceControl.Parent;
			}
			else
			{
				tabSurface = (TabPage)parentMenu.SourceControl;
			}

			TreeNode clickedNode = (TreeNode)clickedItem.Tag;
			if (clickedNode != null)
			{
				clickedNode.EnsureVisible();
				destinationTree.SelectedNode = clickedNode;
			}
			tabSurface.ContextMenu = null;
			RecalculateAllLinkLines();
			tabSurface.Refresh();
		}

		/// <summary>
		/// Source-tree counterpart of ScrollXmlDestination.
		/// </summary>
		private void ScrollXmlSource(object sender, EventArgs e)
		{
			MenuItem clickedItem = (MenuItem)sender;
			ContextMenu parentMenu = null;
			if (clickedItem.Parent is MenuItem)
				parentMenu = (ContextMenu)((MenuItem)clickedItem.Parent).Parent;
			else
				parentMenu = ((ContextMenu)clickedItem.Parent);
			TabPage tabSurface = null;
			if (parentMenu.SourceControl is TreeView)
			{
				tabSurface = (TabPage)parentMenu.SourceControl.Parent;
			}
			else
			{
				tabSurface = (TabPage)parentMenu.SourceControl;
			}

			TreeNode clickedNode = (TreeNode)clickedItem.Tag;
			if (clickedNode != null)
			{
				clickedNode.EnsureVisible();
				sourceTree.SelectedNode = clickedNode;
			}
			tabSurface.ContextMenu = null;
			RecalculateAllLinkLines();
			tabSurface.Refresh();
		}

        private void CollapseAllNodes(object sender, EventArgs e)
        {
            ExpandCollapseAllNodes((TreeNode)((MenuItem)sender).Tag, false);
        }

		/// <summary>
		/// Expands the whole branch, or collapses the node, with the suppression flag set, so the
		/// per-node handlers do not recompute links each time. The flag is cleared before the
		/// single recalculation and repaint.
		/// </summary>
		private void ExpandCollapseAllNodes(TreeNode fromNode, bool doExpand)
		{
			this._isWithinAutoExpandCollapse = true;
			if (doExpand)
				fromNode.ExpandAll();
			else
				fromNode.Collapse();
			this._isWithinAutoExpandCollapse = false;
			RecalculateAllLinkLines();
			DesignTab.Refresh();
			fromNode.ContextMenu = null;
		}

		private void ExpandAllNodes(object sender, EventArgs e)
		{
			ExpandCollapseAllNodes((TreeNode)((MenuItem)sender).Tag, true);
		}

		/// <summary>
		/// Yes removes links from every node below, No only from direct children, and Cancel does
		/// nothing. The clicked node's own links stay.
		/// </summary>
		private void RemoveAllBranchLinksClick(object sender, EventArgs e)
		{
			bool doRefresh;
			DialogResult result = MessageBox.Show(priromex.DoYouWishToAlsoRemoveLinksForAllSubNodes, priromex.RemoveAllLinks, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
			if (result == DialogResult.Cancel)
			{
				doRefresh = false;
			}
			else
			{
				bool doDeepRemove = result == DialogResult.Yes ? true : false;
				TreeNode selectedNode = ((MenuItem)sender).Tag as TreeNode;
				RemoveAllLinksFromChildNodes(selectedNode, doDeepRemove);
				doRefresh = true;
			}
			if (doRefresh)
				DesignTab.Refresh();
		}

		/// <summary>
		/// Each child's links are removed through a copy of its tag list, since RemoveLink removes
		/// from that list during the loop. The repaint runs at each level of the recursion. No
		/// recomputation is needed, because removed links leave _mappingLinks and are no longer
		/// painted.
		/// </summary>
		private void RemoveAllLinksFromChildNodes(TreeNode selectedNode, bool doDeepRemove)
		{
			List<MappingLink> removeLinks;
			foreach (TreeNode childNode in selectedNode.Nodes)
			{
				// remove links from the search set
				if (childNode.Tag != null)
				{
					removeLinks = new List<MappingLink>();
					removeLinks.AddRange(((XmlTreeNodeTag)childNode.Tag).MappingLinks);
					foreach (MappingLink link in removeLinks)
					{
						this.RemoveLink(link); // remove link will remove the link from the tag list as well
					}
					removeLinks.Clear();
				}
				// if the node has children and the user wanted to do a deep check, continue to call this recursively
				if (childNode.Nodes.Count > 0)
				{
					if (doDeepRemove)
						RemoveAllLinksFromChildNodes(childNode, doDeepRemove);
				}
			}
			DesignTab.Refresh();
		}

		/// <summary>
		/// Removes every link on a leaf node, again through a copy of its tag list.
		/// </summary>
		private void RemoveAllLeafLinksClick(object sender, EventArgs e)
		{
			TreeNode selectedNode = ((MenuItem)sender).Tag as TreeNode;
			if (selectedNode.Tag != null)
			{
				List<MappingLink> removeLinks = new List<MappingLink>();
				removeLinks.AddRange(((XmlTreeNodeTag)selectedNode.Tag).MappingLinks);
				foreach (MappingLink link in removeLinks)
				{
					this.RemoveLink(link); // remove link will remove the link from the tag list as well
				}
				removeLinks.Clear();
			}
			DesignTab.Refresh();
		}

		/// <summary>
		/// Removes the link stored in the item's Tag after confirmation. The item may sit directly
		/// on the surface menu or in a link submenu of a tree menu. The owning ContextMenu is
		/// therefore looked up one or two levels up to find the tab page, whose menu is then
		/// cleared.
		/// </summary>
		private void RemoveLinkClick(object sender, EventArgs e)
		{
			MenuItem clickedItem = (MenuItem)sender;
			ContextMenu parentMenu = null;
			if (clickedItem.Parent is MenuItem)
				parentMenu = (ContextMenu)((MenuItem)clickedItem.Parent).Parent;
			else
				parentMenu = ((ContextMenu)clickedItem.Parent);
			TabPage tabSurface = null;
			if (parentMenu.SourceControl is TreeView)
			{
				tabSurface = (TabPage)parentMenu.SourceControl.Parent;
			}
			else
			{
				tabSurface = (TabPage)parentMenu.SourceControl;
			}


			if (MessageBox.Show(this, priromex.AreYouSure, priromex.RemoveLink, MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				RemoveLink((MappingLink)clickedItem.Tag);
			}

			DesignTab.Refresh();
			tabSurface.ContextMenu = null;
		}

		/// <summary>
		/// Takes the link out of both nodes' tag lists. Each node's icon is reset only when no
		/// links remain on it, since a source node may carry several. Finally the link leaves
		/// _mappingLinks. The tags stay attached, possibly now empty, and null nodes or tags are
		/// tolerated for links that were never bound.
		/// </summary>
		private void RemoveLink(MappingLink linkToRemove)
		{
			// remove the graphical link mapping between the control and the canvas
			// and remove the source/destination tree tags that reference the link
			if (linkToRemove.SourceNode != null && linkToRemove.SourceNode.Tag != null)
				((XmlTreeNodeTag)linkToRemove.SourceNode.Tag).MappingLinks.Remove(linkToRemove);
			if (linkToRemove.DestinationNode != null && linkToRemove.DestinationNode.Tag != null)
				((XmlTreeNodeTag)linkToRemove.DestinationNode.Tag).MappingLinks.Remove(linkToRemove);
			if (linkToRemove.DestinationNode != null && linkToRemove.DestinationNode.Tag != null && ((XmlTreeNodeTag)linkToRemove.DestinationNode.Tag).MappingLinks.Count == 0)
			{
				// reset image key since the link is null now
				linkToRemove.DestinationNode.SelectedImageKey = @"blankicon.ico";
				linkToRemove.DestinationNode.ImageKey = @"blankicon.ico";
			}
			if (linkToRemove.SourceNode != null && linkToRemove.SourceNode.Tag != null && ((XmlTreeNodeTag)linkToRemove.SourceNode.Tag).MappingLinks.Count == 0)
			{
				// reset image key since the link is null now
				linkToRemove.SourceNode.SelectedImageKey = @"blankicon.ico";
				linkToRemove.SourceNode.ImageKey = @"blankicon.ico";
			}
			// remove from control array
			_mappingLinks.Remove(linkToRemove);
		}

		/// <summary>
		/// Inserts each marker as the first child of the node named by its key path, walking every
		/// segment but the last by Name key from the roots of sourceTree. For Root\Order\M,
		/// GetUpperBound gives 2, so Root and then Order are looked up and M goes under Order.
		/// Entries with no path, a one-segment path or a missing parent are removed from
		/// _dynamicData after the loop, since the list passed in may be _dynamicData itself.
		/// </summary>
		private void AddDynamicDataToTree(TreeView treeToBeSet, List<DynamicData> dynamicDataList)
		{
			IList<DynamicData> purgeList = new List<DynamicData>();

			if (dynamicDataList != null)
			{
				// find the location of the new node based on the dynamic data fullpath, and attempt to add it
				foreach (DynamicData dynData in dynamicDataList)
				{
					if (dynData.FullPath != null)
					{
						string[] fullPath = dynData.FullPath.Split(new string[] { "\\" }, StringSplitOptions.None);
						TreeNode currentNode = null;
						// iterate through the length to find the last index in the array and where to insert
						for (int i = 0; i < fullPath.GetUpperBound(0); i++)
						{
							if (currentNode == null)
							{
								currentNode = sourceTree.Nodes[fullPath[i]];
							}
							else
							{
								currentNode = currentNode.Nodes[fullPath[i]];
							}
							// TreeNodeCollection's string indexer returns null for an unknown key,
							// which ends the walk early.
							if (currentNode == null)
								break;
						}
						if (currentNode != null)
							currentNode.Nodes.Insert(0, dynData.Data, dynData.Data);
						else
							purgeList.Add(dynData);  // if the parent is no longer in the tree, then this dynamic data is wanted for removal...
					}
					else
						purgeList.Add(dynData);  // if there is no parent reference, the dynamic data is wanted for removal...
				}
				foreach (DynamicData purge in purgeList)
				{
					_dynamicData.Remove(purge);
				}
			}
		}

		/// <summary>
		/// Like FullPath, but from the Name keys, which hold the element names, instead of the
		/// display text with friendly names and " [Key]".
		/// </summary>
		private static string GetNodeKeyPath(TreeNode node)
		{
			// For a marker M under Order under the root Root, the result is Root\Order\M, the form
			// AddDynamicDataToTree splits on backslashes.
			string path = node.Name;
			for (TreeNode parent = node.Parent; parent != null; parent = parent.Parent)
				path = parent.Name + "\\" + path;
			return path;
		}

		// Sets the tree Treeview with the schema provided filling it with the contents of the collection provided (ie WCF:Actions).
		private void AddXmlNodeToTreeNode(XmlNode xmlNode, TreeView treeView, TreeNode treeNode, MappingLinkNodeSetup linksNodesSetup)
		{
			// Builds the tree recursively. Each node's Name is the XML node name, which path
			// lookups and GetNodeKeyPath use. Its Text becomes the FriendlyName attribute when
			// there is one, plus " [Key]" for key nodes, and required nodes are drawn bold.
			// Children follow in document order. A null node, such as the missing root of an empty
			// document, adds nothing.
			if (xmlNode != null)
			{
                TreeNode newNode = new TreeNode(xmlNode.Name);
				newNode.Name = xmlNode.Name;

				// bold formatting per node flag uses a pre-calculated font
				if (_treeNodeFont == null)
					_treeNodeFont = new Font(treeView.Font.Name, treeView.Font.Size, FontStyle.Bold);

				if (treeNode == null)
				{
					treeView.Nodes.Add(newNode);
				}
				else
				{
					treeNode.Nodes.Add(newNode);
				}

				newNode.Text = GetFriendlyNameForNode(xmlNode);
				if (this.isKey(xmlNode))
				{
					newNode.Text = newNode.Text + " [Key]";
				}

				if (this.isRequired(xmlNode))
				{
					newNode.NodeFont = _treeNodeFont;
				}

				foreach (XmlNode childXmlNode in xmlNode.ChildNodes)
				{
					AddXmlNodeToTreeNode(childXmlNode, treeView, newNode, linksNodesSetup);
				}
			}
		}

		/// <summary>
		/// Only an attribute named exactly Key with the value exactly True counts; "true" does not.
		/// </summary>
		private bool isKey(XmlNode xmlNode)
		{
			foreach (XmlAttribute attribute in xmlNode.Attributes)
			{
				if (attribute.Name == "Key" && attribute.Value == "True")
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Only an attribute named exactly Required with the value exactly True counts.
		/// </summary>
		private bool isRequired(XmlNode xmlNode)
		{
			foreach (XmlAttribute attribute in xmlNode.Attributes)
			{
				if (attribute.Name == "Required" && attribute.Value == "True")
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The first FriendlyName attribute wins; without one, the XML name is shown.
		/// </summary>
		private string GetFriendlyNameForNode(XmlNode xmlNode)
		{
			// Search the attributes for a friendly name
			foreach (XmlAttribute attribute in xmlNode.Attributes)
			{
				if (attribute.Name == "FriendlyName")
				{
					return attribute.Value;
				}
			}
			return xmlNode.Name;
		}

        /// <summary>
        /// Builds the stylesheet from _mappingLinks. It declares three templates: a root template
        /// that receives the destination element skeleton and its source loops, an empty catch-all
        /// for elements, and a template for source elements that carry link attributes. Links are
        /// grouped by destination branch and visited in sorted order. Each new branch, or a new
        /// source branch for an existing one, goes to CreateNodeFromPath. Leaf values do not appear
        /// in the stylesheet; they come from attributes that AddLinksToSourceDocument adds to the
        /// input.
        /// </summary>
        private string GenerateXSLT()
        {
			const string xslNamespaceURI = "http://www.w3.org/1999/XSL/Transform";

			// Remove all elements without child elements from the example output document

			SchemaUtils schema = new SchemaUtils();
			// outputDataSchema must be set here. The example document is loaded and its elements
			// without element children are removed.
			string exampleXml = schema.CreateExampleXML(outputDataSchema);

			XmlDocument xmlExampleDoc = new XmlDocument();
			xmlExampleDoc.LoadXml(exampleXml);
            XmlNodeList emptyNodeList = xmlExampleDoc.SelectNodes("//*[count(child::*) < 1]");
            foreach (XmlNode emptyNode in emptyNodeList)
            {
                emptyNode.ParentNode.RemoveChild(emptyNode);
            }

			// Now that the source destination has had all the empty nodes removed, continue
			// with the XSLT creation...

			XmlDocument xsltOutputDoc = new XmlDocument();

			// Then lets add the stylesheet
			XmlNode xslStylesheetNode = xsltOutputDoc.CreateElement("xsl:stylesheet", xslNamespaceURI);
			// The root gets version 1.0, a declaration for the msxsl prefix, which
			// exclude-result-prefixes keeps out of the output, and the xsi prefix used for
			// xsi:nil.
			XmlAttribute xslStylesheetVersion = xsltOutputDoc.CreateAttribute("version");
			xslStylesheetVersion.Value = "1.0";
			xslStylesheetNode.Attributes.Append(xslStylesheetVersion);
			XmlAttribute xmlnsMsxsl = xsltOutputDoc.CreateAttribute("xmlns:msxsl");
			xmlnsMsxsl.Value = "urn:schemas-microsoft-com:xslt";
            xslStylesheetNode.Attributes.Append(xmlnsMsxsl);
			XmlAttribute xmlnsMsxslInfoPath = xsltOutputDoc.CreateAttribute("exclude-result-prefixes");
			xmlnsMsxslInfoPath.Value = "msxsl";
            xslStylesheetNode.Attributes.Append(xmlnsMsxslInfoPath);
			XmlAttribute xmlnsXSI = xsltOutputDoc.CreateAttribute("xmlns:xsi");
			xmlnsXSI.Value = "http://www.w3.org/2001/XMLSchema-instance";
            xslStylesheetNode.Attributes.Append(xmlnsXSI);

			// Then lets add the output
			XmlNode xslOutputNode = xsltOutputDoc.CreateElement("xsl:output", xslNamespaceURI);
			// Plain XML output, without indentation or an XML declaration.
			XmlAttribute xslOutputMethod = xsltOutputDoc.CreateAttribute("method");
			xslOutputMethod.Value = "xml";
            xslOutputNode.Attributes.Append(xslOutputMethod);
			XmlAttribute xslOutputIndent = xsltOutputDoc.CreateAttribute("indent");
			xslOutputIndent.Value = "no";
            xslOutputNode.Attributes.Append(xslOutputIndent);
			XmlAttribute xslOutputOmitXmlDecl = xsltOutputDoc.CreateAttribute("omit-xml-declaration");
			xslOutputOmitXmlDecl.Value = "yes";
            xslOutputNode.Attributes.Append(xslOutputOmitXmlDecl);
			XmlAttribute xslOutputStandalone = xsltOutputDoc.CreateAttribute("standalone");
			xslOutputStandalone.Value = "no";
            xslOutputNode.Attributes.Append(xslOutputStandalone);

            // Append the Templates...document root and child catchall templates
            XmlNode docRootMatchTemplate = xsltOutputDoc.CreateElement("xsl:template", xslNamespaceURI);
            XmlAttribute documentRootMatchText = xsltOutputDoc.CreateAttribute("match");
            documentRootMatchText.Value = "/";
            docRootMatchTemplate.Attributes.Append(documentRootMatchText);

            // The empty "*" template outputs nothing for an element it matches, so an element
            // reached by apply-templates without link attributes contributes nothing, not even its
            // text.
            XmlNode childNodeCatchAllMatchTemplate = xsltOutputDoc.CreateElement("xsl:template", xslNamespaceURI);
            XmlAttribute childNodeCatchAllMatchText = xsltOutputDoc.CreateAttribute("match");
            childNodeCatchAllMatchText.Value = "*";
            childNodeCatchAllMatchTemplate.Attributes.Append(childNodeCatchAllMatchText);
            XmlNode linkToCatchAllMatchTemplate = xsltOutputDoc.CreateElement("xsl:template", xslNamespaceURI);
            XmlAttribute linkToCatchAllMatchText = xsltOutputDoc.CreateAttribute("match");
            // Matches source elements that carry filterfield, linkto or keyfield attributes. A
            // pattern with a predicate has default priority 0.5, against -0.5 for "*", so this
            // template wins for such elements.
            linkToCatchAllMatchText.Value = "*[count(@*[starts-with(name(.), 'filterfield') or starts-with(name(.), 'linkto') or starts-with(name(.), 'keyfield')]) > 0]";
            linkToCatchAllMatchTemplate.Attributes.Append(linkToCatchAllMatchText);

            // destbranchnodepath receives the destination branch path passed by each
            // apply-templates, so an element emits only the leaves linked under that branch.
            XmlNode attribTemplateParam = xsltOutputDoc.CreateElement("xsl:param", xslNamespaceURI);
            XmlAttribute attribTemplateParamName = xsltOutputDoc.CreateAttribute("name");
            attribTemplateParamName.Value = "destbranchnodepath";
            attribTemplateParam.Attributes.Append(attribTemplateParamName);

			XmlNode linkToForEachControl = xsltOutputDoc.CreateElement("xsl:for-each", xslNamespaceURI);
			XmlAttribute linkToForEachSelectControl = xsltOutputDoc.CreateAttribute("select");
			// Loops over linkto, linkto1, linkto2 and so on, excluding the linktoparentpath
			// attributes. In XPath 1.0, comparing a boolean with the string 'true' converts the
			// string to boolean true, so these tests act as plain starts-with checks.
			linkToForEachSelectControl.Value = "@*[starts-with(name(.), 'linkto') = 'true' and starts-with(name(.), 'linktoparentpath') != 'true']";
			linkToForEachControl.Attributes.Append(linkToForEachSelectControl);

			XmlNode linkToForEachVariableControl = xsltOutputDoc.CreateElement("xsl:variable", xslNamespaceURI);
			XmlAttribute linkToForEachVariableNameControl = xsltOutputDoc.CreateAttribute("name");
			linkToForEachVariableNameControl.Value = "loopcount";
			linkToForEachVariableControl.Attributes.Append(linkToForEachVariableNameControl);
			XmlAttribute linkToForEachVariableSelectControl = xsltOutputDoc.CreateAttribute("select");
			// loopcount is the suffix after linkto: empty for linkto, "1" for linkto1. It is used
			// to find the matching linktoparentpath attribute.
			linkToForEachVariableSelectControl.Value = "substring-after(name(.), 'linkto')";
			linkToForEachVariableControl.Attributes.Append(linkToForEachVariableSelectControl);

			XmlNode linkToIfTestControl = xsltOutputDoc.CreateElement("xsl:if", xslNamespaceURI);
			XmlAttribute linkToIfTestControlTest = xsltOutputDoc.CreateAttribute("test");
			// Output happens only when the branch passed in equals the paired linktoparentpath, or
			// when that attribute is missing or empty.
			linkToIfTestControlTest.Value = "$destbranchnodepath=parent::*/@*[name(.) = concat('linktoparentpath', $loopcount)] or string-length(parent::*/@*[name(.) = concat('linktoparentpath', $loopcount)])=0";
			linkToIfTestControl.Attributes.Append(linkToIfTestControlTest);

			XmlNode linkToElementControl = xsltOutputDoc.CreateElement("xsl:element", xslNamespaceURI);
			XmlAttribute linkToElementNameControl = xsltOutputDoc.CreateAttribute("name");
			// {.} is an attribute value template, so the output element is named by the linkto
			// value, the destination leaf name. Its content is the source element's string value.
			linkToElementNameControl.Value = "{.}";
			linkToElementControl.Attributes.Append(linkToElementNameControl);

			XmlNode linkToElementSetNilControl = xsltOutputDoc.CreateElement("xsl:if", xslNamespaceURI);
			XmlAttribute linkToElementSetNilControlText = xsltOutputDoc.CreateAttribute("test");
			// If the source element has xsi:nil='true', the output element gets xsi:nil set to
			// true as well.
			linkToElementSetNilControlText.Value = "parent::*/@xsi:nil='true'";
			linkToElementSetNilControl.Attributes.Append(linkToElementSetNilControlText);

			XmlNode linkToAttributeControl = xsltOutputDoc.CreateElement("xsl:attribute", xslNamespaceURI);
			XmlAttribute linkToAttributeNameControl = xsltOutputDoc.CreateAttribute("name");
			linkToAttributeNameControl.Value = "xsi:nil";
			linkToAttributeControl.Attributes.Append(linkToAttributeNameControl);
			linkToAttributeControl.InnerText = "true";
			linkToElementSetNilControl.AppendChild(linkToAttributeControl);

			XmlNode linkToValueOfControl = xsltOutputDoc.CreateElement("xsl:value-of", xslNamespaceURI);
			XmlAttribute linkToValueOfSelectControl = xsltOutputDoc.CreateAttribute("select");
			linkToValueOfSelectControl.Value = "parent::*";
			linkToValueOfControl.Attributes.Append(linkToValueOfSelectControl);

			XmlNode linkToAttributeControl2 = xsltOutputDoc.CreateElement("xsl", "attribute", "http://www.w3.org/1999/XSL/Transform");
			XmlAttribute linkToAttributeNameControl2 = xsltOutputDoc.CreateAttribute("name");
			// An empty LinkTo attribute marks each output element produced by a plain link.
			linkToAttributeNameControl2.Value = "LinkTo";
			linkToAttributeControl2.Attributes.Append(linkToAttributeNameControl2);

			linkToElementControl.AppendChild(linkToAttributeControl2);
			linkToCatchAllMatchTemplate.AppendChild(attribTemplateParam);
			linkToCatchAllMatchTemplate.AppendChild(linkToForEachControl);
			linkToForEachControl.AppendChild(linkToForEachVariableControl);
			linkToForEachControl.AppendChild(linkToIfTestControl);
			linkToElementControl.AppendChild(linkToElementSetNilControl);
			linkToElementControl.AppendChild(linkToValueOfControl);
			linkToIfTestControl.AppendChild(linkToElementControl);

			XmlNode filterForEachControl = xsltOutputDoc.CreateElement("xsl:for-each", xslNamespaceURI);
			XmlAttribute filterForEachSelectControl = xsltOutputDoc.CreateAttribute("select");
			// The same loop for filter links. Each filterfield attribute yields an element named
			// by its value, with an empty FilterField attribute, a FilterCondition attribute
			// copied from the filtercondition attribute with the same suffix, and the source
			// value.
			filterForEachSelectControl.Value = "@*[starts-with(name(.), 'filterfield') = 'true']";
			filterForEachControl.Attributes.Append(filterForEachSelectControl);

			XmlNode filterForEachVariableControl = xsltOutputDoc.CreateElement("xsl:variable", xslNamespaceURI);
			XmlAttribute filterForEachVariableNameControl = xsltOutputDoc.CreateAttribute("name");
			filterForEachVariableNameControl.Value = "loopcount";
			filterForEachVariableControl.Attributes.Append(filterForEachVariableNameControl);
			XmlAttribute filterForEachVariableSelectControl = xsltOutputDoc.CreateAttribute("select");
			filterForEachVariableSelectControl.Value = "substring-after(name(.), 'filterfield')";
			filterForEachVariableControl.Attributes.Append(filterForEachVariableSelectControl);

			XmlNode filterIfTestControl = xsltOutputDoc.CreateElement("xsl:if", xslNamespaceURI);
			XmlAttribute filterIfTestControlTest = xsltOutputDoc.CreateAttribute("test");
			filterIfTestControlTest.Value = "$destbranchnodepath=parent::*/@*[name(.) = concat('linktoparentpath', $loopcount)] or string-length(parent::*/@*[name(.) = concat('linktoparentpath', $loopcount)])=0";
			filterIfTestControl.Attributes.Append(filterIfTestControlTest);

			XmlNode filterElementControl = xsltOutputDoc.CreateElement("xsl:element", xslNamespaceURI);
			XmlAttribute filterElementNameControl = xsltOutputDoc.CreateAttribute("name");
			filterElementNameControl.Value = "{.}";
			filterElementControl.Attributes.Append(filterElementNameControl);

			XmlNode filterValueOfControl = xsltOutputDoc.CreateElement("xsl:value-of", xslNamespaceURI);
			XmlAttribute filterValueOfSelectControl = xsltOutputDoc.CreateAttribute("select");
			filterValueOfSelectControl.Value = "parent::*";
			filterValueOfControl.Attributes.Append(filterValueOfSelectControl);

			XmlNode filterAttributeControl = xsltOutputDoc.CreateElement("xsl:attribute", xslNamespaceURI);
			XmlAttribute filterAttributeNameControl = xsltOutputDoc.CreateAttribute("name");
			filterAttributeNameControl.Value = "FilterField";
			filterAttributeControl.Attributes.Append(filterAttributeNameControl);

			XmlNode filterAttributeControl2 = xsltOutputDoc.CreateElement("xsl:attribute", xslNamespaceURI);
			XmlAttribute filterAttributeNameControl2 = xsltOutputDoc.CreateAttribute("name");
			filterAttributeNameControl2.Value = "FilterCondition";
			filterAttributeControl2.Attributes.Append(filterAttributeNameControl2);

			XmlNode filterValueOfControl2 = xsltOutputDoc.CreateElement("xsl:value-of", xslNamespaceURI);
			XmlAttribute filterValueOfSelectControl2 = xsltOutputDoc.CreateAttribute("select");
			filterValueOfSelectControl2.Value = "parent::*/@*[name(.) = concat('filtercondition', $loopcount)]";
			filterValueOfControl2.Attributes.Append(filterValueOfSelectControl2);
			filterAttributeControl2.AppendChild(filterValueOfControl2);

			filterElementControl.AppendChild(filterAttributeControl);
			filterElementControl.AppendChild(filterAttributeControl2);
			filterElementControl.AppendChild(filterValueOfControl);
			filterIfTestControl.AppendChild(filterElementControl);
			filterForEachControl.AppendChild(filterForEachVariableControl);
			filterForEachControl.AppendChild(filterIfTestControl);
			linkToCatchAllMatchTemplate.AppendChild(filterForEachControl);

			// Go through the list of links, sort them according to whether or not they constitute a leaf, and save it
			// This routine allows for keeping track of how many mappings point to the same dest branch, this will create
			// a dest branch once as a whole, and then continue through the links to apply only the leaf links...
			SortedDictionary<string, SortedDictionary<int, MappingLink>> linkOrdering = new SortedDictionary<string, SortedDictionary<int, MappingLink>>();
			// Links are grouped by their destination node's ancestor indexes, root first and
			// joined with underscores: a leaf under the child at index 2 of root 0 gets key "0_2".
			// Keys sort as strings, so "0_10" comes before "0_2". Within a group, links sort by
			// the leaf's own index.
			foreach (MappingLink link in _mappingLinks)
			{
				string[] sourceNodePath = link.DestinationNodePath.Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);
				
				// save the destination branch with the leaf node index as key, and see if theres another link to this same branch with index
				string branchPathIndexKey = "";
				TreeNode currentParent = link.DestinationNode.Parent;
				while (currentParent != null)
				{
					if (!string.IsNullOrEmpty(branchPathIndexKey))
						branchPathIndexKey = "_" + branchPathIndexKey;
					branchPathIndexKey = currentParent.Index.ToString() + branchPathIndexKey;
					currentParent = currentParent.Parent;
				}

				SortedDictionary<int, MappingLink> nodeIndexedLinks;
				if (!linkOrdering.TryGetValue(branchPathIndexKey, out nodeIndexedLinks))
				{
					nodeIndexedLinks = new SortedDictionary<int, MappingLink>();
					linkOrdering.Add(branchPathIndexKey, nodeIndexedLinks);
				}

				// Only one link per destination node fits here, because a second link to the same
				// node would make Add throw. CreateMappingLink refuses destination nodes that
				// already carry a link.
				nodeIndexedLinks.Add(link.DestinationNode.Index, link);
			}
			// Maps each destination branch already built to its element in the root template.
			Dictionary<string, XmlNode> destinationFullPathToNode = new Dictionary<string, XmlNode>();

            // keep track of "branch indexes" (a string key value of digits separated by underscores, ie 0_0_0 refers to the branch of root index 0 child index 0 child index 0
            Dictionary<string, List<string>> lastNodeIndexedProcessedSingleSourceBranchDictionary = new Dictionary<string, List<string>>();
            // go through sorted node links
            foreach (var nodeIndexdLinkList in linkOrdering)
                foreach (var link in nodeIndexdLinkList.Value.Values)
                // This routine works to insert the leaf node and its parent.
                    // If more than one mapping links to a single dest branch,
                    // insert the parent at the point where the previous link created, then continue on to the leaf node
                {
                    // get dest branch (without the last leaf node)
                    int lastIndexOfPathSeparator = link.DestinationNodePath.LastIndexOf(@"\");
                    // Branches are the paths without their last segment: for A\B\C the branch is
                    // A\B.
                    string destBranch = link.DestinationNodePath.Substring(0, lastIndexOfPathSeparator);

                    // get source branch (without last leaf node)
                    lastIndexOfPathSeparator = link.SourceNodePath.LastIndexOf(@"\");
                    string sourceBranch = link.SourceNodePath.Substring(0, lastIndexOfPathSeparator);

                    // The first link into a branch builds the element path and its source loops
                    // and starts the branch's source list. For example, links A\B\X to P\Q\Y and
                    // A\B\Z to P\Q\W share destination branch P\Q and source branch A\B, so only
                    // the first builds anything.
                    if (!destinationFullPathToNode.ContainsKey(destBranch))
                    {
                       XmlNode destNode = CreateNodeFromPath(docRootMatchTemplate, link.SourceNodePath, link.DestinationNodePath, false);
                       destinationFullPathToNode.Add(destBranch, destNode);
                       //  add dest branch to dictionary pointing to associated source branches
                       List<string> linkedSourceNodeList = new List<string>();
                       linkedSourceNodeList.Add(sourceBranch);
                       lastNodeIndexedProcessedSingleSourceBranchDictionary.Add(destBranch, linkedSourceNodeList);
                    }
                    else
                    {
                        // determine if this source branch ("source to source link" like the same elements within an array) is already in the dictionary...
                        bool foundSourceLink = false;
                        List<string> linkedSourceList = lastNodeIndexedProcessedSingleSourceBranchDictionary[destBranch];
                        foreach (string linkedSource in linkedSourceList)
                            if (linkedSource == sourceBranch)
                                foundSourceLink = true;

                        // if there is no link between source topologies, take the last destination node and apply the changes to it, while we're at it, add the link
                        if (!foundSourceLink)
                        {
                            // A different source branch into an existing destination branch runs
                            // CreateNodeFromPath again with the multi-source flag, which adds
                            // loops for the new source branch around the existing element.
                            XmlNode destNode = CreateNodeFromPath(docRootMatchTemplate, link.SourceNodePath, link.DestinationNodePath, true);
                            linkedSourceList.Add(sourceBranch);
                        }
                        
                    }
                }

			// The templates are attached last, after the link loop has filled the root template.
			// The stylesheet order is output, root template, catch-all, link template.
			xsltOutputDoc.AppendChild(xslStylesheetNode);
			xslStylesheetNode.AppendChild(xslOutputNode);
			xslStylesheetNode.AppendChild(docRootMatchTemplate);
			xslStylesheetNode.AppendChild(childNodeCatchAllMatchTemplate);
            xslStylesheetNode.AppendChild(linkToCatchAllMatchTemplate);

			return xsltOutputDoc.InnerXml;
            
        }

        /// <summary>
        /// Walks the destination branch one segment at a time under startNode. At each level it
        /// reuses an element of that name reached only through xsl: elements, such as loops wrapped
        /// around it, and creates one when there is none. The last element gets an apply-templates
        /// carrying the branch path as its first child, and InsertXSLLoopControlNodes then wraps it
        /// in source loops. For branch P\Q on an empty template this gives P containing Q
        /// containing the apply-templates, before wrapping.
        /// </summary>
        private XmlNode CreateNodeFromPath(XmlNode startNode, string sourceNodePath, string destinationNodePath, bool isMultiSourceToSameDest)
        {
            int lastIndexOfPathSeparator = destinationNodePath.LastIndexOf(@"\");
            string destBranch = destinationNodePath.Substring(0, lastIndexOfPathSeparator);
            string[] destNodePath = destBranch.Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);

            XmlNamespaceManager nsmgr = new XmlNamespaceManager(startNode.OwnerDocument.NameTable);
            nsmgr.AddNamespace("xsl", xslNamespaceURI);


            XmlNode destinationTreeRootNode = startNode;
            XmlNode lastNode = null;
            int addNodecount = 0;
            foreach (string node in destNodePath)
            {
                // first, find the highest node object that maps directly to the root node (the select selects descendants from any level, but note the inner for statement)
                XmlNodeList nodesToEvaluateAsParents = destinationTreeRootNode.SelectNodes(".//*[self::" + node + "]", nsmgr);
                lastNode = null;
                foreach (XmlNode searchForNode in nodesToEvaluateAsParents)
                {
                    // this for statement ensures the search node found is a direct descendent of the node directly, and not descendent of descendents...
                    for (XmlNode climbTree = searchForNode.ParentNode; climbTree != null; climbTree = climbTree.ParentNode)
                    {
                        if (object.ReferenceEquals(climbTree, destinationTreeRootNode))
                        {
                            lastNode = searchForNode;
                            break;
                        }
                        else
                        {
                            // if the node is not an xsl node, it belongs to another destination element, so stop climbing the parents
                            if (climbTree.NamespaceURI != xslNamespaceURI)
                                break;
                        }
                    }
                    if (lastNode != null) break;
                }
                // if not, add the child
                if (lastNode == null)
                {
                    lastNode = destinationTreeRootNode.OwnerDocument.CreateElement(node);
                    destinationTreeRootNode.AppendChild(lastNode);
                }

                // make sure there is an apply templates for it if not, and we're at the last node
                if ((destNodePath.Length == addNodecount + 1) && (lastNode.SelectSingleNode("./xsl:apply-templates", nsmgr) == null))
                {
                    // Prepended so the apply-templates comes before any loops that are appended
                    // into the element later.
                    XmlNode childTemplateElement = CreateApplyTemplatesNode(lastNode.OwnerDocument, destBranch);
                    lastNode.PrependChild(childTemplateElement);
                }

                // assign the last node as root in order to go through the next level in the destiation branch...
                destinationTreeRootNode = lastNode;
                addNodecount++;
            }

            // finally, wrap the branch in the loop controls needed to reach it from the source
            InsertXSLLoopControlNodes(sourceNodePath, lastNode, destBranch, isMultiSourceToSameDest);

            return lastNode;
        }

        /// <summary>
        /// The parameter value is wrapped in single quotes so the select expression is a string
        /// literal: branch P\Q gives select="'P\Q'".
        /// </summary>
        private XmlNode CreateApplyTemplatesNode(XmlDocument ownerDocument, string templateParamValue)
        {
            XmlNode xslApplyTemplatesNode = ownerDocument.CreateElement("xsl", "apply-templates", xslNamespaceURI);
            XmlNode xslApplyTemplateParameter = ownerDocument.CreateElement("xsl", "with-param", xslNamespaceURI);
            XmlAttribute xslApplyTemplateParamName = ownerDocument.CreateAttribute("name");
            xslApplyTemplateParamName.Value = "destbranchnodepath";
            xslApplyTemplateParameter.Attributes.Append(xslApplyTemplateParamName);
            XmlAttribute xslApplyTemplateParamText = ownerDocument.CreateAttribute("select");
            xslApplyTemplateParamText.Value = "'" + templateParamValue + "'";
            xslApplyTemplateParameter.Attributes.Append(xslApplyTemplateParamText);
            xslApplyTemplatesNode.AppendChild(xslApplyTemplateParameter);

            return xslApplyTemplatesNode;
        }

        /// <summary>
        /// Wraps the destination element in xsl:for-each loops that walk the source branch. Each
        /// level uses select "./name", and a level already covered by an enclosing loop with the
        /// same select is not wrapped again. With the multi-source flag, if the element's parent
        /// has select "./" plus the source branch's second-to-last segment, only a for-each over
        /// the last segment, holding its own apply-templates, is appended inside the element.
        /// </summary>
        private void InsertXSLLoopControlNodes(string sourceNodePath, XmlNode xsltOutputNode, string destNodeParentPath, bool isMultiSourceToSameDest)
        {
            int lastIndexOfPathSeparator = sourceNodePath.LastIndexOf(@"\");
            string sourceBranch = sourceNodePath.Substring(0, lastIndexOfPathSeparator);
            string[] sourceNodePathArray = sourceBranch.Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);

            XmlNamespaceManager nsmgr = new XmlNamespaceManager(xsltOutputNode.OwnerDocument.NameTable);
            nsmgr.AddNamespace("xsl", xslNamespaceURI);

            // figure out where to stop the XPath enum thats required to get to the select node by finding the first unnamed parent element
            // since the search node will be unnamed with an xsl namespace, it'll be easy to calculate when to stop
            XmlNode currentXslNode = xsltOutputNode;
            XmlNode alreadyMappedNestedForEachLoopNode = null;
            if (sourceNodePathArray.Length > 1)
            {
                string parentSourceNodeName = "";
                parentSourceNodeName = sourceNodePathArray[sourceNodePathArray.Length - 2];
                string parentSourceNodeName2 = "./" + parentSourceNodeName;
                alreadyMappedNestedForEachLoopNode = xsltOutputNode.SelectSingleNode("parent::node()[@select=\"" + parentSourceNodeName2 + "\"]", nsmgr);
            }
            if (isMultiSourceToSameDest && ((sourceNodePathArray.Length > 1) && (alreadyMappedNestedForEachLoopNode != null)))
            {
                // if its source to source, and a mapping containing nested for eachs already exist containing it, add a child template node after the source arraying node
                XmlNode foreachNode = currentXslNode.OwnerDocument.CreateElement("xsl", "for-each", xslNamespaceURI);
                XmlAttribute foreachNodeAttribSelect = currentXslNode.OwnerDocument.CreateAttribute("select");
                foreachNodeAttribSelect.Value = sourceNodePathArray[sourceNodePathArray.Length - 1];
                foreachNode.Attributes.Append(foreachNodeAttribSelect);

                XmlNode foreachChildTemplateApplyNode = CreateApplyTemplatesNode(currentXslNode.OwnerDocument, destNodeParentPath);
                foreachNode.AppendChild(foreachChildTemplateApplyNode);

                // append the loop nodes around the destination node path
                xsltOutputNode.AppendChild(foreachNode);
            }
            else
            {
                // build a tree of nested foreach controls for each level of nodes in the complete sourceNodepath to get to the leafnode
                for (int i = sourceNodePathArray.Length - 1; i >= 0; i--)
                {
                    // Works from the innermost level outward: for source branch A\B\C the element
                    // is wrapped in ./C, that in ./B, and that in ./A. The root template's context
                    // is the document, so ./A selects the source root element.
                    string nodeName = sourceNodePathArray[i];

                    // get the select path for the node in the source path being examined for nested foreach
                    string searchXpathSelect = "./" + nodeName;
                    XmlNode searchNode = currentXslNode.SelectSingleNode("ancestor-or-self::xsl:for-each[@select=\"" + searchXpathSelect + "\"]", nsmgr);

                    // if it was found, there is no need to add the foreach statement since its the same level as another node already mapped, if not, add the node
                    if (searchNode == null)
                    {
                        XmlNode foreachNode = currentXslNode.OwnerDocument.CreateElement("xsl", "for-each", xslNamespaceURI);
                        XmlAttribute foreachNodeAttribSelect = currentXslNode.OwnerDocument.CreateAttribute("select");
                        foreachNodeAttribSelect.Value = searchXpathSelect;
                        foreachNode.Attributes.Append(foreachNodeAttribSelect);

                        // The new loop is appended to the parent and the element is moved into it,
                        // so the wrapped element ends up after its former siblings.
                        currentXslNode.ParentNode.AppendChild(foreachNode);
                        currentXslNode.ParentNode.RemoveChild(currentXslNode);
                        foreachNode.AppendChild(currentXslNode);
                    }

                    // assign the last node as root in order to go through the next level in the source branch...
                    currentXslNode = currentXslNode.ParentNode;
                }
            }
        }

        /// <summary>
        /// Compiles the stylesheet and runs it over the input into a memory stream, using the
        /// stylesheet's own output settings, so no declaration and no indentation apply. The stream
        /// is then rewound and read back as a string. Under the generated stylesheet, input
        /// elements without the attributes from AddLinksToSourceDocument contribute nothing.
        /// </summary>
        public static string TranslateXmlDocument(XmlDocument inputDataXmlDocument, XmlDocument XSLTDocument)
        {
            XslCompiledTransform xslt = new XslCompiledTransform();
            xslt.Load(XSLTDocument.CreateNavigator());
            MemoryStream memStream = new MemoryStream();
            XmlWriter writer = XmlWriter.Create(memStream, xslt.OutputSettings);
			xslt.Transform(inputDataXmlDocument.CreateNavigator(), writer);
			memStream.Seek(0, SeekOrigin.Begin);
			StreamReader sr = new StreamReader(memStream);
			string outputXmlData = sr.ReadToEnd();

			sr.Close();
			memStream.Close();

            return outputXmlData;
        }

        /// <summary>
        /// For each link, splits the source path on backslashes and turns a marker in the last
        /// segment into its TC_ element name. The segments then go to the
        /// GenerateElementsByLevelPath extension together with useXsiNil.
        /// </summary>
        internal static void AddEmptyElementsToSourceDocument(XmlDocument inputDataXmlDocument, List<MappingLink> mappingInfo, bool useXsiNil)
        {
            if (mappingInfo != null)
            {
                foreach (MappingLink item in mappingInfo)
                {
                    string[] sourcePath = item.SourceNodePath.Split(new string[] { @"\" }, StringSplitOptions.None);
                    // allow the dynamic data formatter to scuttle the data contents from the source path and transform it into a friendly name for the generated xslt
                    sourcePath[sourcePath.GetUpperBound(0)] = GetFriendlyNameForDynamicData(sourcePath[sourcePath.GetUpperBound(0)]);

                    string lookupKey = "";
                    foreach (string pathEntry in sourcePath)
                        lookupKey += @"/" + pathEntry;

					inputDataXmlDocument.GenerateElementsByLevelPath(sourcePath, useXsiNil, 2);
                }
            }
        }

        /// <summary>
        /// Writes the attributes the generated stylesheet reads onto every input element matching a
        /// link's source path. A plain link adds linkto with the destination leaf name and
        /// linktoparentpath with the destination branch. A filter link adds filterfield,
        /// filtercondition and linktoparentpath. The suffix is the count of filterfield and linkto
        /// attributes already present, excluding linktoparentpath: a first link adds linkto, a
        /// second linkto1, a third linkto2.
        /// </summary>
        internal static void AddLinksToSourceDocument(XmlDocument inputDataXmlDocument, List<MappingLink> mappingInfo)
        {
            if (mappingInfo != null)
            {
                foreach (MappingLink item in mappingInfo)
                {
                    XmlNodeList nodeList = null;
                    string[] sourcePath = item.SourceNodePath.Split(new string[] { @"\" }, StringSplitOptions.None);
                    
                    // allow the dynamic data formatter to scuttle the data contents from the source path and transform it into a friendly name for the generated xslt
                    sourcePath[sourcePath.GetUpperBound(0)] = GetFriendlyNameForDynamicData(sourcePath[sourcePath.GetUpperBound(0)]);

					string lookupKey = "";
					foreach (string pathEntry in sourcePath)
						lookupKey += @"/" + pathEntry;

					// The segments form an absolute path such as /A/B/C, which selects every
					// element at that path in the input.
					nodeList = inputDataXmlDocument.SelectNodes(lookupKey);

                    foreach (XmlNode node in nodeList)
                    {
                        int lastIndexOfPathSeparator = item.DestinationNodePath.LastIndexOf(@"\");
                        string destBranch = item.DestinationNodePath.Substring(0, lastIndexOfPathSeparator);
                        XmlNodeList linkToNodeXmlAttribList = node.SelectNodes("@*[starts-with(name(.), 'filterfield') or (starts-with(name(.), 'linkto') and not(starts-with(name(.), 'linktoparentpath')))]");
                        string nodeNumStr = "";
                        if (linkToNodeXmlAttribList.Count > 0)
                            nodeNumStr = linkToNodeXmlAttribList.Count.ToString();
						// A filter link that follows a plain link on the same element gets suffix
						// 1: filterfield1, filtercondition1 and linktoparentpath1, which the
						// stylesheet pairs through loopcount.
						if (!item.Filter)
						{
							string linkToXmlAttrName = "linkto" + nodeNumStr;
							XmlAttribute linkToXmlAttribute = node.OwnerDocument.CreateAttribute(linkToXmlAttrName);
							lastIndexOfPathSeparator = item.DestinationNodePath.LastIndexOf(@"\");
							linkToXmlAttribute.Value = item.DestinationNodePath.Substring(lastIndexOfPathSeparator + 1, item.DestinationNodePath.Length - lastIndexOfPathSeparator - 1);
                            node.Attributes.Append(linkToXmlAttribute);

							string linkToParentPathXmlAttrName = "linktoparentpath" + nodeNumStr;
							linkToXmlAttribute = node.OwnerDocument.CreateAttribute(linkToParentPathXmlAttrName);
							linkToXmlAttribute.Value = destBranch;
							node.Attributes.Append(linkToXmlAttribute);
						}
						else
						{
							string linkToXmlAttrName = "filterfield" + nodeNumStr;
							XmlAttribute linkToXmlAttribute = node.OwnerDocument.CreateAttribute(linkToXmlAttrName);
							lastIndexOfPathSeparator = item.DestinationNodePath.LastIndexOf(@"\");
							linkToXmlAttribute.Value = item.DestinationNodePath.Substring(lastIndexOfPathSeparator + 1, item.DestinationNodePath.Length - lastIndexOfPathSeparator - 1);
                            node.Attributes.Append(linkToXmlAttribute);

							string linkToXmlAttrName2 = "filtercondition" + nodeNumStr;
							linkToXmlAttribute = node.OwnerDocument.CreateAttribute(linkToXmlAttrName2);
							linkToXmlAttribute.Value = item.FilterCondition;
							node.Attributes.Append(linkToXmlAttribute);

							string linkToParentPathXmlAttrName = "linktoparentpath" + nodeNumStr;
							linkToXmlAttribute = node.OwnerDocument.CreateAttribute(linkToParentPathXmlAttrName);
							linkToXmlAttribute.Value = destBranch;
							node.Attributes.Append(linkToXmlAttribute);
						}
                    }
                }
            }
        }

        /// <summary>
        /// For each marker, prepends an element named by GetFriendlyNameForDynamicData under every
        /// node at the marker's parent path. The new elements and the resolved marker then go to
        /// CallingObject.ProcessDynamicData. If there is no callback, if it throws
        /// NotImplementedException, or if it returns false, each new element's text is set to
        /// namespaceResolver.ExpandText of the marker instead. The resolved object is passed to
        /// DisposeResolvedObject afterwards.
        /// </summary>
        public static void InsertDynamicDataIntoXmlDocument(XmlDocument DocumentToAlter, List<DynamicData> DynamicDataToInsert, INamespaceResolver namespaceResolver, IXmlTranslationCallback CallingObject)
        {
            foreach (DynamicData dynData in DynamicDataToInsert)
            {
                string[] splitter = { @"\" };
                string[] path = dynData.FullPath.Split(splitter, StringSplitOptions.None);
                string friendlyName = "";
                // Every segment but the last becomes part of an absolute path: A\B\M gives /A/B.
                for (int i = 0; i < path.Length - 1; i++)
                {
                    if (friendlyName == "")
                        friendlyName += @"/";
                    else
                        friendlyName += @"/";
                    friendlyName += path[i];
                }

                XmlNodeList nodeListUnclean = DocumentToAlter.SelectNodes(friendlyName);
                string formattedDynamicDataFriendlyName = GetFriendlyNameForDynamicData(dynData.Data);
                foreach (XmlNode node in nodeListUnclean)
                {
                    XmlElement dynamicDataElem = DocumentToAlter.CreateElement(formattedDynamicDataFriendlyName);
                    node.PrependChild(dynamicDataElem);
                }

				// Selection is by name, so every element of that name under the parent path gets
				// the value, not only the ones just added.
				XmlNodeList nodeListClean = DocumentToAlter.SelectNodes(friendlyName + @"/" + formattedDynamicDataFriendlyName);
                object resolvedNamespaceObject = namespaceResolver.ResolveMarker(dynData.Data);
                bool doDefaultNamespaceResolve = false;
                try
                {
                    if (CallingObject != null)
                        doDefaultNamespaceResolve = CallingObject.ProcessDynamicData(nodeListClean, resolvedNamespaceObject);
                    else
                        doDefaultNamespaceResolve = false;
                }
                catch (NotImplementedException)
                {
                    doDefaultNamespaceResolve = false;
                }

                if (!doDefaultNamespaceResolve)
                {
                    foreach (XmlNode newElem in nodeListClean)
                    {
                        newElem.InnerText = namespaceResolver.ExpandText(dynData.Data, false);
                    }
                }
                namespaceResolver.DisposeResolvedObject(resolvedNamespaceObject);
            }
        }
        

		/// <summary>
		/// Markers containing =Variable or =System.Variables become TC_Variable_ plus the text
		/// between the first two double quotes, and texts containing Formulas become TC_Formula_
		/// plus that text. Anything else is returned unchanged, so plain element names pass
		/// through. For a=Variable "Qty" the quotes sit at 11 and 15, so Substring(12, 3) gives
		/// TC_Variable_Qty.
		/// </summary>
		private static string GetFriendlyNameForDynamicData(string dynamicData)
		{
			// remove known data values that are unneeded and separate out variable names
			// from other kinds of dynamic property identifers.  Convert the dynamic data
			// directly into an XML Element friendly name.  I.E the result is a friendly name
			// with prefix and no namespace.  That way a direct search and replace can be applied
			// to the XML Source document to slide it in as friendly name data, including prepending it
			// onto element collections
			string friendlyName = "TC_";
			if (dynamicData.Contains("=Variable") || dynamicData.Contains("=System.Variables"))
			{
				friendlyName += "Variable_";
			}
			else if (dynamicData.Contains("Formulas"))
			{
				friendlyName += "Formula_";
			}
			else
			{
				// its some unknown type, so don't do anything, just return it unformatted
				return dynamicData;
			}
			int firstIndex = dynamicData.IndexOf("\"") + 1;
			int secondIndex = (dynamicData.IndexOf("\"", firstIndex)) - firstIndex;
			friendlyName += dynamicData.Substring(firstIndex, secondIndex);
			return friendlyName;
		}
        #endregion
        #region public interface functions

        public void SelectDesignTab()
        {
            tabControl1.SelectTab(DesignTab);
        }

        public void SelectXSLTTab()
        {
            tabControl1.SelectTab(XSLTTab);
        }

        #endregion

        #region Event Declarations
        public event FreeTypeChangedEventHandler FreeTypeChanged;
        /// <summary>
        /// Raised with empty EventArgs whenever a tab is selected.
        /// </summary>
        public event TabChangedEventHandler TabChanged;
        public event SchemaRefreshedEventHandler SchemaRefreshed;
        #endregion

        #region Event Definitions
        private void tabControl1_Selected(object sender, TabControlEventArgs e)
        {
            if (TabChanged != null)
                TabChanged(this, new EventArgs());
        }

        /// <summary>
        /// Raises SchemaRefreshed only after the user confirms and only when a handler is attached;
        /// this handler does not rebuild either tree itself.
        /// </summary>
        private void btnSchemaRefresh_Click(object sender, EventArgs e)
        {
            if (System.Windows.Forms.MessageBox.Show(
                priromex.ThisWillRefreshTheObjectSchema, 
                this.FindForm().Text, 
                System.Windows.Forms.MessageBoxButtons.YesNo, 
                System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes &&
                SchemaRefreshed != null)
            {
                // trigger update of object schema
                this.SchemaRefreshed(this, new EventArgs());
            }
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Container that owns imageList1, so Dispose releases it along with the control.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private XmlTreeView sourceTree;
        private XmlTreeView destinationTree;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage DesignTab;
        private System.Windows.Forms.TabPage XSLTTab;
        private System.Windows.Forms.TextBox txtXSLTFreeType;
        private System.Windows.Forms.CheckBox chkFreeType;
        private System.Windows.Forms.Button btnClearAllLinks;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Label labSourceTreeSearch;
        private TreeViewSearchControl sourceTreeSearch;
        private TreeViewSearchControl destinationTreeSearch;
        private System.Windows.Forms.Label labDestinationTreeSearch;
        /// <summary>
        /// Public, unlike the other designer fields; RefreshSchemaVisible also toggles its
        /// visibility.
        /// </summary>
        public System.Windows.Forms.Button btnSchemaRefresh;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the tabs and trees and wires their events. Both trees are children of DesignTab,
        /// which the menu handlers rely on when they take a tree's Parent as the tab page. The
        /// tab's Paint and MouseClick handlers carry the link drawing and hit testing. The image
        /// keys blankicon.ico, FilterIcon.ico and LinkIcon.ico are the names the ImageKey
        /// assignments use, and index 0, the blank icon, is the trees' default image.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XMLtoXMLMapperControl));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.DesignTab = new System.Windows.Forms.TabPage();
            this.labDestinationTreeSearch = new System.Windows.Forms.Label();
            this.destinationTreeSearch = new TreeViewSearchControl();
            this.destinationTree = new XmlTreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.sourceTreeSearch = new TreeViewSearchControl();
            this.sourceTree = new XmlTreeView();
            this.labSourceTreeSearch = new System.Windows.Forms.Label();
            this.btnClearAllLinks = new System.Windows.Forms.Button();
            this.XSLTTab = new System.Windows.Forms.TabPage();
            this.txtXSLTFreeType = new System.Windows.Forms.TextBox();
            this.chkFreeType = new System.Windows.Forms.CheckBox();
            this.btnSchemaRefresh = new System.Windows.Forms.Button();
            this.tabControl1.SuspendLayout();
            this.DesignTab.SuspendLayout();
            this.XSLTTab.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.DesignTab);
            this.tabControl1.Controls.Add(this.XSLTTab);
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(609, 428);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControl1_Selected);
            // 
            // DesignTab
            // 
            this.DesignTab.Controls.Add(this.btnSchemaRefresh);
            this.DesignTab.Controls.Add(this.labDestinationTreeSearch);
            this.DesignTab.Controls.Add(this.destinationTreeSearch);
            this.DesignTab.Controls.Add(this.sourceTreeSearch);
            this.DesignTab.Controls.Add(this.labSourceTreeSearch);
            this.DesignTab.Controls.Add(this.btnClearAllLinks);
            this.DesignTab.Controls.Add(this.sourceTree);
            this.DesignTab.Controls.Add(this.destinationTree);
            this.DesignTab.Location = new System.Drawing.Point(4, 22);
            this.DesignTab.Name = "DesignTab";
            this.DesignTab.Padding = new System.Windows.Forms.Padding(3);
            this.DesignTab.Size = new System.Drawing.Size(601, 402);
            this.DesignTab.TabIndex = 0;
            this.DesignTab.Text = "Design";
            this.DesignTab.UseVisualStyleBackColor = true;
            this.DesignTab.Paint += new System.Windows.Forms.PaintEventHandler(this.DesignTab_Paint);
            this.DesignTab.MouseClick += new System.Windows.Forms.MouseEventHandler(this.TabPageSurface_MouseClick);
            this.DesignTab.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TabPageSurface_MouseDown);
            this.DesignTab.Resize += new System.EventHandler(this.DesignTab_Resize);
            // 
            // labDestinationTreeSearch
            // 
            this.labDestinationTreeSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labDestinationTreeSearch.AutoSize = true;
            this.labDestinationTreeSearch.Location = new System.Drawing.Point(355, 12);
            this.labDestinationTreeSearch.Name = "labDestinationTreeSearch";
            this.labDestinationTreeSearch.Size = new System.Drawing.Size(44, 13);
            this.labDestinationTreeSearch.TabIndex = 3;
            this.labDestinationTreeSearch.Text = "Search:";
            // 
            // destinationTreeSearch
            // 
            this.destinationTreeSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.destinationTreeSearch.Location = new System.Drawing.Point(399, 9);
            this.destinationTreeSearch.Name = "destinationTreeSearch";
            this.destinationTreeSearch.Size = new System.Drawing.Size(196, 20);
            this.destinationTreeSearch.SourceTree = this.destinationTree;
            this.destinationTreeSearch.TabIndex = 4;
            // 
            // destinationTree
            // 
            this.destinationTree.AllowDrop = true;
            this.destinationTree.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.destinationTree.HideSelection = false;
            this.destinationTree.ImageIndex = 0;
            this.destinationTree.ImageList = this.imageList1;
            this.destinationTree.Location = new System.Drawing.Point(355, 35);
            this.destinationTree.Name = "destinationTree";
            this.destinationTree.SelectedImageIndex = 0;
            this.destinationTree.ShowNodeToolTips = true;
            this.destinationTree.Size = new System.Drawing.Size(240, 335);
            this.destinationTree.TabIndex = 5;
            this.destinationTree.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.destinationTree_AfterCollapse);
            this.destinationTree.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.destinationTree_AfterExpand);
            this.destinationTree.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.destinationTree_ItemDrag);
            this.destinationTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.destinationTree_AfterSelect);
            this.destinationTree.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.destinationTree_NodeMouseClick);
            this.destinationTree.DragDrop += new System.Windows.Forms.DragEventHandler(this.destinationTree_DragDrop);
            this.destinationTree.DragEnter += new System.Windows.Forms.DragEventHandler(this.destinationTree_DragEnter);
            this.destinationTree.DragOver += new System.Windows.Forms.DragEventHandler(this.destinationTree_DragOver);
            // 
            // imageList1
            // 
            // The three images come from the resources as icons (a serialized ImageListStreamer cannot be made on every platform).
            this.imageList1.Images.Add((System.Drawing.Icon)(resources.GetObject("blankicon.ico")));
            this.imageList1.Images.Add((System.Drawing.Icon)(resources.GetObject("FilterIcon.ico")));
            this.imageList1.Images.Add((System.Drawing.Icon)(resources.GetObject("LinkIcon.ico")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "blankicon.ico");
            this.imageList1.Images.SetKeyName(1, "FilterIcon.ico");
            this.imageList1.Images.SetKeyName(2, "LinkIcon.ico");
            // 
            // sourceTreeSearch
            // 
            this.sourceTreeSearch.Location = new System.Drawing.Point(50, 9);
            this.sourceTreeSearch.Name = "sourceTreeSearch";
            this.sourceTreeSearch.Size = new System.Drawing.Size(196, 20);
            this.sourceTreeSearch.SourceTree = this.sourceTree;
            this.sourceTreeSearch.TabIndex = 1;
            // 
            // sourceTree
            // 
            this.sourceTree.AllowDrop = true;
            this.sourceTree.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.sourceTree.HideSelection = false;
            this.sourceTree.ImageIndex = 0;
            this.sourceTree.ImageList = this.imageList1;
            this.sourceTree.Location = new System.Drawing.Point(6, 35);
            this.sourceTree.Name = "sourceTree";
            this.sourceTree.SelectedImageIndex = 0;
            this.sourceTree.ShowNodeToolTips = true;
            this.sourceTree.Size = new System.Drawing.Size(240, 335);
            this.sourceTree.TabIndex = 2;
            this.sourceTree.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.sourceTree_AfterCollapse);
            this.sourceTree.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.sourceTree_AfterExpand);
            this.sourceTree.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.sourceTree_ItemDrag);
            this.sourceTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.sourceTree_AfterSelect);
            this.sourceTree.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.sourceTree_NodeMouseClick);
            this.sourceTree.DragDrop += new System.Windows.Forms.DragEventHandler(this.sourceTree_DragDrop);
            this.sourceTree.DragEnter += new System.Windows.Forms.DragEventHandler(this.sourceTree_DragEnter);
            this.sourceTree.DragOver += new System.Windows.Forms.DragEventHandler(this.sourceTree_DragOver);
            // 
            // labSourceTreeSearch
            // 
            this.labSourceTreeSearch.AutoSize = true;
            this.labSourceTreeSearch.Location = new System.Drawing.Point(6, 12);
            this.labSourceTreeSearch.Name = "labSourceTreeSearch";
            this.labSourceTreeSearch.Size = new System.Drawing.Size(44, 13);
            this.labSourceTreeSearch.TabIndex = 0;
            this.labSourceTreeSearch.Text = "Search:";
            // 
            // btnClearAllLinks
            // 
            this.btnClearAllLinks.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClearAllLinks.Location = new System.Drawing.Point(501, 373);
            this.btnClearAllLinks.Name = "btnClearAllLinks";
            this.btnClearAllLinks.Size = new System.Drawing.Size(94, 23);
            this.btnClearAllLinks.TabIndex = 6;
            this.btnClearAllLinks.Text = "Clear &All Links";
            this.btnClearAllLinks.UseVisualStyleBackColor = true;
            this.btnClearAllLinks.Click += new System.EventHandler(this.btnClearAllLinks_Click);
            // 
            // XSLTTab
            // 
            this.XSLTTab.Controls.Add(this.txtXSLTFreeType);
            this.XSLTTab.Controls.Add(this.chkFreeType);
            this.XSLTTab.Location = new System.Drawing.Point(4, 22);
            this.XSLTTab.Name = "XSLTTab";
            this.XSLTTab.Padding = new System.Windows.Forms.Padding(3);
            this.XSLTTab.Size = new System.Drawing.Size(601, 402);
            this.XSLTTab.TabIndex = 1;
            this.XSLTTab.Text = "Advanced Translations (XSLT)";
            this.XSLTTab.UseVisualStyleBackColor = true;
            // 
            // txtXSLTFreeType
            // 
            this.txtXSLTFreeType.Enabled = false;
            this.txtXSLTFreeType.Location = new System.Drawing.Point(3, 30);
            this.txtXSLTFreeType.Multiline = true;
            this.txtXSLTFreeType.Name = "txtXSLTFreeType";
            this.txtXSLTFreeType.Size = new System.Drawing.Size(592, 366);
            this.txtXSLTFreeType.TabIndex = 1;
            // 
            // chkFreeType
            // 
            this.chkFreeType.AutoSize = true;
            this.chkFreeType.Location = new System.Drawing.Point(6, 7);
            this.chkFreeType.Name = "chkFreeType";
            this.chkFreeType.Size = new System.Drawing.Size(140, 17);
            this.chkFreeType.TabIndex = 0;
            this.chkFreeType.Text = "Enable Free Type Mode";
            this.chkFreeType.UseVisualStyleBackColor = true;
            this.chkFreeType.CheckedChanged += new System.EventHandler(this.chkFreeType_CheckedChanged);
            // 
            // btnSchemaRefresh
            // 
            this.btnSchemaRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSchemaRefresh.Location = new System.Drawing.Point(399, 373);
            this.btnSchemaRefresh.Name = "btnSchemaRefresh";
            this.btnSchemaRefresh.Size = new System.Drawing.Size(96, 23);
            this.btnSchemaRefresh.TabIndex = 7;
            this.btnSchemaRefresh.Text = "Schema Refresh";
            this.btnSchemaRefresh.UseVisualStyleBackColor = true;
            this.btnSchemaRefresh.Visible = false;
            this.btnSchemaRefresh.Click += new System.EventHandler(this.btnSchemaRefresh_Click);
            // 
            // XMLtoXMLMapperControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.tabControl1);
            this.Name = "XMLtoXMLMapperControl";
            this.Size = new System.Drawing.Size(609, 461);
            this.tabControl1.ResumeLayout(false);
            this.DesignTab.ResumeLayout(false);
            this.DesignTab.PerformLayout();
            this.XSLTTab.ResumeLayout(false);
            this.XSLTTab.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
