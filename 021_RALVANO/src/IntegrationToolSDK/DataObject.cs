using System;
using System.Xml;

namespace RALVANO.IntegrationToolSDK
{
    /// <summary>
    /// DataObject class is used to build data sets for the response sent to Tridium AX. The object can set properties/values and add objects.
    /// </summary>
    public class DataObject
    {
        internal DataObject(XmlDocument xmlDocument, string name)
        {
            _xmlDoc = xmlDocument;
            _objectName = name;
            // The element is owned by the response document but stays detached until a parent
            // appends it.
            _dataObjectXml = xmlDocument.CreateElement(name);
        }

        /// <summary>
        /// Adds a property to the data object with a name and a value.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyValue">Value of the property.</param>
        public void AddPropertyAssignment(string propertyName, string propertyValue)
        {
            // The property name must be a valid XML element name, or CreateElement throws.
            XmlElement element = _xmlDoc.CreateElement(propertyName);
            // A null value leaves an empty element, the same as an empty string.
            element.InnerText = propertyValue;
            _dataObjectXml.AppendChild(element);

        }

        /// <summary>
        /// Adds a data object to this object.
        /// </summary>
        /// <param name="dataObject">DataObject to add.</param>
        public void AddDataObject(DataObject dataObject)
        {
            // The DataObject must come from the same document. Appending a node that already has a
            // parent moves it there instead of copying it.
            _dataObjectXml.AppendChild(dataObject.XmlNode);
        }

        /// <summary>
        /// Adds a XmlNode to this object.
        /// </summary>
        /// <param name="xmlDataObject">XmlNode to add.</param>
        public void AddDataObject(XmlNode xmlDataObject)
        {
            // A deep import, so the source node is copied and stays unchanged.
            XmlNode imported = _xmlDoc.ImportNode(xmlDataObject, true);
            _dataObjectXml.AppendChild(imported);
        }

        /// <summary>
        /// Adds a string containing xml to this object.
        /// </summary>
        /// <param name="xmlDataObject">String to add as an xml node to this object.</param>
        public void AddDataObject(string xmlDataObject)
        {
            XmlDocument newDoc = new XmlDocument();
            newDoc.LoadXml(xmlDataObject);
            XmlNode imported = _xmlDoc.ImportNode(newDoc.DocumentElement, true);
            _dataObjectXml.AppendChild(imported);
        }

        /// <summary>
        /// Returns the XmlNode for this object.
        /// </summary>
        public XmlNode XmlNode
        {
            get
            {
                return _dataObjectXml;
            }
        }

        /// <summary>
        /// Returns the name of this object.
        /// </summary>
        public string Name
        {
            get
            {
                return _objectName;
            }
        }

        private XmlDocument _xmlDoc;
        private XmlElement _dataObjectXml;
        private string _objectName;
    }
}
