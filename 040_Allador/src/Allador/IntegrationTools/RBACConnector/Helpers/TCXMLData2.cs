using RALVANO.IntegrationToolSDK;

namespace Allador.IntegrationTools.RBACConnector.Helpers
{
    /// <summary>
    /// An iWay TCXML document with expanded properties to store additional data.
    /// </summary>
    public class TCXMLData2 : TCXMLData
    {
        /// <summary>
        /// Gets the text body of TCXML document.
        /// </summary>
        public string XmlString => OutputXML;

        private string _xmlSchema;
        
        /// <summary>
        /// Gets or sets the source xml schema.
        /// </summary>
        public string XmlSchema
        {
            get
            {
                return _xmlSchema;
            }
            set
            {
                _xmlSchema = value;
            }
        }

        private string _inputXmlSchema;
        
        /// <summary>
        /// Gets or sets the input xml schema that was used to convert into source schema.
        /// </summary>
        public string InputXmlSchema
        {
            get
            {
                return _inputXmlSchema;
            }
            set
            {
                _inputXmlSchema = value;
            }
        }
    }
}
