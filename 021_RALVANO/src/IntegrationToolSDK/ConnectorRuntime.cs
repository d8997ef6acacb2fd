using System;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml;
using System.IO;
using RALVANO.StrongTypes;

namespace RALVANO.IntegrationToolSDK
{
    /// <summary>
    /// Provides utility methods for executing a connector in the runtime context of an integration.
    /// </summary>
    public class ConnectorRuntime
    {
        static string xsNamespaceURI = "http://www.w3.org/2001/XMLSchema";

        /// <summary>
        /// Builds the Request document: the tool connection, then one Operation holding one Object
        /// per child of the translated Root, each with its filter and linked fields split out. It
        /// changes operationXMLDoc, because filter fields are removed from it.
        /// </summary>
        private static XmlDocument CreateRequestDocument(string toolConnectionXML, string selectedOperation, string objectName, bool isMultipleTransactions, XmlDocument operationXMLDoc)
        {
            XmlDocument theDocument;

            try
            {
                theDocument = new XmlDocument();

                XmlElement rootElement = theDocument.CreateElement("Request");

                XmlElement connectionElement = theDocument.CreateElement("ToolConnection");
                connectionElement.InnerXml = toolConnectionXML;

                // remove supported objects element from connection
                XmlNode supedObjsNode = connectionElement.SelectSingleNode("./SupportedObjects");
                // Only the children and attributes of SupportedObjects are cleared by RemoveAll;
                // the empty element stays in the connection copy.
                if (supedObjsNode != null)
                    supedObjsNode.RemoveAll();
                

                XmlElement operationsElement = theDocument.CreateElement("Operations");

                XmlElement operationElement = theDocument.CreateElement("Operation");
                XmlAttribute operationNameAttr = theDocument.CreateAttribute("Name");
                operationNameAttr.Value = selectedOperation;
                operationElement.Attributes.Append(operationNameAttr);
                XmlAttribute isMultipleTransactionsAttr = theDocument.CreateAttribute("IsMultipleTransactions");
                isMultipleTransactionsAttr.Value = isMultipleTransactions.ToString();
                operationElement.Attributes.Append(isMultipleTransactionsAttr);

                // A translation that produced no objects still yields one Object element carrying
                // the target name, so the request always holds at least one Object under the
                // operation.
                if (operationXMLDoc.SelectSingleNode("./Root").ChildNodes.Count == 0)
                {
                    // add empty element
                    XmlElement objectElement = theDocument.CreateElement("Object");
                    XmlAttribute targetObjectAttr = theDocument.CreateAttribute("TargetObject");
                    targetObjectAttr.Value = objectName;
                    objectElement.Attributes.Append(targetObjectAttr);
                    operationElement.AppendChild(objectElement);
                } 
                else
                    foreach (XmlNode iterObjectNode in operationXMLDoc.SelectSingleNode("./Root").ChildNodes)
                    {
                        XmlElement objectElement = theDocument.CreateElement("Object");

                        // Construct filter fields element
                        XmlNodeList selectList = iterObjectNode.SelectNodes(".//*[@FilterField]");
                        // SelectNodes returns an empty list when nothing matches, so this branch
                        // always runs, and FilterFields is attached only when it gained a child.
                        if (selectList != null)
                        {
                            XmlElement filterFieldsElement = theDocument.CreateElement("FilterFields");

                            // iterate through all filter fields within this object
                            foreach (XmlNode filterNode in new List<XmlNode>(System.Linq.Enumerable.Cast<XmlNode>(selectList)))
                            {
                                // find ancestry
                                List<string> filterFieldAncestry = new List<string>();
                                // Walks upward from the filter field's parent and stops before the
                                // document element, inserting at index 0 so the list reads from
                                // outermost to innermost. For Root/Order/Line/Qty the list is
                                // Order, Line.
                                for (XmlNode iterNode = filterNode.ParentNode; iterNode != iterNode.OwnerDocument.DocumentElement; iterNode = iterNode.ParentNode)
                                    filterFieldAncestry.Insert(0, iterNode.Name);

                                // this loop replicates the object tree in the filter fields element with any intermediate
                                // nodes required that make up the object tree, but weren't part of it. This allows the
                                // recursive object tree object structure to be replicated.
                                XmlNode currentNode = filterFieldsElement;
                                foreach (string anAncestor in filterFieldAncestry)
                                {
                                    // Finds or makes the Object wrapper for this ancestor, so
                                    // filter fields that share a parent path land under one shared
                                    // Object chain instead of a duplicate branch per field.
                                    XmlNode ancestorNode = currentNode.SelectSingleNode("./Object[@Name='" + anAncestor + "']");

                                    if (ancestorNode == null)
                                    {
                                        ancestorNode = theDocument.CreateElement("Object");
                                        XmlAttribute ancestorNameAttribute = theDocument.CreateAttribute("Name");
                                        ancestorNameAttribute.Value = anAncestor;
                                        ancestorNode.Attributes.Append(ancestorNameAttribute);
                                        currentNode.AppendChild(ancestorNode);
                                    }

                                    currentNode = ancestorNode;
                                }

                                // create filter node
                                XmlElement fieldElement = theDocument.CreateElement("Field");
                                XmlElement fieldNameElement = theDocument.CreateElement("Name");
                                XmlElement fieldConditionElement = theDocument.CreateElement("Condition");
                                XmlElement fieldValueElement = theDocument.CreateElement("Value");
                                fieldNameElement.InnerText = filterNode.Name;
                                // Every node with a FilterField attribute must also have a
                                // FilterCondition attribute, or this indexer returns null and the
                                // access throws.
                                fieldConditionElement.InnerText = filterNode.Attributes["FilterCondition"].Value;
                                fieldValueElement.InnerText = filterNode.InnerText;
                                fieldElement.AppendChild(fieldNameElement);
                                fieldElement.AppendChild(fieldConditionElement);
                                fieldElement.AppendChild(fieldValueElement);

                                // append filter node at final depth where it belongs
                                currentNode.AppendChild(fieldElement);

                                // remove filter field definition from xml document
                                filterNode.ParentNode.RemoveChild(filterNode);
                            }

                            if (filterFieldsElement.ChildNodes.Count > 0)
                                objectElement.AppendChild(filterFieldsElement);

                            // Construct linked fields element
                            XmlElement linkedFieldsElement = theDocument.CreateElement("LinkedFields");
                            // Runs after the filter loop on purpose: by then the filter fields are
                            // gone from the tree, and only the remaining data and LinkTo fields
                            // are carried into LinkedFields.
                            ConvertToLinkedFields(iterObjectNode, linkedFieldsElement);
                            if (linkedFieldsElement.ChildNodes.Count > 0)
                                objectElement.AppendChild(linkedFieldsElement);


                            XmlAttribute targetObjectAttr = theDocument.CreateAttribute("TargetObject");
                            targetObjectAttr.Value = objectName;
                            objectElement.Attributes.Append(targetObjectAttr);

                            operationElement.AppendChild(objectElement);
                        }
                    }

                

                // The elements are put together only at the end, so nothing is added to the
                // document until every object has been built.
                theDocument.AppendChild(rootElement);
                rootElement.AppendChild(connectionElement);
                rootElement.AppendChild(operationsElement);
                operationsElement.AppendChild(operationElement);


                return theDocument;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Copies fields with a LinkTo attribute into an Object named after sourceNode, then
        /// recurses into every child without LinkTo. Plain data fields are visited too, so each one
        /// adds an Object, empty or not, under its parent.
        /// </summary>
        private static void ConvertToLinkedFields(XmlNode sourceNode, XmlNode destinationNode)
        {
            // linked attribute output
            XmlDocument theDocument = destinationNode.OwnerDocument;
            XmlNodeList linkedObjectFields = sourceNode.SelectNodes("./*[@LinkTo]");
            XmlElement objectElement = theDocument.CreateElement("Object");
            XmlAttribute objectNameAttribute = theDocument.CreateAttribute("Name");
            objectNameAttribute.Value = sourceNode.Name;
            objectElement.Attributes.Append(objectNameAttribute);
            destinationNode.AppendChild(objectElement);

            foreach (XmlNode aLinkedField in linkedObjectFields)
            {
                XmlElement fieldElement = theDocument.CreateElement("Field");
                XmlElement fieldNameElement = theDocument.CreateElement("Name");
                XmlElement fieldValueElement = theDocument.CreateElement("Value");
                fieldNameElement.InnerText = aLinkedField.Name;
                fieldValueElement.InnerText = aLinkedField.InnerText;
                // A nil field stays nil, so the Request reads its value as null.
                XmlAttribute nilAttribute = aLinkedField.Attributes["nil", "http://www.w3.org/2001/XMLSchema-instance"];
                if (nilAttribute != null && nilAttribute.Value == "true")
                {
                    XmlAttribute nil = theDocument.CreateAttribute("xsi", "nil", "http://www.w3.org/2001/XMLSchema-instance");
                    nil.Value = "true";
                    fieldValueElement.Attributes.Append(nil);
                }
                objectElement.AppendChild(fieldElement);
                fieldElement.AppendChild(fieldNameElement);
                fieldElement.AppendChild(fieldValueElement);
            }

            // iterate through the children
            XmlNodeList childObjects = sourceNode.SelectNodes("./*[count(@LinkTo)=0]");
            foreach (XmlNode aChild in childObjects)
            {
                ConvertToLinkedFields(aChild, objectElement);
            }
        }

        /// <summary>
        /// Generates the runtime settings object required for executing a connector from within Task Integration Studio
        /// </summary>
        /// <param name="globalSettings">The global settings <see cref="StrongTypes.IStoreEntry">IStoreEntry</see> object of the assembly. Use the global settings object that your design time classes use.</param>
        /// <param name="stepSettings">The step data <see cref="StrongTypes.IStoreEntry">IStoreEntry</see> for this step. This is generally fetched from the stepSettings field of the submit method of an <see cref="runtime flow handler">DefaultRuntimeFlowHandler</see>object.</param>
        /// <param name="inputData">A <see cref="StrongTypes.ICustomData">ICustomData</see> object that represents the input data for the step.</param>
        /// <param name="namespaceResolver">The <see cref="StrongTypes.INamespaceResolver">INamespaceResolver</see> the step will use to resolve any T.I. variables.</param>
        /// <param name="encKey">A key used to decode the inbuilt Store object from the global settings.</param>
        /// <returns>Returns an object containing all the data required for executing a connector</returns>
        public static RuntimeStepData SetupStepData(IStoreEntry globalSettings, IStoreEntry stepSettings, ICustomData inputData, INamespaceResolver namespaceResolver, string encKey)
        {
            RuntimeStepData tempResult = new RuntimeStepData();
            tempResult.MappingLinks = new List<MappingLink>();
            tempResult.DynamicData = new List<DynamicData>();
            

            string srcVar = "";
            string connectionString = "";
            string connectionID = "";

            try
            {

                // The Object, Operation, UseMultipleTransactions, Connection, TreeMappings,
                // TreeDynamicData, DestinationSchema, FreeTypeXSLT, RequestXSLT, DataSourceType
                // and SourceSchema fields are required. Only ConnectionID, NullProcessingOption
                // and SourceVariable can be missing.
                tempResult.IsMultipleTransactions = (bool)stepSettings.GetField("UseMultipleTransactions");
                tempResult.ObjectName = ((ConnectorConfigForm.ConnectorComboItem)stepSettings.GetField("Object")).ObjectName;
                tempResult.OperationName = ((ConnectorConfigForm.OperationComboItem)stepSettings.GetField("Operation")).OperationName;

                try
                {
                    connectionID = stepSettings.GetField("ConnectionID").ToString();
                }
                catch (FieldNotFoundException) { }

                try
                {
                    tempResult.NullProcessing = (NullProcessingOptions)stepSettings.GetField("NullProcessingOption");
                }
                catch (FieldNotFoundException)
                {
                    // Steps saved without a null-processing setting fall back to ignoring nulls.
                    tempResult.NullProcessing = NullProcessingOptions.IgnoreNulls;
                }

                connectionString = stepSettings.GetField("Connection").ToString();
                connectionString = namespaceResolver.ExpandText(connectionString, false);
                string encryptedXml = globalSettings.GetEncryptedField("Connections", encKey).ToString();
                XmlDocument connectionDocument = new XmlDocument();
                connectionDocument.LoadXml(encryptedXml);

                XmlNodeList nodes = connectionDocument.SelectNodes("//ToolConnection");
                // Takes the first stored connection that matches, checking the ID before the
                // expanded connection string for each entry. If nothing matches,
                // ConnectionSettings stays null, and the request build will fail later when it
                // reads its Data.
                foreach (XmlNode n in nodes)
                {
                    ConnectionProperties connectionProperties = new ConnectionProperties(n);
                    if (connectionID.Length > 0 && connectionProperties.Equals(connectionID))
                    {
                        tempResult.ConnectionSettings = connectionProperties;
                        break;
                    }
                    else if (connectionString.Length > 0 && connectionProperties.Equals(connectionString))
                    {
                        tempResult.ConnectionSettings = connectionProperties;
                        break;
                    }
                }

                try
                {
                    srcVar = stepSettings.GetField("SourceVariable").ToString();
                }
                catch (FieldNotFoundException) { }

                tempResult.MappingLinks = (List<MappingLink>)stepSettings.GetField("TreeMappings");
                tempResult.DynamicData = (List<DynamicData>)stepSettings.GetField("TreeDynamicData");


                // Construct the destination schema object
                {
                    string destSchemaStr = stepSettings.GetField("DestinationSchema").ToString();
                    StringReader stringReader = new StringReader(destSchemaStr);
                    // The destination schema is read only to check that it parses; a malformed
                    // schema throws here, and the result is not kept.
                    XmlSchema.Read(stringReader, null);

                    // get free type XSLT flag
                    tempResult.IsFreeTypeXSLT = (bool)stepSettings.GetField("FreeTypeXSLT");

                    // Construct the transformation xml document
                    string xsltStr = stepSettings.GetField("RequestXSLT").ToString();
                    tempResult.TransformationXML = new XmlDocument();
                    tempResult.TransformationXML.LoadXml(xsltStr);


                    // get source document

                    {
                        string sourceXmlStr = "";
                        tempResult.SourceXML = new XmlDocument();

                        DataSourceTypeValues dataType = (DataSourceTypeValues)stepSettings.GetField("DataSourceType");
                        if (dataType == RALVANO.IntegrationToolSDK.DataSourceTypeValues.TaskStepSource)
                        {
                            // If the source data is an previous step's Step Output Data, get the input data from the input custom data object                        
                            object[] result = inputData.DispatchCall("XML Data", null);

                            if (result == null)
                                throw new Exception("Could not retrieve XML Data from previous step.");

                            sourceXmlStr = (string)result[0];
                        }
                        else if (dataType == RALVANO.IntegrationToolSDK.DataSourceTypeValues.CustomSchemaSource)
                        {
                            // If the source data is a variable, get the XML data from the variable
                            if (srcVar.Length > 0)
                            {
                                // The variable is expanded with the resolver, and its value is the
                                // source XML itself. An empty result is rejected below, before it
                                // can reach LoadXml.
                                sourceXmlStr = namespaceResolver.ExpandText(srcVar, true);
                            }
                            else
                            {
                                throw new Exception("No source variable specified.");
                            }

                            if (sourceXmlStr.Length < 1)
                                throw new Exception("Source variable contains no data.");

                        }
                        else
                        {
                            // Any other source type gets an empty Root, so the schema check below
                            // still runs against a document.
                            sourceXmlStr = @"<Root></Root>";
                        }

                        tempResult.SourceXML.LoadXml(sourceXmlStr);

                        // Validate the source document
                        {
                            string sourceSchemaStr = stepSettings.GetField("SourceSchema").ToString();
                            if (sourceSchemaStr.Length < 1)
                                throw new Exception("Source schema is empty. Cannot validate source XML.");

                            XmlSchema sourceSchema;
                            try
                            {
                                // create the schema
                                stringReader = new StringReader(sourceSchemaStr);
                                sourceSchema = XmlSchema.Read(stringReader, null);

                                // validate the document against the schema
                                tempResult.SourceXML.Schemas.Add(sourceSchema);
                                // Turns off the Unique Particle Attribution check, so source
                                // schemas with ambiguous content models still compile. Validate
                                // with a null handler throws on the first validation error, and
                                // that error is wrapped below.
                                tempResult.SourceXML.Schemas.CompilationSettings.EnableUpaCheck = false;
                                tempResult.SourceXML.Validate(null);
                            }
                            catch (Exception innerEx)
                            {
                                throw new Exception("Error validating source XML against schema - " + innerEx.Message, innerEx);
                            }

                        }



                    }
                }
            }
            catch (FieldNotFoundException fnfex)
            {
                throw fnfex;
            }

            return tempResult;
        }

        /// <summary>
        /// Performs a translation of the source XML data into the request XML that is required for executing a connector
        /// </summary>
        /// <param name="runtimeData">A <see cref="RuntimeStepData">RuntimeStepData</see> object containing all the neccessary information for executing a connector. Commonly this is constructed using the <see cref="SetupStepData">SetupStepData</see> utility method.</param>
        /// <param name="taskLogger">An <see cref="StrongTypes.ILogger">ILogger</see>object to send logging messages to. This will commonly be obtained from the <see cref="StrongTypes.ITaskContext">ITaskContext</see> object of the submit method of an <see cref="runtime flow handler">DefaultRuntimeFlowHandler</see>object.</param>
        /// <param name="namespaceResolver">A <see cref="StrongTypes.INamespaceResolver">INamespaceResolver</see> object for resolving any T.I. variables used by the transfromation. Commonly this is fetched from the <see cref="StrongTypes.ITaskContext">ITaskContext</see> object of the submit method of an <see cref="runtime flow handler">DefaultRuntimeFlowHandler</see>object.</param>
        /// <param name="translationCallback">A <see cref="IXmlTranslationCallback">IXmlTranslationCallback</see> implementation for performing any processing required by dynamic data configured in the step configuration.</param>
        /// <returns>Returns an XmlDocument object containing the request XML</returns>
        public static XmlDocument PerformRuntimeTranslation(RuntimeStepData runtimeData, ILogger taskLogger, INamespaceResolver namespaceResolver, IXmlTranslationCallback translationCallback)
        {
            // create the XML document for results
            XmlDocument theDocument = new XmlDocument();

            if (taskLogger != null)
            {
                taskLogger.LogEvent(LogEventType.Information, "Raw Source XML : \r\n" + runtimeData.SourceXML.OuterXml, -1);
                taskLogger.LogEvent(LogEventType.Information, "XSLT : \r\n" + runtimeData.TransformationXML.OuterXml, -1);
            }

            // process any dynamic data into XML
            XMLtoXMLMapperControl.InsertDynamicDataIntoXmlDocument(runtimeData.SourceXML, runtimeData.DynamicData, namespaceResolver, translationCallback);

            // Only the automapped path adds empty elements, adds link fields and wraps the result
            // in a Request. Free-type XSLT output is used as the request exactly as the template
            // makes it.
            if (runtimeData.IsFreeTypeXSLT == false)
            {
                // process null columns if necessary
                if (runtimeData.NullProcessing == NullProcessingOptions.PassNulls)
                    XMLtoXMLMapperControl.AddEmptyElementsToSourceDocument(runtimeData.SourceXML, runtimeData.MappingLinks, true);
                else if (runtimeData.NullProcessing == NullProcessingOptions.PassNullsAsEmpty)
                    XMLtoXMLMapperControl.AddEmptyElementsToSourceDocument(runtimeData.SourceXML, runtimeData.MappingLinks, false);

                // add calculated linked to fields and anywhere else
                // required
                XMLtoXMLMapperControl.AddLinksToSourceDocument(runtimeData.SourceXML, runtimeData.MappingLinks);

                if (taskLogger != null)
                    taskLogger.LogEvent(LogEventType.Information, "Processed Source XML : \r\n" + runtimeData.SourceXML.OuterXml, -1);

                // transform according to the map
                string translatedXml = XMLtoXMLMapperControl.TranslateXmlDocument(runtimeData.SourceXML, runtimeData.TransformationXML);


                // Construct the request XML
                XmlElement rootElem = theDocument.CreateElement("Root");
                theDocument.AppendChild(rootElem);
                // The translation result is set as InnerXml under a Root element so that a result
                // with several top-level objects still forms one well-formed document.
                // CreateRequestDocument expects that Root.
                rootElem.InnerXml = translatedXml;
                if (taskLogger != null)
                    taskLogger.LogEvent(LogEventType.Information, "Translated XML : \r\n" + theDocument.OuterXml, -1);

                // This replaces theDocument; the Root wrapper document serves only as input for
                // building the request.
                theDocument = ConnectorRuntime.CreateRequestDocument(runtimeData.ConnectionSettings.Data.InnerXml, runtimeData.OperationName, runtimeData.ObjectName, runtimeData.IsMultipleTransactions, theDocument);

                if (taskLogger != null)
                    taskLogger.LogEvent(LogEventType.Information, "Request XML : \r\n" + theDocument.OuterXml, -1);
            }
            else
            {
                // transform template
                if (taskLogger != null)
                    taskLogger.LogEvent(LogEventType.Information, "Processed Source XML : \r\n" + runtimeData.SourceXML.OuterXml, -1);

                string translatedXml = XMLtoXMLMapperControl.TranslateXmlDocument(runtimeData.SourceXML, runtimeData.TransformationXML);
                if (taskLogger != null)
                    taskLogger.LogEvent(LogEventType.Information, "Translated XML (free type XSLT) : \r\n" + translatedXml, -1);

                try
                {
                    // Free-type output must be a single well-formed XML document. A failure is
                    // logged and then rethrown unchanged.
                    theDocument.LoadXml(translatedXml);
                }
                catch (Exception ex)
                {
                    if (taskLogger != null)
                        taskLogger.LogEvent(LogEventType.Information, "Could not load translation result into XmlDocument : \r\n" + ex.ToString(), -1);
                    throw;
                }

                if (taskLogger != null)
                    taskLogger.LogEvent(LogEventType.Information, "Translated XML (free type XSLT) : \r\n" + theDocument.OuterXml, -1);
            }

            return theDocument;
        }

        /// <summary>
        /// Takes the response XML from a connector's execute method and strips it down to just the data that is required for the step output data of the integration step. 
        /// </summary>
        /// <param name="objectName">The target object name selected in the step configuration.</param>
        /// <param name="responseXml">A string representing the response XML from a connector's execute method</param>
        /// <returns>A string that represents the output data XML required for an integration step.</returns>
        public static string GenerateOutputDataXML(string objectName, string responseXml)
        {
            XmlDocument responseDocument = new XmlDocument();
            responseDocument.LoadXml(responseXml);

            XmlDocument outputDataDocument = new XmlDocument();
            // The declaration is created but never appended, so OuterXml starts at DataOutput with
            // no XML declaration.
            outputDataDocument.CreateXmlDeclaration("1.0", "utf-8", "yes");
            XmlElement dataOutputElement = outputDataDocument.CreateElement("DataOutput");
            outputDataDocument.AppendChild(dataOutputElement);

            // get the object nodes from everywhere inside the response document
            // (there can be many - one per operation)
            XmlNodeList objectList = responseDocument.SelectNodes("./Response/Operations/Operation/Object");
            foreach (XmlNode operationObjectNode in objectList)
            {
                // get the children that match the target object name
                foreach (XmlNode childConnectorObject in operationObjectNode.ChildNodes)
                {
                    // Compares the full element name, prefix included, with the configured object
                    // name; nodes of other names under the Object are dropped.
                    if (childConnectorObject.Name == objectName)
                    {
                        // add as much of the child node's tree as possible to the output
                        XmlNode importedNode = outputDataDocument.ImportNode(childConnectorObject, true);
                        dataOutputElement.AppendChild(importedNode);
                    }
                }
            }

            return outputDataDocument.OuterXml;
        }

        /// <summary>
        /// Takes source data XML and response XML from a connector's execute method and strips it down to just the data that
        /// is required for the step error data of the integration step. A step's error data output can contain linked data to
        /// the record that failed to submit. For instance the ERP id of a sales order column could be linked to a sales order
        /// line column. In this way a record within a single result set row can be identified as failing in the error event.
        /// </summary>
        /// <param name="stepEntry">A <see cref="StrongTypes.SimpleEntryData">SimpleEntryData</see> object containing design time configuration.</param>
        /// <param name="requestXml">A string containing the request XML from which the respone XML came. The connector will use
        /// this parameter in conjunction with any expected source data schema so that linked data will be identified.</param>
        /// <param name="responseXml">A string of a connector's <see cref="IntegrationToolSDK.ConnectorResponse">ConnectorResponse</see> XML containing errors.</param>
        /// <returns>A string that represents the error data XML required for an integration step.</returns>
        public static string GenerateErrorDataXML(IStoreEntry stepEntry, string requestXml, string responseXml)
        {
            // load the request and response into new XmlDocuments
            XmlDocument requestDocument = new XmlDocument();
            requestDocument.LoadXml(requestXml);

            XmlDocument responseDocument = new XmlDocument();
            responseDocument.LoadXml(responseXml);

            // create new error xml document
            XmlElement errorOutputElement = CreateNewErrorXmlDoc();
            XmlDocument errorXmlDoc = errorOutputElement.OwnerDocument;

            // construct input data schema document if possible from link. This schema
            // allows us to traverse the span of the data while also allowing us to identify
            // where linked data fits in to the tree
            XmlDocument inputDataSchema;
            XmlNamespaceManager inputDataSchemaNsMgr;
            object schemaObject = stepEntry.GetField("InputDataNodeSchema");
            // Without a stored input-data schema both values stay null. GenerateInputDataNode
            // reads the schema's DocumentElement, so any ERROR entry then throws.
            if (schemaObject != null)
            {
                string inputDataNodeSchemaString = schemaObject.ToString();
                inputDataSchema = new XmlDocument();
                inputDataSchema.LoadXml(inputDataNodeSchemaString);
                inputDataSchemaNsMgr = new XmlNamespaceManager(inputDataSchema.NameTable);
                inputDataSchemaNsMgr.AddNamespace("xs", xsNamespaceURI);
            }
            else
            {
                inputDataSchema = null;
                inputDataSchemaNsMgr = null;
            }

            // grab the list of successful and unsuccessful operations
            XmlNodeList requestOperations = requestDocument.SelectNodes("./Request/Operations/Operation/Object");
            XmlNodeList responseOperations = responseDocument.SelectNodes("./Response/Operations/Operation/Object");

            // Request and response Objects are paired by position, so the counts must match. The
            // nth response Object is taken as the result of the nth request Object.
            if (requestOperations.Count != responseOperations.Count)
                throw new XmlGenerationException("The request document has a mismatched number of nodes to the response document");

            // iterate through the operations to generate error information
            System.Collections.IEnumerator requestOpEnum = requestOperations.GetEnumerator();
            foreach (XmlNode responseObjectNode in responseOperations)
            {
                // The request enumerator is advanced for every response Object, errors or not, so
                // the pairing stays aligned.
                requestOpEnum.MoveNext();

                XmlNode errorNode = responseObjectNode.FirstChild;

                // A response Object counts as failed only when its first child node is named
                // ERROR. An ERROR after other nodes, or after whitespace kept as a node, is not
                // detected.
                if (errorNode != null && errorNode.Name == "ERROR")
                {
                    XmlNode requestObjectNode = (XmlNode)requestOpEnum.Current;
                    XmlElement errorElement = errorXmlDoc.CreateElement("Error");

                    // iterate through error values in the response document and copy to error XML
                    foreach (XmlNode anErrorNode in errorNode.ChildNodes)
                    {
                        XmlNode importedNode = errorXmlDoc.ImportNode(anErrorNode, true);
                        errorElement.AppendChild(importedNode);
                    }

                    errorOutputElement.AppendChild(errorElement);

                    XmlNode inputDataNode = GenerateInputDataNode(requestObjectNode, errorXmlDoc, inputDataSchema, inputDataSchemaNsMgr);
                    errorElement.AppendChild(inputDataNode);
                }
            }

            return errorXmlDoc.OuterXml;
        }

        /// <summary>
        /// Returns the root element rather than the document, so callers reach the document through
        /// OwnerDocument. The declaration created here is never appended.
        /// </summary>
        static XmlElement CreateNewErrorXmlDoc()
        {
            XmlDocument errorXmlOutput = new XmlDocument();
            errorXmlOutput.CreateXmlDeclaration("1.0", "utf-8", "yes");
            XmlElement errorOutputElement = errorXmlOutput.CreateElement("ErrorOutput");
            errorXmlOutput.AppendChild(errorOutputElement);

            return errorOutputElement;
        }

        static XmlElement GenerateInputDataNode(XmlNode requestObjectNode, XmlDocument errorXmlDoc, XmlDocument inputDataSchema, XmlNamespaceManager inputDataSchemaNsmgr)
        {
            RequestObject theObject = new RequestObject(requestObjectNode);

            // construct the input data element
            XmlElement inputDataElement = errorXmlDoc.CreateElement("INPUTDATA");

            // The walk starts at the first child of the schema root, which is taken to be the
            // element that declares the input data.
            RecurseInputData(inputDataElement, theObject, inputDataSchema.DocumentElement.FirstChild, inputDataSchemaNsmgr);

            return inputDataElement;
        }

        static void RecurseInputData(XmlElement destinationElement, RequestObject requestObject, XmlNode inputDataSchemaNode, XmlNamespaceManager inputDataSchemaNsmgr)
        {
            XmlDocument destinationDocument = destinationElement.OwnerDocument;

            // grab the list of child elements from the input data schema
            XmlNodeList childNodes = inputDataSchemaNode.SelectNodes("./*/*/*", inputDataSchemaNsmgr);

            foreach (XmlNode childNode in childNodes)
            {
                // Object Nodes
                if (childNode.HasChildNodes && childNode.FirstChild.Name == "xs:complexType")
                {
                    RequestObject childRequestObject = FindChildRequestObjectInList(requestObject.Objects, childNode.Attributes.GetNamedItem("name").Value);

                    if (childRequestObject != null)
                    {
                        XmlElement childNodeElement = destinationDocument.CreateElement(childRequestObject.TargetObject);
                        RecurseInputData(childNodeElement, childRequestObject, childNode, inputDataSchemaNsmgr);
                        destinationElement.AppendChild(childNodeElement);
                    }
                }
                // Filter Nodes
                else if (FindPropertyInList(requestObject.FilterProperties, childNode.Attributes.GetNamedItem("name").Value) is FilterProperty filterProperty)
                {
                    XmlElement childNodeElement = destinationDocument.CreateElement(filterProperty.Name);
                    childNodeElement.InnerText = filterProperty.Value;
                    destinationElement.AppendChild(childNodeElement);
                }
                // Linked Nodes
                else if (FindPropertyInList(requestObject.LinkedProperties, childNode.Attributes.GetNamedItem("name").Value) is LinkedProperty linkedProperty)
                {
                    XmlElement childNodeElement = destinationDocument.CreateElement(linkedProperty.Name);
                    childNodeElement.InnerText = linkedProperty.Value;
                    destinationElement.AppendChild(childNodeElement);
                }
            }
        }

        /// <summary>
        /// Returns null when nothing matches, which makes the is-pattern in RecurseInputData fail
        /// and moves it on to the next kind of match. On duplicate names the first match wins.
        /// </summary>
        static FilterProperty? FindPropertyInList(IList<FilterProperty> list, string propertyName)
        {
            foreach (FilterProperty aProperty in list)
                if (aProperty.Name == propertyName)
                    return aProperty;

            return null;
        }

        static LinkedProperty? FindPropertyInList(IList<LinkedProperty> list, string propertyName)
        {
            foreach (LinkedProperty aProperty in list)
                if (aProperty.Name == propertyName)
                    return aProperty;

            return null;
        }

        static RequestObject FindChildRequestObjectInList(IList<RequestObject> list, string objectName)
        {
            foreach (RequestObject aRequestObject in list)
                if (aRequestObject.TargetObject == objectName)
                    return aRequestObject;

            return null;
        }
    }

    /// <summary>
    /// Contains information required at runtime for performing connector settings
    /// </summary>
    /// <seealso cref="ConnectorRuntime.SetupStepData"/>
    public class RuntimeStepData
    {
        /// <summary>
        /// Flag indicating whether a connector should execute in a Getter-like or Setter-like fashion.
        /// <para>This value reflects the IsMultipleTransactions property of all Operation nodes in the connector request XML</para>
        /// </summary>
        public bool IsMultipleTransactions;

        /// <summary>
        /// The name of the target object in the connector database as it should be populated in the request XML
        /// </summary>
        public string ObjectName;

        /// <summary>
        /// The connector operation as it should be populated in the request XML
        /// </summary>
        public string OperationName;

        /// <summary>
        /// The connection settings as they should be populated in the request XML.
        /// </summary>
        public ConnectionProperties ConnectionSettings;

        /// <summary>
        /// An empty property that will be used outside of the <see cref="ConnectorRuntime">connector runtime</see> flow by an <see cref="runtime flow handler">DefaultRuntimeFlowHandler</see>object.
        /// </summary>
        public string OutputVariable;

        /// <summary>
        /// Indicated whether the contained transformation XSLT is a free type template or an automapped template. A free type template allows the GenericXML
        /// connector and the automapper to be by-passed, allowing you to submit to connectors that have less generic XML database structures (such as
        /// business central's Web Service connector).
        /// <para>This value reflects the FreeTypeXSLT flag value in the design time settings</para>
        /// </summary>
        public bool IsFreeTypeXSLT;

        /// <summary>
        /// An XmlDocument containing the transformation XSLT document.
        /// </summary>
        public XmlDocument TransformationXML;

        /// <summary>
        /// An XmlDocument containing the Source XML document.
        /// </summary>
        public XmlDocument SourceXML;

        /// <summary>
        /// Internal to keep them out of the public surface. SetupStepData overwrites the empty
        /// lists with the stored lists, which may be null if the stored field is.
        /// </summary>
        internal List<MappingLink> MappingLinks;
        internal List<DynamicData> DynamicData;
        
        /// <summary>
        /// Indicates how to process nulls in a data set. Commonly this is fetched out of the step's tree dynamic data object
        /// prior to calling PerformRuntimeTranslation.
        /// </summary>
        /// <seealso cref="IntegrationToolSDK.NullProcessingOptions"/>
        public NullProcessingOptions NullProcessing;
    }

}
