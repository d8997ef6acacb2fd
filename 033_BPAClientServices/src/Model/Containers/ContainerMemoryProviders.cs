using System.Collections.Generic;
using BPAClientServices.Interfaces;

namespace BPAClientServices.Model.Containers
{
    /// <summary>
    /// The memory provider tools, listed like the other tool containers.
    /// </summary>
    public class ContainerMemoryProviders : ContainerTools
    {
        public ContainerMemoryProviders(string displayName, IList<ISystemItem> coll) : base(displayName, coll)
        {
        }
    }
}
