using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace RALVANO.IntegrationToolSDK
{
    /// <summary>
    /// Request class for representing the request from 
    /// Integration Manager for Tridium AX regarding the
    /// operation called and the objects sent with the call.
    /// </summary>
    public class Request
    {
        private XmlDocument _xmlRequestDoc;
        private string _operation;
        private List<RequestObject> _objects;

        /// <summary>
        /// The request class constructor. Based on the message received from Intergration Manager the property list and the input 
        /// filter fields are read.
        /// </summary>
        /// <param name="requestXml">String with the request xml to build from.</param>
        public Request(string requestXml)
        {
            _xmlRequestDoc = new XmlDocument();
            // Throws XmlException on malformed input; a missing Request/Operations/Operation path
            // or a missing Name attribute throws NullReferenceException.
            _xmlRequestDoc.LoadXml(requestXml);

            _objects = new List<RequestObject>();

            // Only the first Operation element is read; any later ones are ignored.
            XmlNode operationNode = _xmlRequestDoc.SelectSingleNode("Request/Operations/Operation");
            _operation = operationNode.Attributes["Name"].InnerText;

            // Each child node, text and comment nodes included, becomes a RequestObject, and text
            // and comment nodes throw there because they have no TargetObject attribute.
            foreach (XmlNode o in operationNode.ChildNodes)
            {
                RequestObject ro = new RequestObject(o);
                _objects.Add(ro);
            }
        }

        /// <summary>
        /// Property for retrieving the operation to perform.
        /// </summary>       
        public string Operation
        {
            get { return _operation; }
        }

        /// <summary>
        /// Property for retrieving the object(s) sent as part of the request.
        /// </summary>
        public IList<RequestObject> Objects
        {
            // A read-only wrapper over the live list, not a copy.
            get { return _objects.AsReadOnly(); }
        }
    }

    /// <summary>
    /// RequestObject class for representing the objects sent as part of the request.
    /// The objects contains input filter fields and no input fields for a Write operation
    /// and input fields and no filter fields for an Insert operation
    /// </summary>
    public class RequestObject
    {
        private List<FilterProperty> _filterProperties;
        private List<LinkedProperty> _linkedProperties;
        private List<XmlNode> _childObjects;
        private string _targetObjectName;
        private List<RequestObject> _objects;

        /// <summary>
        /// Lists are created before any parsing so that empty sections leave empty lists rather
        /// than null ones.
        /// </summary>
        private RequestObject()
        {
            _filterProperties = new List<FilterProperty>();
            _linkedProperties = new List<LinkedProperty>();
            _childObjects = new List<XmlNode>();
            _objects = new List<RequestObject>();
        }

        /// <summary>
        /// Builds a nested child from a pair of Object nodes matched by position; inputNode must
        /// not be null because its Name attribute is read.
        /// </summary>
        private RequestObject(XmlNode filterNode, XmlNode inputNode) : this()
        {
            XmlNodeList filterProperties = null;
            XmlNodeList linkedProperties = null;

            if (filterNode != null)
            {
                filterProperties = filterNode.SelectNodes("Field");
                ReadFilterFields(filterProperties);
            }

            if (inputNode != null)
            {
                linkedProperties = inputNode.SelectNodes("Field");
                ReadLinkedFields(linkedProperties);
            }

            // Recurses into deeper Object levels; the filter Object at each level is paired with
            // the linked Object at the same index.
            ProcessChildren(filterNode, inputNode);
            _targetObjectName = inputNode.Attributes["Name"].Value;
        }

        /// <summary>
        /// The request object class constructor. Reads the properties used for filtering and the properties used for linking the data
        /// used in the operation.
        /// </summary>
        /// <param name="xmlNode">XmlNode structure that holds the information about the relationship between objects for specified for a specific operation</param>
        public RequestObject(XmlNode xmlNode) : this()
        {
            // These two values are never used; only the nodes under the Object elements below are
            // read.
            XmlNode filterFields = xmlNode.SelectSingleNode("FilterFields");
            XmlNode linkedFields = xmlNode.SelectSingleNode("LinkedFields");

            XmlNode filterFieldsObjectNode = xmlNode.SelectSingleNode("FilterFields/Object");
            XmlNode linkedFieldsObjectNode = xmlNode.SelectSingleNode("LinkedFields/Object");

            if (filterFieldsObjectNode != null)
            {
                XmlNodeList filterProperties = filterFieldsObjectNode.SelectNodes("Field");
                ReadFilterFields(filterProperties);
            }
            
            if (linkedFieldsObjectNode != null)
            {
                XmlNodeList linkedProperties = linkedFieldsObjectNode.SelectNodes("Field");
                ReadLinkedFields(linkedProperties);
                // Children are read only when linked fields exist, so nested filter Objects that
                // have no linked counterpart are dropped.
                ProcessChildren(filterFieldsObjectNode, linkedFieldsObjectNode);
            }
            
            // Throws NullReferenceException when the TargetObject attribute is missing.
            _targetObjectName = xmlNode.Attributes["TargetObject"].Value;
        }

        private void ReadLinkedFields(XmlNodeList linkedFieldNodes)
        {
            foreach (XmlNode c in linkedFieldNodes)
            {
                string objectPath = GetObjectPath(c);
                string fieldName = c.SelectSingleNode("Name").InnerText;
                XmlNode valueNode = c.SelectSingleNode("Value");
                string fieldValue = valueNode.InnerText;
                // Looks the attribute up by its qualified name, so it matches only when the prefix
                // used is exactly xsi.
                XmlAttribute nil = valueNode.Attributes["xsi:nil"];

                if (nil != null && nil.Value == "true")
                {
                    // An explicit nil becomes null, so callers can tell it apart from an empty
                    // value, which stays as an empty string.
                    fieldValue = null;
                }

                LinkedProperty p = new LinkedProperty(objectPath, fieldName, fieldValue);
                _linkedProperties.Add(p);
            }
        }

        private void ReadFilterFields(XmlNodeList filterFieldNodes)
        {
            foreach (XmlNode c in filterFieldNodes)
            {
                string objectPath = GetObjectPath(c);
                string fieldName = c.SelectSingleNode("Name").InnerText;
                // Condition and Value are required; a Field without either element throws
                // NullReferenceException.
                string fieldCondition = c.SelectSingleNode("Condition").InnerText;
                string fieldValue = c.SelectSingleNode("Value").InnerText;

                FilterProperty p = new FilterProperty(objectPath, fieldName, fieldCondition, fieldValue);
                _filterProperties.Add(p);
            }
        }

        private void ProcessChildren(XmlNode filterFieldsObjectNode, XmlNode linkedFieldsObjectNode)
        {
            XmlNodeList linkedObjectNodes = null;

            if (linkedFieldsObjectNode != null)
            {
                linkedObjectNodes = linkedFieldsObjectNode.SelectNodes("Object");

            }
            else // exit method if there is no linked fields
                return;

            XmlNodeList filterObjects = null;
            if (filterFieldsObjectNode != null)
            {
                filterObjects = filterFieldsObjectNode.SelectNodes("Object");
            }
            
            // The linked Objects set the number of children; extra filter Objects beyond that
            // count are ignored, and missing ones are paired with null.
            for (int i = 0; i < linkedObjectNodes.Count; i++)
            {
                XmlNode filterObject = filterObjects != null && i < filterObjects.Count ? filterObjects[i] : null;
                XmlNode linkedObject = linkedObjectNodes[i];
                _objects.Add(new RequestObject(filterObject, linkedObject));
                // Holds the raw linked node at the same index as the parsed child in _objects.
                _childObjects.Add(linkedObject);
            }
        }

        /// <summary>
        /// Property representing the filter properties sent in the request.
        /// </summary>
        public IList<FilterProperty> FilterProperties
        {
            get { return _filterProperties.AsReadOnly(); }
        }

        /// <summary>
        /// Property representing the linked properties sent in the request.
        /// </summary>
        public IList<LinkedProperty> LinkedProperties
        {
            get { return _linkedProperties.AsReadOnly(); }
        }

        /// <summary>
        /// Property representing the xml structure for the child objects
        /// that are sent with the request.
        /// </summary>
        public IList<XmlNode> ChildObjects
        {
            get { return _childObjects.AsReadOnly(); }
        }

        /// <summary>
        /// Property representing the child object for this object.
        /// </summary>
        public IList<RequestObject> Objects
        {
            get { return _objects.AsReadOnly(); }
        }

        /// <summary>
        /// Property representing the name of the target object represented by this object.
        /// </summary>
        public string TargetObject
        {
            get { return _targetObjectName; }
        }

        /// <summary>
        /// Builds a dotted path of the Name attributes of the enclosing Object elements, from the
        /// outermost down. For Field under Object A under Object B it gives "A.B"; for a Field
        /// directly under a section it gives an empty string.
        /// </summary>
        private string GetObjectPath(XmlNode fieldXmlNode)
        {
            string objectPath = "";
            XmlNode parent = fieldXmlNode.ParentNode;
            // Assumes the field sits under a FilterFields or LinkedFields element; otherwise the
            // walk runs up to the document node and throws.
            while (parent.Name != "FilterFields" && parent.Name != "LinkedFields")
            {
                if (objectPath == "")
                {
                    objectPath = parent.Attributes["Name"].InnerText;
                }
                else
                {
                    objectPath = parent.Attributes["Name"].InnerText + "." + objectPath;
                }
                parent = parent.ParentNode;
            }
            return objectPath;
        }
    }
}
