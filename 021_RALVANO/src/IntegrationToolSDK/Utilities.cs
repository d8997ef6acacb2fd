using System;
using System.Windows.Forms;
using System.Xml.Xsl;


namespace RALVANO.IntegrationToolSDK
{
    /// <summary>
    /// These utilities methods can be used be the ToolSDK
    /// </summary>
    public class Utilities
    {
        

        #region TreeView-Search


        /// <summary>
        /// non-recursively retrieves node by path, of slash-separated node names
        /// </summary>
        /// <param name="treeViewToSearch"></param>
        /// <param name="sPath"></param>
        /// <returns></returns>
        internal static System.Windows.Forms.TreeNode FindNodeFromPath(System.Windows.Forms.TreeView treeViewToSearch, string sPath)
        {
            // A FullPath has this format:  "item\\item\\item"  so split the string to get each item.
            string[] pathArray = sPath.Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);
            System.Windows.Forms.TreeNode currentNode = null;

            // go through the tree level by level
            foreach (string node in pathArray)
            {
                if (currentNode == null)
                {
                    // The TreeNodeCollection string indexer looks nodes up by Name (key), not by
                    // Text, and returns null when nothing matches, which ends the walk.
                    currentNode = treeViewToSearch.Nodes[node];
                }
                else
                {
                    currentNode = currentNode.Nodes[node];
                }
                // A missing segment makes the method return null, not the deepest node that was
                // found.
                if (currentNode == null) // exit when we cant find an item
                    break;
            }
            return currentNode;
        }


        #endregion

        #region DynamicData

        /// <summary>
        /// Use to determine what type of dynamic data has been used
        /// </summary>
        /// <param name="markerText">The value of the dynamic psuedo-variable</param>
        /// <returns>The dynamic data type or unknown</returns>
        public static DynamicDataType GetDynamicDataType(string markerText)
        {
            // Prefixes are compared ordinally, so "{=Eval(System.Formulas(" and "{=Eval(Formulas("
            // cannot shadow each other.
            if (markerText.StartsWith("{=Variables("))//Variables belonging to current task
            {
                return DynamicDataType.TaskVariable; 
            }
            if (markerText.StartsWith("{=Eval(System.Formulas("))//Global formulas
            {
                return DynamicDataType.GlobalFormula; 
            }
            if (markerText.StartsWith("{=Eval(Formulas("))//Formulas belonging to current task
            {
                return DynamicDataType.TaskFormula; 
            }
            if (markerText.StartsWith("{=System.Variables("))//Global variables
            {
                return DynamicDataType.GlobalVariable; 
            }
            //Otherwise we don't know what type of dynamic data this is and who owns it
            return DynamicDataType.Unknown;
        }

        /// <summary>
        /// Used to represent the types of dynamic data available
        /// </summary>
        public enum DynamicDataType
        {
            /// <summary>
            /// We don't know about this variable or formula
            /// </summary>
            Unknown,
            /// <summary>
            /// Not dynamic data (the same value as Unknown)
            /// </summary>
            None = Unknown,
            
            /// <summary>
            /// System.Variables
            /// </summary>
            GlobalVariable,
            /// <summary>
            /// System.Formulas
            /// </summary>
            GlobalFormula,
            /// <summary>
            /// Variables
            /// </summary>
            TaskVariable,
            /// <summary>
            /// Formulas
            /// </summary>
            TaskFormula
        }

        #endregion
    }
}
