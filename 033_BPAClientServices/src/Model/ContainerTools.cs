/*
 * A system container used as a menu item. Each constructor only passes its arguments on to
 * SystemContainerItem and adds no behaviour of its own.
 */
using System.Collections.Generic;
using BPAClientServices.Interfaces;

namespace BPAClientServices.Model
{
    public class ContainerTools : SystemContainerItem, ISystemMenuItem
    {
        public ContainerTools(string displayName, IList<ISystemItem> coll, System.Guid type, int scope, uint id, int iconIndex) : base(displayName, coll, type, scope, id, iconIndex)
		{
        }

        public ContainerTools(string displayName, IList<ISystemItem> coll) : base(displayName, coll)
        {
        }
        
        public ContainerTools(IList<ISystemItem> coll) : base(coll)
        {
        }

    }
}
