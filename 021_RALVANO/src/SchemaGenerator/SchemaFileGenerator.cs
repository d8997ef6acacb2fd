using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace RALVANO.SchemaGenerator
{
    /// <summary>
    /// SchemaFileGenerator class is a tool for creating the schemafiles needed by the Tridium AX model plugin. The schemafiles
    /// has two use cases. Firstly, when the plugin asks for available object a specified AX(1) integration service can expose.
    /// Secondly, when the plugin asks for the structure of an object so it can create the structure in Tridium AX model plugin.
    /// 
    /// The schemafile generator can be used with a manually entered XML structure for each object or with a preexisting xml structure.
    /// Either method supports project level extensions too. Project level extensions lets the service add objects to the full schema
    /// set available in IntegrationToolSDK.
    /// </summary>
    public class SchemaFileGenerator
    {
        private List<SchemaObject> _objectList;

        /// <summary>
        /// Constructor for the SchemaFileGenerator class. Creates a list of all objects represented in the generator.
        /// </summary>
        public SchemaFileGenerator()
        {
            _objectList = new List<SchemaObject>();
        }

        /// <summary>
        /// Adds an object to the list of object this generator represents in the service.
        /// </summary>
        /// <param name="objectName">Name of the object (will be the name of the schema file).</param>
        /// <param name="objectFriendlyName">Friendly name of the object.</param>
        /// <returns>SchemaObject</returns>
        public SchemaObject AddObject(string objectName, string objectFriendlyName)
        {
            SchemaObject o = new SchemaObject();
            o.Name = objectName;
            o.FriendlyName = objectFriendlyName;

            _objectList.Add(o);
            return o;
        }

        /// <summary>
        /// Saves the SchemaObject's to their xml schema files and the available objects schema.
        /// </summary>
        /// <param name="destinationPath">Directory to save the files in.</param>
        public void SaveSchemaFiles(string destinationPath)
        {
            // The list of available objects is written first, so a failure while building one
            // object's schema leaves that list already on disk.
            SaveAvailableObjectsFile(destinationPath);

            foreach (SchemaObject o in _objectList)
            {
                SaveXmlSchemaFile(destinationPath, o);
            }
        }

        /// <summary>
        /// Generates the xml document for the schema file 'availableobjects.xml'.
        /// </summary>
        /// <returns>XmlDocument holding the schema of the AvailableObjects.</returns>
        public XmlDocument GetAvailableObjectsDocument()
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlNode docNode;
            // Unlike Response, the declaration is actually appended here, so the saved file begins
            // with it.
            XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
            xmlDoc.AppendChild(xmldecl);

            docNode = xmlDoc.CreateElement("AvailableObjects");
            xmlDoc.AppendChild(docNode);

            foreach (SchemaObject o in _objectList)
            {
                XmlElement availableObjectElement = xmlDoc.CreateElement("AvailableObject");
                XmlAttribute nameAttribute = xmlDoc.CreateAttribute("Name");
                nameAttribute.Value = o.Name;
                availableObjectElement.Attributes.Append(nameAttribute);
                XmlAttribute friendlyNameAttribute = xmlDoc.CreateAttribute("FriendlyName");
                friendlyNameAttribute.Value = o.FriendlyName;
                availableObjectElement.Attributes.Append(friendlyNameAttribute);
                XmlElement allowedOperationsElement = xmlDoc.CreateElement("AllowedOperations");
                availableObjectElement.AppendChild(allowedOperationsElement);

                // Operations go out in the order they were added; duplicate names are not checked.
                AppendAllowedOperationsElements(allowedOperationsElement, o.Operations);

                docNode.AppendChild(availableObjectElement);
            }
            return xmlDoc;
        }

        private void SaveAvailableObjectsFile(string destinationPath)
        {
            string availableObjectsSchemaPath = Path.Combine(destinationPath, "availableobjects.xml");

            var xmlDoc = GetAvailableObjectsDocument();

            // Overwrites any existing file, and throws if the directory does not exist.
            xmlDoc.Save(availableObjectsSchemaPath);
        }

        private void AppendAllowedOperationsElements(XmlNode availableObjectElement, List<Operation> operationList)
        {
            foreach (Operation o in operationList)
            {
                XmlDocument xmlDoc = availableObjectElement.OwnerDocument;
                XmlElement operationElement = xmlDoc.CreateElement("Operation");
                XmlAttribute nameAttribute = xmlDoc.CreateAttribute("Name");
                nameAttribute.Value = o.Name;
                operationElement.Attributes.Append(nameAttribute);
                XmlAttribute friendlyNameAttribute = xmlDoc.CreateAttribute("FriendlyName");
                friendlyNameAttribute.Value = o.FriendlyName;
                operationElement.Attributes.Append(friendlyNameAttribute);
                XmlAttribute filterSettingsAttribute = xmlDoc.CreateAttribute("FilterSettings");
                filterSettingsAttribute.Value = o.FilterSettings;
                operationElement.Attributes.Append(filterSettingsAttribute);
                XmlAttribute filterConditionsAttribute = xmlDoc.CreateAttribute("FilterConditions");
                filterConditionsAttribute.Value = o.FilterConditions;
                operationElement.Attributes.Append(filterConditionsAttribute);
                availableObjectElement.AppendChild(operationElement);
            }
        }

        /// <summary>
        /// Reading XmlSchemaDocument may build and cache the schema as a side effect.
        /// </summary>
        private void SaveXmlSchemaFile(string desintationPath, SchemaObject SchemaObject)
        {
            // The object name is used as the file name directly, so it must be a valid file name.
            string schemaPath = Path.Combine(desintationPath, SchemaObject.Name + ".xsd");
            XmlDocument xmlSchema = SchemaObject.XmlSchemaDocument;
            xmlSchema.Save(schemaPath);
        }
    }
}
