/*
 * Static helpers for the editor and for request handling: a tree-view path lookup, text rewrites
 * in request XML, small name and content tests, and a setting read from the registry. The methods
 * share no state and can be called in any order. The XML rewrites take the request by ref and
 * replace it with the reserialised document.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Windows.Forms;
using System.Xml;
using RALVANO.StrongTypes;
using Tool.Shared.Localization;

namespace Tool
{
    class Utilities
    {
        public const string encKey = "<ENCRYPTION_KEY>";
        //registry
        public const string TOOL_PARAMETERS_KEY = @"SOFTWARE\Allador Software\TaskCentre\Providers\{B30672F2-176C-4F71-A35E-8C50A99BE230}\parameters\";
        /// <summary>
        /// Example: "Root\\Child" splits into Root and Child, and the result is the node keyed
        /// Child under the node keyed Root. The Nodes[key] indexer matches on node Name, not Text.
        /// An empty path returns null.
        /// </summary>
        internal static TreeNode FindNodeFromPath(TreeView treeViewToSearch, string sPath)
        {
            string[] aFullPath = sPath.Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);
            TreeNode oNode = null;
            foreach (string sNode in aFullPath)
            {
                if (oNode == null)
                {
                    oNode = treeViewToSearch.Nodes[sNode];
                }
                else
                {
                    oNode = oNode.Nodes[sNode];
                }

            }
            return oNode;
        }

        /// <summary>
        /// Sets the text of every SessionID element anywhere in the document. A null or empty ID
        /// leaves requestXML untouched. The string is replaced by OuterXml only when at least one
        /// SessionID element exists.
        /// </summary>
        public static void UpdateSessionIDInRequest(string newSessionId, ref string requestXML)
        {
            //Check if we need to add a session id to the request
            if (newSessionId != null && newSessionId != "")
            {
                XmlDocument request = new XmlDocument();
                request.LoadXml(requestXML);

                XmlNodeList sessionID = request.SelectNodes("//SessionID");
                foreach (XmlNode n in sessionID)
                {
                    if (n != null)
                    {
                        n.InnerText = newSessionId;
                        requestXML = request.OuterXml;
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as UpdateSessionIDInRequest, applied to every Object element.
        /// </summary>
        public static void UpdateSchemaRequest(string objectName, ref string requestXML)
        {
            //Check if we need to set the object name in the request
            if (objectName != null && objectName != "")
            {
                XmlDocument request = new XmlDocument();
                request.LoadXml(requestXML);

                XmlNodeList objectNode = request.SelectNodes("//Object");
                foreach (XmlNode n in objectNode)
                {
                    if (n != null)
                    {
                        n.InnerText = objectName;
                        requestXML = request.OuterXml;
                    }
                }
            }
        }


        public static bool IsDraggedData(string sData)
        {
            // Plain case-sensitive substring tests.
            if (sData.Contains("=Variable") || sData.Contains("Formulas"))
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Linear scan for an exact, case-sensitive name match that stops at the first match.
        /// </summary>
        public static bool ColumnExists(List<IColumn> lstColumns, string sName)
        {
            bool bReturn = false;

            foreach (Column sCol in lstColumns)
            {
                if (sCol.Name == sName)
                {
                    bReturn = true;
                    break;
                }
            }

            return bReturn;
        }

        public static List<string> GetObjects(XmlElement oObject)
        {
            List<string> lObjectNames = new List<string>();

            // The leading // makes the XPath search the whole owner document rather than only
            // oObject. The result holds the name of every element that has a direct row child, in
            // document order, duplicates included.
            XmlNodeList oNodeList = oObject.SelectNodes("//*[row]");

            foreach (XmlNode oNode in oNodeList)
            {
                lObjectNames.Add(oNode.Name);
            }

            return lObjectNames;
        }

        public static string GetWebServiceErrorText(WebException ex)
        {
            string sReturn = "An Error occured when contacting the Web Service";
            // Only NameResolutionFailure gets the specific message; every other status gets the
            // generic text.
            if (ex.Status == WebExceptionStatus.NameResolutionFailure)
            {
                sReturn = @"Unable to contact web service. Check web service settings.";
            }

            return sReturn;
        }

        /// <summary>
        /// Returns 2 when the key or the value is absent. A value that is present but not an
        /// integer makes TryParse set value to 0, so the result is then 0, not 2.
        /// </summary>
        public static int GetMaximumRecurrenceLevel()
        {
            int value = 2;
            string key = @"SOFTWARE\Allador Software\TaskCentre\Providers\{B30672F2-176C-4F71-A35E-8C50A99BE230}\";

            using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(key, false))
            {
                if (registryKey != null)
                {
                    var recurrenceLevel = registryKey.GetValue("MaximumRecurrenceLevel");
                    if (recurrenceLevel != null)
                    {
                        int.TryParse(recurrenceLevel.ToString(), out value);
                    }
                }
            }
            return value;
        }
    }
}
