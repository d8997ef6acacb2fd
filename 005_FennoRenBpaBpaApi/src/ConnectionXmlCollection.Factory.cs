/*
 * Delegate signature that wraps a sequence of XML documents as an IConnectionXmlCollection.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi
{
    internal delegate IConnectionXmlCollection ConnectionXmlCollectionFactory(IEnumerable<XDocument> inner);
}
