/*
 * Wraps a step's outgoing link targets in the named collection base class.
 */
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    internal class LinksOut : NamedEnumerable<IStepLinkTarget>, ILinksOut
    {
        public LinksOut(IEnumerable<IStepLinkTarget> items) : base(items)
        {
        }
    }
}
