using RALVANO.StrongTypes;

namespace Tool.Shared.Classes
{
    /// <summary>
    /// The XML data object handed to the host as the OutputXML and ErrorXML outputs (custom data
    /// type A9777EF8-B96B-4536-A292-6BFE6F60492B). The host reads it through DispatchCall.
    /// </summary>
    public class XmlData : ICustomData
    {
        private string _xml = string.Empty;
        private string _schema = string.Empty;

        public string Xml => _xml;

        public string Schema => _schema;

        public void SetXmlContents(string xml)
        {
            _xml = xml ?? string.Empty;
        }

        public void SetXmlSchemaContents(LargeString schema)
        {
            _schema = schema?.Value ?? string.Empty;
        }

        /// <summary>
        /// "XML Data" and "XmlString" return the XML, "XmlSchema" the schema, each as a one-element
        /// array; other call names return null.
        /// </summary>
        public object[] DispatchCall(string callName, object[] inParams)
        {
            switch (callName)
            {
                case "XML Data":
                case "XmlString":
                    return new object[] { _xml };
                case "XmlSchema":
                    return new object[] { _schema };
                default:
                    return null;
            }
        }
    }
}
