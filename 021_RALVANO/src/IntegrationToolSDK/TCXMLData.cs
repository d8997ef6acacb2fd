using System;
using System.Collections.Generic;
using RALVANO.StrongTypes;
using System.Xml;

namespace RALVANO.IntegrationToolSDK
{
    [Serializable]
    public class TCXMLData : ICustomData
    {
        /// <summary>
        /// This Guid identifies the custom object type to the host; changing it breaks the link to
        /// data already stored under the old id.
        /// </summary>
        public static Guid CustomObjectInformationTypeId = new Guid("A9777EF8-B96B-4536-A292-6BFE6F60492B");
        public static string CustomObjectInformationTypeName = "XmlData";
        
        /// <summary>
        /// Return the XSD and Xml data for this object
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns>string values of the objects in XML</returns>
        public static object GetConfigField(string fieldName, IStoreEntry stepEntry)
        {
            object oXmlDoc;
            XmlDocument oDoc;

            // Unrecognised field names fall through the switch and return an empty string, not
            // null.
            switch (fieldName)
            {
                case "XSD Schema":
                case "XSD_Schema_Response":
                    
                    // OutputSchema is preferred and DestinationSchema is the fallback; if both are
                    // missing, ToString on null throws.
                    oXmlDoc = stepEntry.GetField("OutputSchema");
                    
                    if (oXmlDoc == null)
                    {
                        oXmlDoc = stepEntry.GetField("DestinationSchema");
                    }
                    
                    string sXml = oXmlDoc.ToString();
                    
                    oDoc = new XmlDocument();
                    
                    // LoadXml throws XmlException if the stored schema text is not well-formed
                    // XML.
                    oDoc.LoadXml(sXml);
                    
                    // The response schema is the stored schema merged with the object schema, not
                    // the stored schema alone.
                    XmlDocument oResultSchema = ConnectorConfigForm.MergeObjectSchemaIntoResponseSchema(oDoc); //Merge current schema TCMergedSchema

                    return oResultSchema.OuterXml;                    

                case "XSD_Schema_OutputData":

                    oXmlDoc = stepEntry.GetField("OutputSchema");
                    
                    if (oXmlDoc == null)
                    {
                        oXmlDoc = stepEntry.GetField("DestinationSchema");
                    }

                    string sXmlOutputData = oXmlDoc.ToString();
                    
                    XmlDocument oDocOutputData = new XmlDocument();
                    
                    oDocOutputData.LoadXml(sXmlOutputData);

                    XmlDocument oOutputDataResult = ConnectorConfigForm.GetDataOutputSchema(oDocOutputData);

                    return oOutputDataResult.OuterXml;
                    
                case "XSD_Schema_ErrorData":
                    
                    // When an input node schema is stored, the error schema is built from it alone
                    // and the tree mappings are not consulted.
                    object oInputSchema = stepEntry.GetField("InputDataNodeSchema");
                    
                    XmlDocument oErrorResult;
                    
                    if (oInputSchema != null)
                    {
                        //Oracle/Peoplesoft equals are inputSchema,  Salesforce enttitySchema...which doesnt exist at design time. for the sample template its always the onQuery event.

                        string sInputSchema = oInputSchema.ToString();

                        XmlDocument oInputSchemaDoc = new XmlDocument();

                        oInputSchemaDoc.LoadXml(sInputSchema);

                        oErrorResult= ConnectorConfigForm.GetErrorOutputSchema(oInputSchemaDoc);
                        
                    }
                    else
                    {
                        
                        oXmlDoc = stepEntry.GetField("OutputSchema");
                        
                        if (oXmlDoc == null)
                        {
                            oXmlDoc = stepEntry.GetField("DestinationSchema");
                        }

                        // The "as" cast yields null when TreeMappings is missing or is not a
                        // List<MappingLink>, and that null is passed on as is.
                        List<MappingLink> oInputLinks = stepEntry.GetField("TreeMappings") as List<MappingLink>;   
                        
                        string sXmlErrorData = oXmlDoc.ToString();
                        
                        XmlDocument oDocErrorData = new XmlDocument();
                        
                        oDocErrorData.LoadXml(sXmlErrorData);

                        oErrorResult= ConnectorConfigForm.GetErrorOutputSchema(oDocErrorData, oInputLinks);

                    }

                    return oErrorResult.OuterXml;
            }
                        
            return "";
            
        }
        
        /// <summary>
        /// Add XmlData Source Objects
        /// </summary>
        /// <param name="objectsList"></param>
        public static void AddXMLOutputObjects(IExposedObjectsList objectsList)
        {
            AddXMLOutputObjects(objectsList, false);
        }
        
        /// <summary>
        /// Add XmlData Source Objects with a flag
        /// </summary>
        /// <param name="objectsList"></param>
        /// <param name="includeResponse">Flag to include the response data</param>
        public static void AddXMLOutputObjects(IExposedObjectsList objectsList, bool includeResponse)
        {
            //Add output from the tool
            objectsList.AddObject(ObjectType.Source, "OutputData", "Output Data");
            // Error Data is always exposed; Response is exposed only when the caller asks for it.
            objectsList.AddObject(ObjectType.Source, "ErrorData", "Error Data");
            if(includeResponse)
            {
                objectsList.AddObject(ObjectType.Source, "Response", "Reponse Data");                
            }
        }
        
        #region ToolSDK DispatchCall Functions

        string _outputXML = "";

        /// <summary>
        /// This is the dispatch function of the Integration Tool SDK.
        /// All parameters are passed into this function as strings and are returned as strings.
        /// </summary>
        /// <param name="callName">The name of the field/call that is being called from within the host</param>
        /// <param name="inParams">The parameters that are passed to the fields/call by the host</param>
        /// <returns></returns>
        public object[] DispatchCall(string callName, object[] inParams)
        {
            // Only the "XML Data" call is answered, with a one-element array holding the current
            // output XML; any other call name returns null.
            object[] returnChar = new object[1];

            if (callName == "XML Data")
            {
                returnChar[0] = _outputXML;
                return returnChar;
            }
            return null;
        }

        #endregion

        #region ToolSDK Methods

        /// <summary>
        /// XML Data is passed into the results from the executed source command.
        /// </summary>
        public string OutputXML
        {
            get { return _outputXML; }
            set { _outputXML = value; }
        }

        #endregion
    }
}
