using System.Xml;

namespace LicensingDataExtractor
{
    /// <summary>
    /// Shared namespace setup for XPath queries over licensing XML.
    /// </summary>
    class XmlHelper
    {
        /// <summary>
        /// if we want to use xpath with namespace prefix
        /// we need to create names space manager for xml document
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static XmlNamespaceManager GetNamespaceManager(XmlDocument doc)
        {
            // The manager must use the document's own name table to match its nodes.
            var nsmgr = new XmlNamespaceManager(doc.NameTable);
            // Queries must use the "l" prefix; unprefixed XPath names will not match elements in
            // this namespace.
            nsmgr.AddNamespace("l", "http://www.allador-software.com/licensing");
            return nsmgr;
        }

    }
}
