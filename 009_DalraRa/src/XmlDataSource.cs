/*
 * Exposes an XDocument as a data source: each GetTable call evaluates its XPath against the stored
 * document and wraps the matched elements in XmlRows.
 */
using System.Xml.Linq;
using System.Xml.XPath;

namespace DalraRa
{
    public class XmlDataSource : MelvitoData.IDataSource
    {
        readonly XDocument doc;



        public XmlDataSource(XDocument doc)
        {
            this.doc = doc;
        }

        public MelvitoData.IDataTable GetTable(string xpath)
        {
            return new XmlRows(doc.XPathSelectElements(xpath));
        }

    }
}
