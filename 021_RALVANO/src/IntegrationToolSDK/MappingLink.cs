using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Xml.Schema;

namespace RALVANO.IntegrationToolSDK
{
    /// <summary>
    /// tracks which nodes have a link associated with them. MappingLinks are put into a list on the tree node's Tag that have a link
    /// </summary>
    [Serializable]
    class MappingLink
    {
        private string _sourceNodePath;
        private string _destinationNodePath;
        private bool _Filter;

        /// <summary>
        /// Everything below is runtime state and is not serialized; after deserialization only the
        /// two node paths and the filter flag remain, and the nodes and geometry must be rebuilt
        /// from them.
        /// </summary>
        [NonSerialized] private TreeNode _sourceNode;
        [NonSerialized] private TreeNode _destinationNode;
        [NonSerialized] private bool _selected;
        /// <summary>
        /// Outline of the whole drawn band, including the arrowhead, used for hit testing in
        /// LinkIntersects.
        /// </summary>
        [NonSerialized] private Point[] _linkPolyPoints;
        /// <summary>
        /// Grid of 5 rows by 4 columns filled by CalculateLinkLine: column 0 is the start, columns
        /// 1 and 2 are the bend points, column 3 is the end.
        /// </summary>
        [NonSerialized] private Point[,] _linkLinePoints;
        [NonSerialized] private bool _isInvisible;

        public bool IsInvisible
        {
            get
            {
                return _isInvisible;
            }
            set
            {
                _isInvisible = value;
            }
        }

        public Point[,] LinkLinePoints
        {
            get
            {
                return _linkLinePoints;
            }
            set
            {
                _linkLinePoints = value; 
            }
        }


        public Point[] LinkPolyPoints
        {
            get
            {
                return _linkPolyPoints;
            }
            set
            {
                _linkPolyPoints = value;
            }

        }

        public string SourceNodePath
        {
            get
            {
                return _sourceNodePath;
            }
            set
            {
                _sourceNodePath = value;
            }
        }

        public string DestinationNodePath
        {
            get 
            {
                return _destinationNodePath;
            }
            set
            {
                _destinationNodePath = value;
            }
        }

        public TreeNode SourceNode
        {
            get
            {
                return _sourceNode;                
            }
            set
            {
                _sourceNode = value; 
            }
        }

        public TreeNode DestinationNode
        {
            get
            {
                return _destinationNode;
            }
            set 
            {
                _destinationNode = value;
            }
        }

        public bool Selected
        {
            get
            {
                return _selected; 
            }
            set
            {
                _selected = value;
            }
        }

        public bool Filter
        {
            get 
            {
                return _Filter;
            }
            set 
            {
                _Filter = value; 
            }
        }

        // Defaults to "=".
        private string _filterCondition = "=";

        public string FilterCondition
        {
            get
            {
                return _filterCondition;
            }
            set
            {
                _filterCondition = value;
            }
        }

        /// <summary>
        /// Registers this link in the Tag of both nodes and sets their icons, so constructing a
        /// link has visible side effects on both trees. Either node having a Tag that is not an
        /// XmlTreeNodeTag makes the casts below throw.
        /// </summary>
        public MappingLink(TreeNode nodeSource, TreeNode nodeDestination, bool IsFilter)
        {
            _sourceNode = nodeSource;
            // The paths are built from node Name keys rather than display Text, so renaming a
            // label does not break the link after a reload.
            _sourceNodePath = GetNodePathForNodeKeys(nodeSource);
            _destinationNode = nodeDestination;
            _destinationNodePath = GetNodePathForNodeKeys(nodeDestination);
            _Filter = IsFilter;

            // Source nodes are required to have a tag that stores mapping links, so create one if it doesn't exist
            if (nodeSource.Tag == null)
            {
                nodeSource.Tag = new XmlTreeNodeTag();
            }
            ((XmlTreeNodeTag)nodeSource.Tag).MappingLinks.Add(this);

            // Create tag on destination node now, if it doesn't exist already
            if (nodeDestination.Tag == null)
            {
                nodeDestination.Tag = new XmlTreeNodeTag();
            }
            ((XmlTreeNodeTag)nodeDestination.Tag).MappingLinks.Add(this);


            // The source icon is always the plain link icon; only the destination shows whether
            // the link is a filter.
            nodeSource.ImageKey = nodeSource.SelectedImageKey = "LinkIcon.ico";

            if (IsFilter)
            {
                nodeDestination.ImageKey = nodeDestination.SelectedImageKey = "FilterIcon.ico";
            }
            else
            {
                nodeDestination.ImageKey = nodeDestination.SelectedImageKey = "LinkIcon.ico";
            }
        }


