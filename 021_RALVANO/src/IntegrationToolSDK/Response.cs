using System;
using System.Collections.Generic;
using System.Xml;
using RALVANO.IntegrationToolSDKExceptions;

namespace RALVANO.IntegrationToolSDK
{
    /// <summary>
    /// Response class used to build the response xml send as a response to Tridium AX Integration services.
    /// </summary>
    public class Response
    {
        private XmlDocument _responseDocument;
        private XmlElement _operationNode;

        /// <summary>
        /// Constructor for the Response class. Creates the Response and Operations elements in the xml.
        /// </summary>
        public Response()
        {
            _responseDocument = new XmlDocument();
            // The declaration is created but never appended, so ToString output has no XML
            // declaration.
            _responseDocument.CreateXmlDeclaration("1.0", "utf-8", null);
            XmlElement responseElement = _responseDocument.CreateElement("Response");
            XmlElement operationsElement = _responseDocument.CreateElement("Operations");
            _operationNode = _responseDocument.CreateElement("Operation");

            _responseDocument.AppendChild(responseElement);
            responseElement.AppendChild(operationsElement);
            operationsElement.AppendChild(_operationNode);
        }

        /// <summary>
        /// Representing the operation to handle in the response. Maps to an Operation in the schema file.
        /// </summary>
        public string Operation
        {
            get
            {
                // Throws NullReferenceException if the Operation setter has not been called,
                // because the Name attribute is then missing.
                return _operationNode.Attributes.GetNamedItem("Name").Value;
            }

            set
            {
                XmlAttribute attr = _responseDocument.CreateAttribute("Name");
                attr.Value = value;
                _operationNode.Attributes.SetNamedItem(attr);
            }
        }

        /// <summary>
        /// Representing the response objects for the response. Creates one Object element for each response object.
        /// </summary>
        public IList<ResponseObject> ResponseObjects
        {
            get
            {
                // Builds new wrappers on each call, so the list is a snapshot, while the wrappers
                // still edit the same nodes.
                List<ResponseObject> list = new List<ResponseObject>();
                foreach (XmlNode n in _operationNode.SelectNodes("Object"))
                {
                    list.Add(new ResponseObject(n));
                }
                return list;
            }
        }

        /// <summary>
        /// Creates a response object letting you create the response for the object and containing its properties/data values.
        /// </summary>
        /// <returns>Returns a ResponseObject</returns>
        public ResponseObject CreateResponseObject()
        {
            XmlElement objectElement = _responseDocument.CreateElement("Object");
            _operationNode.AppendChild(objectElement);

            return new ResponseObject(objectElement);
        }

        /// <summary>
        /// Overrides the default ToString method by returning the complete xml content as a string.
        /// </summary>
        /// <returns>Returns the complete response xml as a string.</returns>
        public override string ToString()
        {
            return _responseDocument.OuterXml;
        }
    }

    /// <summary>
    /// ResponseObject class represents the response for an object requested from Tridium AX Integration services
    /// </summary>
    public class ResponseObject
    {
        private XmlNode _responseObjectNode;
        private XmlDocument _responseDocument;

        /// <summary>
        /// Returns true if the ResponseObject has already been set with either an ErrorResponse or a list of DataObjects.
        /// </summary>
        public bool IsResponseSet
        {
            get
            {
                // Any child counts as a response, including data objects and error elements.
                return _responseObjectNode.ChildNodes.Count > 0;
            }
        }

        /// <summary>
        /// Creates a new instance of the ResponseObject class.
        /// </summary>
        /// <param name="responseObjectNode">XmlNode representing the response object.</param>
        public ResponseObject(XmlNode responseObjectNode)
        {
            _responseObjectNode = responseObjectNode;
            _responseDocument = _responseObjectNode.OwnerDocument;
        }

