using System;
using System.Text;
using System.Xml;

namespace RALVANO.IntegrationToolSDK
{
    /// <summary>
    /// One connection of a connector tool, kept as a ToolConnection element in the global settings'
    /// "Connections" field. Each field is a child element; SupportedObjects holds the catalogue of
    /// the connection's objects and operations. Encrypted fields are marked with an Encrypted
    /// attribute and kept encoded (the Connections field itself is stored encrypted).
    /// </summary>
    public class ConnectionProperties
    {
        private const string SupportedObjectsName = "SupportedObjects";
        private XmlNode _data;
        private bool _refreshSchemas;

        /// <summary>
        /// Wraps an existing ToolConnection node. A null node starts a new connection with a new Id.
        /// </summary>
        public ConnectionProperties(XmlNode connectionNode)
        {
            if (connectionNode == null)
            {
                XmlDocument doc = new XmlDocument();
                XmlElement element = doc.CreateElement("ToolConnection");
                element.SetAttribute("New", "true");
                doc.AppendChild(element);
                _data = element;
                SetField("Id", Guid.NewGuid().ToString());
                SetField("Name", "");
            }
            else
            {
                _data = connectionNode;
            }
        }

        /// <summary>The ToolConnection node; setting it replaces the whole connection.</summary>
        public XmlNode Data
        {
            get { return _data; }
            set { _data = value; }
        }

        public string Id
        {
            get { return GetField("Id"); }
        }

        /// <summary>True until the global settings editor has saved the connection once.</summary>
        public bool IsNewConnection
        {
            get
            {
                XmlAttribute attr = _data.Attributes == null ? null : _data.Attributes["New"];
                return attr != null && attr.Value == "true";
            }
            set
            {
                XmlElement element = (XmlElement)_data;
                if (value)
                    element.SetAttribute("New", "true");
                else
                    element.RemoveAttribute("New");
            }
        }

        /// <summary>Set by the connection editor when the object schemas have to be read again.</summary>
        public bool RefreshSchemas
        {
            get { return _refreshSchemas; }
            set { _refreshSchemas = value; }
        }

        /// <summary>The SupportedObjects element, created empty when missing.</summary>
        public XmlNode SupportedObjects
        {
            get
            {
                XmlNode node = _data.SelectSingleNode("./" + SupportedObjectsName);
                if (node == null)
                {
                    node = _data.OwnerDocument.CreateElement(SupportedObjectsName);
                    _data.AppendChild(node);
                }
                return node;
            }
        }

        /// <summary>The value of a field, or null when the connection has no such field.</summary>
        public string GetField(string fieldName)
        {
            XmlNode node = _data.SelectSingleNode("./" + fieldName);
            return node == null ? null : node.InnerText;
        }

        public void SetField(string fieldName, string value)
        {
            XmlElement node = GetOrCreateField(fieldName);
            node.RemoveAttribute("Encrypted");
            node.InnerText = value ?? "";
        }

        public string GetEncryptedField(string fieldName)
        {
            XmlElement node = _data.SelectSingleNode("./" + fieldName) as XmlElement;
            if (node == null)
                return null;
            if (node.GetAttribute("Encrypted") != "true")
                return node.InnerText;
            return Encoding.UTF8.GetString(Convert.FromBase64String(node.InnerText));
        }

        public void SetEncryptedField(string fieldName, string value)
        {
            XmlElement node = GetOrCreateField(fieldName);
            node.SetAttribute("Encrypted", "true");
            node.InnerText = Convert.ToBase64String(Encoding.UTF8.GetBytes(value ?? ""));
        }

        private XmlElement GetOrCreateField(string fieldName)
        {
            XmlElement node = _data.SelectSingleNode("./" + fieldName) as XmlElement;
            if (node == null)
            {
                node = _data.OwnerDocument.CreateElement(fieldName);
                XmlNode supported = _data.SelectSingleNode("./" + SupportedObjectsName);
                if (supported != null)
                    _data.InsertBefore(node, supported);
                else
                    _data.AppendChild(node);
            }
            return node;
        }

        /// <summary>
        /// A string matches the connection's Id or its name (steps store both); another
        /// ConnectionProperties matches by Id.
        /// </summary>
        public bool Equals(string idOrName)
        {
            if (idOrName == null)
                return false;
            return string.Equals(Id, idOrName, StringComparison.OrdinalIgnoreCase) || idOrName == GetField("Name");
        }

        public override bool Equals(object obj)
        {
            if (obj is string)
                return Equals((string)obj);
            ConnectionProperties other = obj as ConnectionProperties;
            return other != null && string.Equals(Id, other.Id, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return (Id ?? "").ToUpperInvariant().GetHashCode();
        }

        /// <summary>The connection name, as listed in the editors.</summary>
        public override string ToString()
        {
            return GetField("Name") ?? "";
        }
    }
}
