using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.Resources;
using System.Xml;
using System.Xml.Schema;

namespace RALVANO.IntegrationToolSDK
{
    /// <summary>
    /// Tags each TreeNode with the mapping links.
    /// </summary>
    class XmlTreeNodeTag
    {
        private List<MappingLink> _mappingLinks = new List<MappingLink>();

        public List<MappingLink> MappingLinks
        {
            get
            {
                return _mappingLinks;
            }
        }
    }


    /// <summary>
    /// Defines the data source selected for mapping in the Trellis Mapper
    /// </summary>
    public enum DataSourceTypeValues
    {
        /// <summary>
        /// No data source
        /// </summary>
        NoDataSource = 0,
        /// <summary>
        /// Data source is current task
        /// </summary>
        TaskStepSource = 1,
        /// <summary>
        /// Datas source is custom schema, specified from calling application
        /// </summary>
        CustomSchemaSource = 2,
    }

    /// <summary>
    /// Defines how nulls are handled in mappings
    /// </summary>
    public enum NullProcessingOptions
    {
        /// <summary>
        /// Ignore nulls, do not pass value to destination
        /// </summary>
        IgnoreNulls = 0,
        /// <summary>
        /// Pass nulls as encountered, no processing performed
        /// </summary>
        PassNulls = 1,
        /// <summary>
        /// Pass nulls as empty, leaving destination in undefined state
        /// </summary>
        PassNullsAsEmpty = 2
    }

    /// <summary>
    /// Specifies how user can filter with regard to XML Schema load
    /// </summary>
    enum FilterSettings
    {
        /// <summary>
        /// No filtering -- entire schema is loaded
        /// </summary>
        NoFiltering = 0,
        /// <summary>
        /// All nodes are loaded, but filtering can be turned on and off manually
        /// </summary>
        SelectableFiltering = 1,
        /// <summary>
        /// Only loading from defined filter context is allowed
        /// </summary>
        FilterOnly = 2
    }

    /// <summary>
    /// Used to preserve dynamic data per-tree per node, so that when expanding nodes, the data is considered affirmatively, but unpopulated (a.k.a dynamic).
    /// </summary>
    [Serializable]
    class DynamicData
    {
        string _dynamicData;
        string _fullPath;


        /// <summary>
        /// Overrides the GetHashCode method for dynamic data.  Only the data is used and xpath is ignored.
        /// </summary>
        /// <returns>Corresponding hashcode for the dynamic data.</returns>
        public override int GetHashCode()
        {
            return _dynamicData.GetHashCode();
        }

        /// <summary>
        ///  Overrides the Equals method for dynamic data.  Both the data and the xpath are compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            // An exact type match is required, so subclasses never compare equal.
            if (obj != null && obj.GetType() == typeof(DynamicData))
            {
                if (((DynamicData)obj).Data == _dynamicData && _fullPath == ((DynamicData)obj).FullPath)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Gets the dynamic data per-tree node.
        /// </summary>
        public string Data
        {
            get
            {
                return _dynamicData;
            }
        }

        /// <summary>
        /// Gets the XPath per-tree node.
        /// </summary>
        public string FullPath
        {
            get
            {
                return _fullPath;
            }
        }

        /// <summary>
        /// Creates an instance if a dynamic data for a node.
        /// </summary>
        /// <param name="dynamicData">Dynamic data.</param>
        /// <param name="fullPath">XPath per-tree node.</param>
        public DynamicData(string dynamicData, string fullPath)
        {
            _dynamicData = dynamicData;
            _fullPath = fullPath;
        }
    }


    /// <summary>
    /// This class is used soley to intercept the TreeView message to detect when
    /// the tree view has scrolled out of view. When the tree view scrolls, it needs to
    /// redraw itself, including all the link lines attached to the tree view node.
    /// </summary>
    class XmlTreeView : TreeView
    {
        /// <summary>
        /// Win32 message values for vertical scroll and mouse wheel.
        /// </summary>
        const int WM_VSCROLL = 277;
        const int WM_MOUSEWHEEL = 522;


