/*
 * Groups tool modules under one category and takes the category image from the first child module
 * that yields one.
 */
using System.Collections.Generic;
using System.Windows.Controls;

using BPAClientServices.Interfaces;

namespace BPAClientServices.Model.Containers
{
    /// <summary>
    /// Manages all the tool modules for the specified category
    /// </summary>
    public class ToolCategoryContainerItem : SystemContainerItem
    {
        public ToolCategoryContainerItem(string catName, IList<ISystemItem> coll, System.Guid type, int scope, uint id, int iconIndex) 
			: base(catName, coll, type, scope, id, iconIndex)
        {
        }

        public object ToolCatImage
        {
            get
            {
                foreach (var item in ChildItems)
                {
                    // This cast sits outside the try, so a child that is not a ToolModule throws
                    // InvalidCastException.
                    var tm = (ToolModule)item;
                    try
                    {
                        // An exception from one module is swallowed and the next child is tried;
                        // null is returned if none succeeds.
                        return tm.GetCategoryIcon(this.DisplayName);
                    }
                    catch
                    {
                    }
                }
                return null;
            }
        }
    }
}