        /// <summary>
        /// Using this method returns that an error has occurred on the actual object we recieved the request for.
        /// </summary>
        /// <param name="objectName">Name of the targeted object.</param>
        /// <param name="errorCode">Error code associated with the error.</param>
        /// <param name="errorMessage">Error message associated with the error.</param>
        /// <param name="extendedErrorInfo">Extended info describing the error message further.</param>
        public void SetErrorResponse(string objectName, string errorCode, string errorMessage, string extendedErrorInfo)
        {
            // An error must be the only content of the object, so it is refused once data or
            // another error is present.
            if (_responseObjectNode.ChildNodes.Count > 0)
            {
                throw new IllegalResponseCall("Cannot set an error response when the object already has a response");
            }

            XmlElement errorElement = _responseDocument.CreateElement("ERROR");
            _responseObjectNode.AppendChild(errorElement);

            XmlElement objectElement = _responseDocument.CreateElement("Object");
            objectElement.InnerText = objectName;

            XmlElement errorCodeElement = _responseDocument.CreateElement("CODE");
            errorCodeElement.InnerText = errorCode;

            XmlElement messageElement = _responseDocument.CreateElement("MESSAGE");
            messageElement.InnerText = errorMessage;

            XmlElement extendedMessageElement = _responseDocument.CreateElement("EXTENDEDINFO");
            // Falls back to the main message so EXTENDEDINFO is never left empty when
            // extendedErrorInfo is null, empty or whitespace.
            if (!string.IsNullOrWhiteSpace(extendedErrorInfo))
            {
                extendedMessageElement.InnerText = extendedErrorInfo;
            }
            else
            {
                extendedMessageElement.InnerText = errorMessage;
            }

            // Children are appended in a fixed order: Object, CODE, MESSAGE, EXTENDEDINFO.
            errorElement.AppendChild(objectElement);
            errorElement.AppendChild(errorCodeElement);
            errorElement.AppendChild(messageElement);
            errorElement.AppendChild(extendedMessageElement);
        }

        /// <summary>
        /// Creates a data object for holding the properties and or other objects wanted in the response to the request.
        /// </summary>
        /// <param name="objectName">Name of the object mapping to the name of the operation used in the response.</param>
        /// <returns>DataObject instance</returns>
        public DataObject CreateDataObject(string objectName)
        {
            // The element is created in the response document but stays detached until
            // AddDataObject is called.
            return new DataObject(_responseDocument, objectName);
        }

        /// <summary>
        /// Adds a DataObject to the response object.
        /// </summary>
        /// <param name="dataObject">DataObject instance to add.</param>
        public void AddDataObject(DataObject dataObject)
        {
            // Only the DataObject overload checks for an error; the node and string overloads
            // append even after an error has been set.
            if (_responseObjectNode["ERROR"] != null)
            {
                throw new IllegalResponseCall("Cannot add results to an error response object");
            }
            // The DataObject must come from this response document; a node from another document
            // makes AppendChild throw.
            _responseObjectNode.AppendChild(dataObject.XmlNode);
        }

        /// <summary>
        /// Adds a prebuilt object xml node to the response object.
        /// </summary>
        /// <param name="xmlDataObject">XmlNode to append to the response.</param>
        public void AddDataObject(XmlNode xmlDataObject)
        {
            // A deep import copies the node into this document, so later changes to the source do
            // not show up here.
            XmlNode imported = _responseDocument.ImportNode(xmlDataObject, true);
            _responseObjectNode.AppendChild(imported);
        }

        /// <summary>
        /// Adds a prebuilt object xml string as a data object to the response.
        /// </summary>
        /// <param name="xmlDataObject">String containing the xml to add to the response.</param>
        public void AddDataObject(string xmlDataObject)
        {
            XmlDocument newDoc = new XmlDocument();
            // The string must be a single well-formed element, or LoadXml throws.
            newDoc.LoadXml(xmlDataObject);
            XmlNode imported = _responseDocument.ImportNode(newDoc.DocumentElement, true);
            _responseObjectNode.AppendChild(imported);
        }
    }

    /// <summary>
    /// FilterProperty struct represents a filter property sent in the request to integration services.
    /// </summary>
    public struct FilterProperty
    {
        /// <summary>
        /// Represents the string hierarchy path pointing to the property in the object that this filter property is for.
        /// </summary>
        public string ObjectPath;

        /// <summary>
        /// Represents the name of the field.
        /// </summary>
        public string Name;

        /// <summary>
        /// Represents the filter condition of the property.
        /// </summary>
        public string Condition;

        /// <summary>
        /// Represents the value of the property.
        /// </summary>
        public string Value;

        /// <summary>
        /// Overloaded constructor for the struct taking all applicable parameters.
        /// </summary>
        /// <param name="objectPath">Object path describing the object containing the property.</param>
        /// <param name="fieldName"></param>
        /// <param name="fieldCondition"></param>
        /// <param name="fieldValue"></param>
        public FilterProperty(string objectPath, string fieldName, string fieldCondition, string fieldValue)
        {
            Name = fieldName;
            Condition = fieldCondition;
            Value = fieldValue;
            ObjectPath = objectPath;
        }
    }
}