        protected override void WndProc(ref Message m)
        {
            // The base handler runs first, so the tree has already scrolled when the link lines
            // are recomputed from the new node bounds.
            base.WndProc(ref m);
            if (m.Msg == WM_VSCROLL || m.Msg == WM_MOUSEWHEEL)
            {
                if (this != null && !this.IsDisposed && this.Parent != null)
                {
                    (this.Parent.Parent.Parent as XMLtoXMLMapperControl).RecalculateAllLinkLines();
                    // The parent is repainted because the link lines are drawn across it, not
                    // inside the tree.
                    this.Parent.Refresh();
                }
            }
        }
    }

    public class XmlUtils
    {
        public static XmlSchema XmlSchemaFromString(string xmlString)
        {
            StringReader sr = new StringReader(xmlString);
            // Each schema warning or error is shown to the user in a message box instead of being
            // thrown.
            return XmlSchema.Read(sr, new ValidationEventHandler(ValidationCallback));
        }

        public static string StringFromXmlSchema(XmlSchema xmlSchema)
        {
            StringWriter sw = new StringWriter();
            xmlSchema.Write(sw);
            return sw.ToString();
        }

        public static XmlDocument XmlDocFromXmlSchema(XmlSchema xmlSchema)
        {
            string xmlDocStr = StringFromXmlSchema(xmlSchema);
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xmlDocStr);
            return xmlDoc;
        }

        public static XmlSchema XmlSchemaFromXmlDoc(XmlDocument xmlSchemaDoc)
        {
            StringReader sr = new StringReader(xmlSchemaDoc.OuterXml);
            // With no handler, schema errors are thrown as exceptions rather than reported.
            XmlSchema xmlSchema = XmlSchema.Read(sr, null);
            return xmlSchema;
        }

        /// <summary>
        /// Turns the schema into an example document, infers a fresh hierarchical schema from it,
        /// then puts back the minOccurs and maxOccurs values, which inference does not reproduce
        /// from a single example.
        /// </summary>
        public static XmlSchema CreateHierarchicalSchema(XmlSchema xmlSchema)
        {
            SchemaUtils su = new SchemaUtils();
            string schemaExampleXml = su.CreateTreeExampleXMLPreservingMinAndMaxOccurs(xmlSchema);
            XmlDocument schemaExampleXmlDoc = new XmlDocument();
            schemaExampleXmlDoc.LoadXml(schemaExampleXml);
            XmlSchemaInference xmlSchemaInference = new XmlSchemaInference();
            StringReader sr = new StringReader(schemaExampleXmlDoc.OuterXml);
            XmlTextReader xr = new XmlTextReader(sr);
            // External resolution is turned off, so inference works only on the in-memory example.
            xr.XmlResolver = null;
            XmlSchemaSet xmlSchemaSet = xmlSchemaInference.InferSchema(xr);
            System.Collections.IEnumerator xseEnumerator = xmlSchemaSet.Schemas().GetEnumerator();
            // Only the first schema of the inferred set is used.
            xseEnumerator.MoveNext();
            XmlSchema hierarchicalSchemaSansOccursLimits = xseEnumerator.Current as XmlSchema;

            XmlSchema hierarchicalSchema = XmlUtils.XmlSchemaFromXmlDoc( 
                    su.RestorePreservedAttributesInInferredSchema(
                    XmlUtils.XmlDocFromXmlSchema(hierarchicalSchemaSansOccursLimits)));

            return hierarchicalSchema;
        }


        private static void ValidationCallback(object sender, ValidationEventArgs args)
        {
            MessageBox.Show(args.Message);
        }
    }

    public delegate void FreeTypeChangedEventHandler(object sender, EventArgs e);
    public delegate void SelectedSourceChangedEventHandler(object sender, EventArgs e);
    public delegate void TabChangedEventHandler(object sender, EventArgs e);


    /// <summary>
    /// This event is raised when a user requests the schema to be re-loaded
    /// </summary>
    public delegate void SchemaRefreshedEventHandler(object sender, EventArgs e);




    /// <summary>
    /// Defines an interface to support loading custom data into Xml Treeviews.
    /// </summary>
    public interface IXmlTranslationCallback
    {
        /// <summary>
        /// Returns true when the callback has handled the given nodes for the supplied object.
        /// </summary>
        bool ProcessDynamicData(XmlNodeList objectNodes, object aObject);
    }

}