        /// <summary>
        /// Create a node path that is used to link  2 nodes back to MappingLink objects after serialization.
        /// </summary>
        /// <param name="nodeToProcess">Node that was linked to another node and has a reference to a MappingLink</param>
        /// <returns>Full path of the node (reference to itself) without visual labels (Which is a sequence of tree keys delimited by a "\")</returns>
        private string GetNodePathForNodeKeys(TreeNode nodeToProcess)
        {
            // Always add current node first, and move up
            string treeNodesPath = "";
            TreeNode nodeTemp = null;
            for(nodeTemp = nodeToProcess; nodeTemp != null; nodeTemp = nodeTemp.Parent)
            {
                // Each ancestor is prepended, so a node "c" under "b" under root "a" gives
                // "\a\b\c". The path starts with a backslash, and a node with an empty Name still
                // adds a separator.
                treeNodesPath = treeNodesPath.Insert(0, "\\" + nodeTemp.Name);
            }
            return treeNodesPath;
        }

        // This defines the enumeration for sides
        private enum NodeSide { LeftSide, RightSide}


        /// <summary>
        /// Computes the band and outline for one link. visiblePoints is shared across all links in
        /// one pass, keyed by screen start point and then end point. When two links land on the
        /// same pair of points, for example because both ends are hidden under the same collapsed
        /// parents, only the first is drawn and the rest are marked invisible. The dictionary must
        /// therefore be cleared before each full recalculation.
        /// </summary>
        internal void CalculateLinkLine(Dictionary<Point, Dictionary<Point, byte>> visiblePoints, TreeNode sourceFirstVisibleNode, TreeNode destinationFirstVisibleNode)
        {
            // First of all, determine if this MappingLink is not a phantom link
            if (SourceNode == null || DestinationNode == null)
            {
                // A link whose nodes have not been reattached, for example straight after
                // deserialization, has nothing to draw.
                IsInvisible = true;
                return;
            }

            Point startPoint, endPoint;
            if(!GetLinkEndPoints(sourceFirstVisibleNode, destinationFirstVisibleNode, out startPoint, out endPoint))
            {
                IsInvisible = true;
                return;
            }
            else
            {
                IsInvisible = false;
            }

           
            Dictionary<Point, byte> destPoints = null;
            if (visiblePoints.TryGetValue(startPoint, out destPoints))
            {
                if (destPoints.ContainsKey(endPoint))
                {
                    IsInvisible = true;
                    return;
                }
                else
                {
                    destPoints.Add(endPoint, 1);
                }
            }
            else
            {
                destPoints = new Dictionary<Point, byte>();
                destPoints.Add(endPoint, 1);
                visiblePoints.Add(startPoint, destPoints);
            }

            // Geometry constants: the band is 5 rows thick. It ends 6 pixels before the
            // destination edge, leaving room for the arrowhead. The bend points sit 20 pixels
            // inside each end.
            int rowCount = 5;
            int xLocStart = startPoint.X;
            int xLocEnd = endPoint.X - rowCount - 1;
            int xShortDistance = 20;
            int xLocNearStart = startPoint.X + xShortDistance;
            int xLocNearEnd = endPoint.X - xShortDistance;

            Point[,] pointsArray = new Point[rowCount, 4];

            for (int i = 0; i < rowCount; i++)
            {
                // Rows are spread from Y-2 to Y+2, so row 2 is the centre line through the anchor
                // point.
                pointsArray[i, 0] = new Point(xLocStart, startPoint.Y - 2 + i);
            }


            for (int i = 0; i < rowCount; i++)
            {
                pointsArray[i, 3] = new Point(xLocEnd, endPoint.Y - 2 + i); 
            }

            pointsArray[2, 1] = new Point(xLocNearStart, startPoint.Y);
            pointsArray[2, 2] = new Point(xLocNearEnd, endPoint.Y);

            // Find avg distance along the slope between start and end point for the column 3 points
            double yPart = (pointsArray[2, 1].Y - pointsArray[2, 2].Y);
            double xPart = (pointsArray[2, 2].X - pointsArray[2, 1].X);


            double length = Math.Sqrt((yPart * yPart) + (xPart * xPart));
            // angleLinkLine is perpendicular to the slope between the two bend points; the row
            // offsets at the bends are taken along it, so the band keeps its thickness on the
            // slanted part.
            double angleToDrawLinkLine = Math.Atan((yPart) / (xPart));
            double angleLinkLine = (Math.PI / 2) - angleToDrawLinkLine;

            // For a horizontal segment the angle is 0 and angleLinkLine is pi/2, so yPart becomes
            // 1; step1 is then (1,1) and step2 is (2,2).
            yPart = Math.Sin(angleLinkLine) * 1;  // 1 represents pixel distance of each link line
            xPart = Math.Cos(angleLinkLine) * 1;

            Size step1Size = new Size(Convert.ToInt32(Math.Round(yPart,0, MidpointRounding.AwayFromZero)), 1);
            Size step2Size = new Size(Convert.ToInt32(Math.Round(yPart * 2, 0, MidpointRounding.AwayFromZero)), 2);

            // The X offset's sign is forced to oppose the slope direction, and its size is forced
            // to at least 1 and 2 pixels. This keeps the five rows distinct and in order at the
            // bend points whatever the rounding gives.
            if (endPoint.Y > startPoint.Y)
            {
                step1Size.Width = -1 * Math.Abs(step1Size.Width);
                if (step1Size.Width > -1) step1Size.Width = -1;

                step2Size.Width = -1 * Math.Abs(step2Size.Width);
                if (step2Size.Width > -2) step2Size.Width = -2;
            }
            else
            {
                if (step1Size.Width < 1) step1Size.Width = 1;
                if (step2Size.Width < 2) step2Size.Width = 2;
            }

            // Rows 0 and 1 are shifted one way from the centre point and rows 3 and 4 the other
            // way, mirroring the spread used at the ends.
            pointsArray[0, 1] = Point.Subtract(pointsArray[2, 1], step2Size);     // Step 1 along the slope
            pointsArray[1, 1] = Point.Subtract(pointsArray[2, 1], step1Size);

            pointsArray[3, 1] = Point.Add(pointsArray[2, 1], step1Size);        // Step 1 along the slope the other way
            pointsArray[4, 1] = Point.Add(pointsArray[2, 1], step2Size);

            pointsArray[0, 2] = Point.Subtract(pointsArray[2, 2], step2Size);     // Step 2 along the slope
            pointsArray[1, 2] = Point.Subtract(pointsArray[2, 2], step1Size);

            pointsArray[3, 2] = Point.Add(pointsArray[2, 2], step1Size);        // Step 2 along the slope the other way
            pointsArray[4, 2] = Point.Add(pointsArray[2, 2], step2Size);

            // Closed outline: across the top row left to right, then the arrowhead tip (5 px above
            // the top row end, 5 px right of the centre end, 5 px below the bottom row end), then
            // back along the bottom row, closing at the start.
            Point[] linkPolyPoints = new Point[12];
            linkPolyPoints[0] = pointsArray[0, 0];
            linkPolyPoints[1] = pointsArray[0, 1];
            linkPolyPoints[2] = pointsArray[0, 2];
            linkPolyPoints[3] = pointsArray[0, 3];

            linkPolyPoints[4] = pointsArray[0, 3];
            linkPolyPoints[4].Offset(0, -5);

            linkPolyPoints[5] = pointsArray[2, 3];
            linkPolyPoints[5].Offset(5, 0);


            linkPolyPoints[6] = pointsArray[4, 3];
            linkPolyPoints[6].Offset(0, 5);

            linkPolyPoints[7] = pointsArray[4, 3];
            linkPolyPoints[8] = pointsArray[4, 2];
            linkPolyPoints[9] = pointsArray[4, 1];
            linkPolyPoints[10] = pointsArray[4, 0];
            linkPolyPoints[11] = pointsArray[0, 0];

            LinkPolyPoints = linkPolyPoints;
            LinkLinePoints = pointsArray;
        }

