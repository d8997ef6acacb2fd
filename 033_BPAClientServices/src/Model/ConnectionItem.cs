/*
 * An exported item that also carries a connection's XML document.
 */
using System.Xml.Linq;

namespace BPAClientServices.Model
{
    public class ConnectionItem : ExportedItem
    {
        public ConnectionItem(ExportContext context) : base(context)
        {
        }

        public XDocument Connection { get; set; }
    }
}
