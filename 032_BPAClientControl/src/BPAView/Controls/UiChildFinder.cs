using System;
using System.Windows;
using System.Windows.Media;

namespace BPAClientControl.BPAView.Controls
{
    public static class UiChildFinder
    {
        /// <summary>
        /// Depth-first search of the visual tree for the first child whose runtime type is exactly
        /// childType. Subclasses do not match. An empty or null name accepts any child of that
        /// type. Returns null if reference is null or nothing matches.
        /// </summary>
        public static DependencyObject FindChild(this DependencyObject reference, string childName, Type childType)
        {
            DependencyObject foundChild = null;
            if (reference != null)
            {
                int childrenCount = VisualTreeHelper.GetChildrenCount(reference);
                for (int i = 0; i < childrenCount; i++)
                {
                    var child = VisualTreeHelper.GetChild(reference, i);
                    // If the child is not of the request child type child
                    if (child.GetType() != childType)
                    {
                        // recursively drill down the tree
                        foundChild = FindChild(child, childName, childType);
                        // The first match found in a subtree ends the search, so earlier children
                        // win over later ones.
                        if (foundChild != null)
                            break;
                    }
                    else
                    {
                        // If the child's name is set for search
                        if (!string.IsNullOrEmpty(childName))
                        {
                            var frameworkElement = child as FrameworkElement;
                            // if the child's name is of the request name
                            if (frameworkElement != null && frameworkElement.Name == childName)
                            {
                                // name found.
                                foundChild = child;
                                break;
                            }
                        }
                        else
                        {
                            // child element found.
                            foundChild = child;
                            break;
                        }
                    }
                }
            }

            return foundChild;
        }
    }
}
