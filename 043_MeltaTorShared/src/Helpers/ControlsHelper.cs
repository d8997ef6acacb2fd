using System.Collections.Generic;
using System.Windows.Forms;

namespace MeltaTor.Shared.Helpers
{
    /// <summary>
    /// Helper class to perform some actions on controls
    /// </summary>
    public class ControlsHelper
    {

        /// <summary>
        /// Sets the tab order of the control to be left-to-right, top to bottom.
        /// Recursively finds all Controls with parent = the passed-in parent control. 
        /// It then oders these by Top, Left. This puts the highest on the leftmost. 
        /// The Tab Index is set accoridingly. parent.Controls is a collection that 
        /// is generated from the Controls on the parent, so it cannot be sorted the normal way.
        /// </summary>
        /// <example>SetTabOrder(this.pnADParameters);</example>
        public static void SetTabOrder(Control parent)
        {
            // The controls are copied into a list so they can be sorted; the Controls collection
            // itself cannot be reordered this way.
            var tabStopsParentChildren = new List<Control>();
            foreach (var parentChild in parent.Controls)
            {
                var childCtrl = parentChild as Control;
                if (childCtrl != null)
                {
                    tabStopsParentChildren.Add(childCtrl);
                }
            }
            // Sorts row by row: by Top first, with Left breaking ties. Controls on the same row
            // therefore get tab order from left to right.
            tabStopsParentChildren.Sort(delegate(Control a, Control b)
                                            {
                                                if (a.Top.CompareTo(b.Top) == 0)
                                                {
                                                    return a.Left.CompareTo(b.Left);
                                                }
                                                return a.Top.CompareTo(b.Top);
                                            });

            // Indexes restart at 0 for each parent, since TabIndex only orders siblings.
            var idx = 0;
            foreach (var childCtrl in tabStopsParentChildren)
            {
                childCtrl.TabIndex = idx++;
                // Recurses so that nested containers are ordered by the same rule.
                SetTabOrder(childCtrl);
            }
        }
    }
}