        /// <summary>
        /// This function determines a reference point of the node that is needed in order to draw the link properly. 
        /// When determining the reference point, we check if part of the nodes path is outside the visible range of our 
        /// viewing area for the tree.  We make this determination to decide where to to start (0,0) 
        /// reference point for the x,y coordinates of the given node.
        ///
        /// If no visible point can be found at all (i.e. because the node and its parents have been collapsed),
        /// we set the isVisible flag to false.
        /// </summary>
        private Point FindPointFromTreeNode(TreeNode firstVisibleNode, TreeNode startNode, NodeSide sideToUse, out bool isVisible)
        {
            isVisible = false;

            if (startNode == null)  return new Point(0,0);

            TreeNode fromNode = null;

            List<TreeNode> nodePath = new List<TreeNode>();
            for (TreeNode tNode = startNode; tNode != null; tNode = tNode.Parent)
            {
                nodePath.Insert(0, tNode);
            }

            

            // find nth degree parent of lowermost node that cascaded valid collapsed state downwards to our start node.
            // if all parents expanded (that is, none of the expanded are collapsed),
            // then we just use the start node itself, the last node in the list
            TreeNode collapsedNode = null;
            foreach (TreeNode node in nodePath)
            {
                if (!node.IsExpanded)
                {
                    collapsedNode = node;
                    break;
                }
            }
            if (collapsedNode == null)
            {
                fromNode = startNode;
            }
            else
            {
                fromNode = collapsedNode;
            }

            //If entire node path is expanded (i.e. none of the parents are collapsed), and the path starts 
            // outside of the visible area, use the top node which scrolled out of view, to draw the link
            // line to (that is, off the top or bottom of the tree view control)
            int locX = fromNode.TreeView.Location.X;
                
            // LeftSide places X at the right edge of the tree, where a source link leaves it;
            // RightSide keeps the left edge.
            if ((int)sideToUse == (int)NodeSide.LeftSide) locX += fromNode.TreeView.Width;


            int locY;
            if (fromNode.IsVisible)
            {
                isVisible = true;
                // Vertical centre of the node's row, offset by the tree's own location.
                locY = fromNode.TreeView.Location.Y + fromNode.Bounds.Y + fromNode.Bounds.Height / 2;
            }
            else
            {
                isVisible = false;

                bool useOffsetInTreeView;      
                if (firstVisibleNode == null)
                {
                    // use offset in tree view
                    useOffsetInTreeView = true;
                }
                else
                {
                    // Find nth degree ancestor of node containing label, to find parent we should use as a stopping point for
                    // walking up tree to destination.  That becomes point we find when we walk up the tree, and compare with 
                    // the top visible node in the view, to determine if top label was scrolled out of view, or not.

                    string[] startPath = fromNode.FullPath.Split('\\');
                    string[] firstPath = firstVisibleNode.FullPath.Split('\\');

                    int shorterIndex = 0; 
                    for (int i = 0; i < startPath.Length; i++)
                    {
                        shorterIndex = i - 1; 
                        if (firstPath.Length <= i) break;

                        if (!startPath[i].Equals(firstPath[i], StringComparison.CurrentCultureIgnoreCase)) break;
                    }
                    if (shorterIndex < 0)
                    {
                        shorterIndex = 0;
                    }
                    TreeNode commonRootNode = fromNode;
                    TreeNode closestToRootNode = null;
                    TreeNode firstVisibleNodeLevelMatch = null;

                    //turn around and walk up the tree - stop when we find parent at level we computed for comparison to 
                    // top node - firstVisibleNode - we use to determine if in/out of view
                    for (; commonRootNode != null; commonRootNode = commonRootNode.Parent)
                    {
                        if (commonRootNode.Level == shorterIndex + 1)
                        {
                            closestToRootNode = commonRootNode;
                        }

                        if (commonRootNode.Level == shorterIndex) break;
                    }

                    // Now, walk firstVisibleNode nodes up tree as far as the corresponding level on the start node, 
                    // and see if we have scrolled out of the tree
                    firstVisibleNodeLevelMatch = firstVisibleNode;
                    if (commonRootNode != firstVisibleNodeLevelMatch)
                    {
                        for (; firstVisibleNodeLevelMatch != null; firstVisibleNodeLevelMatch = firstVisibleNodeLevelMatch.Parent)
                        {
                            if (firstVisibleNodeLevelMatch.Level == shorterIndex + 1) break;
                        }


                        // walk down from the top visible node first child of the common root node, until we match
                        // the nth-degree parent node to our label we're searching on.  If common root node is visible
                        // and the top visible node in the tree ("first visible node) matches, then we are deeper
                        // and we reset.  
                        useOffsetInTreeView = true;  
                        // Among the common root's children, whichever of the two branches comes
                        // first decides the direction. fromNode's branch first means it lies above
                        // the top visible node, and therefore off the top of the view; otherwise
                        // it lies below.
                        TreeNode firstVisibleCousin = commonRootNode.FirstNode;                        
                        for (; firstVisibleCousin != null; firstVisibleCousin = firstVisibleCousin.NextNode)
                        {
                            if (ReferenceEquals(firstVisibleCousin, closestToRootNode))
                            {
                                useOffsetInTreeView = true;  // node is scrolled out of view by now
                                break;
                            }                         
                            if (ReferenceEquals(firstVisibleCousin, firstVisibleNodeLevelMatch))    
                            {
                                useOffsetInTreeView = false;  // node could be stil visible
                                break;
                            }                          
                        }
                    }
                    else
                    {
                        useOffsetInTreeView = false;  // our common root is our node and it's visible within tree view
                    }
                }

                if (useOffsetInTreeView)
                {
                    locY = fromNode.TreeView.Location.Y;    //scrolled off top of tree view control
                }
                else
                {
                    locY = fromNode.TreeView.Location.Y + fromNode.TreeView.Height;  // scrolled off bottom of tree view
                }
            } 
            return new Point(locX, locY);
        }


        private bool GetLinkEndPoints(TreeNode sourceFirstVisibleNode, TreeNode destinationFirstVisibleNode,  out Point startPoint, out Point endPoint)
        {
            bool isStartPointVisible;
            startPoint = FindPointFromTreeNode(sourceFirstVisibleNode, SourceNode, NodeSide.LeftSide, out isStartPointVisible);

            bool isEndPointVisible;
            endPoint = FindPointFromTreeNode(destinationFirstVisibleNode, DestinationNode, NodeSide.RightSide, out isEndPointVisible);

            return true;
        }

        internal bool LinkIntersects(Point oPoint)
        {
            // Hit test against the outline; links that were not drawn never match.
            if (IsInvisible || LinkPolyPoints == null) return false;

            // Both end points are always reported as usable, even when they fall on the tree's
            // edge because the node is scrolled away or collapsed.
            var gp = new System.Drawing.Drawing2D.GraphicsPath();
            gp.StartFigure();
            gp.AddPolygon(LinkPolyPoints);
            gp.CloseFigure();

            return gp.IsVisible(oPoint);
        }
    }
}
