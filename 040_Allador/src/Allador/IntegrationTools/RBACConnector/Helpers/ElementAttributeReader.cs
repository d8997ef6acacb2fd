using System.Linq;
using System.Xml;
using System.Xml.Schema;

namespace Allador.IntegrationTools.RBACConnector.Helpers
{
    public static class ElementAttributeReader
    {
        /// <summary>
        /// Reads the element (XS:element) and returns the value of the specific attribute.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public static string ReadAttributeValue(this XmlSchemaElement context, string attributeName)
        {
            if (context.UnhandledAttributes == null)
                return null;

            XmlAttribute attr = context.UnhandledAttributes.FirstOrDefault(attr2 => attr2.Name == attributeName);
            if (attr != null)
                return attr.Value;

            return null;
        }
    }
}
