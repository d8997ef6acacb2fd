/*
 * Exercises the schema tooling and the XML-to-XML mapper control. The first two tests build or
 * read an XSD and check what the generator, the example-XML builders and the hierarchical-schema
 * builder produce. The other two reach the non-public mapper control through reflection with Call,
 * Tree and Doc. They load its source and destination trees, link or drop nodes, and read back its
 * links, generated XSLT and variable list. OrderSchema is shared, and Read parses it afresh for
 * each use.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using RALVANO.IntegrationToolSDK;
using RALVANO.SchemaGenerator;
using Xunit;

public class SdkTests
{
    [Fact]
    public void SchemaFileGeneratorWritesTheCatalogueAndOneSchemaPerObject()
    {
        // A GUID in N format (32 hex digits, no hyphens) gives each run its own folder; the
        // finally block deletes it recursively even when an assertion fails.
        string dir = Path.Combine(Path.GetTempPath(), "itsdk-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        try
        {
            SchemaFileGenerator generator = new SchemaFileGenerator();
            SchemaObject customer = generator.AddObject("Customer", "Customers");
            customer.AddOperation(new Operation("create", "Create", "NoFiltering", ""));
            customer.AddProperty(new Property("Id", "Customer id", "string", "True", "True"));
            customer.AddProperty(new Property("Name", "Name", "string"));

            generator.SaveSchemaFiles(dir);

            XmlDocument catalogue = new XmlDocument();
            catalogue.Load(Path.Combine(dir, "availableobjects.xml"));
            // The XPath needs one AvailableObject matching both the name and the friendly name,
            // then reads the Name of its first allowed operation.
            Assert.Equal("create", catalogue.SelectSingleNode("/AvailableObjects/AvailableObject[@Name='Customer' and @FriendlyName='Customers']/AllowedOperations/Operation/@Name").Value);
            XmlSchema schema;
            using (XmlReader reader = XmlReader.Create(Path.Combine(dir, "Customer.xsd")))
                schema = XmlSchema.Read(reader, null);
            // The Customer element is expected to be the schema's first item.
            Assert.Equal("Customer", ((XmlSchemaElement)schema.Items[0]).Name);
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }

    /// <summary>
    /// Id carries Required and FriendlyName in the urn:tc namespace; Line is optional and
    /// repeatable and nests a Qty element.
    /// </summary>
    private const string OrderSchema =
        "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\" xmlns:tc=\"urn:tc\">" +
        "<xs:element name=\"Order\"><xs:complexType><xs:sequence>" +
        "<xs:element name=\"Id\" type=\"xs:string\" tc:Required=\"True\" tc:FriendlyName=\"Order id\" />" +
        "<xs:element name=\"Line\" minOccurs=\"0\" maxOccurs=\"unbounded\"><xs:complexType><xs:sequence><xs:element name=\"Qty\" type=\"xs:int\" /></xs:sequence></xs:complexType></xs:element>" +
        "</xs:sequence></xs:complexType></xs:element></xs:schema>";

    /// <summary>
    /// With a null validation handler, XmlSchema.Read throws on schema errors instead of reporting
    /// them.
    /// </summary>
    private static XmlSchema Read(string xsd)
    {
        using (StringReader reader = new StringReader(xsd))
            return XmlSchema.Read(reader, null);
    }

    [Fact]
    public void TreeExampleCarriesTheExtensionAttributesAndTheHierarchicalSchemaKeepsOccurs()
    {
        XmlDocument tree = new XmlDocument();
        tree.LoadXml(new SchemaUtils().CreateTreeExampleXML(Read(OrderSchema)));
        // The tree example copies the urn:tc attributes onto the element without their namespace,
        // as the unprefixed XPath shows.
        Assert.Equal("True", tree.SelectSingleNode("/Order/Id/@Required").Value);
        Assert.Equal("Order id", tree.SelectSingleNode("/Order/Id/@FriendlyName").Value);
        Assert.NotNull(tree.SelectSingleNode("/Order/Line/Qty"));

        XmlDocument plain = new XmlDocument();
        plain.LoadXml(new SchemaUtils().CreateExampleXML(Read(OrderSchema)));
        // The plain example leaves Id with no attributes at all.
        Assert.Equal(0, plain.SelectSingleNode("/Order/Id").Attributes.Count);

        XmlDocument hierarchical = XmlUtils.XmlDocFromXmlSchema(XmlUtils.CreateHierarchicalSchema(Read(OrderSchema)));
        // The schema's elements are in the XSD namespace, so XPath can match them only through a
        // registered xs prefix.
        XmlNamespaceManager ns = new XmlNamespaceManager(hierarchical.NameTable);
        ns.AddNamespace("xs", XmlSchema.Namespace);
        XmlElement line = (XmlElement)hierarchical.SelectSingleNode("//xs:element[@name='Line']", ns);
        // Line keeps its occurs bounds and its inline complex type; Qty, a simply typed leaf, must
        // have no children.
        Assert.Equal("0", line.GetAttribute("minOccurs"));
        Assert.Equal("unbounded", line.GetAttribute("maxOccurs"));
        Assert.Equal("xs:complexType", line.FirstChild.Name);
        XmlElement qty = (XmlElement)hierarchical.SelectSingleNode("//xs:element[@name='Qty']", ns);
        Assert.False(qty.HasChildNodes);
    }

    /// <summary>
    /// Looks up an instance method by name, public or not. An overloaded name makes GetMethod
    /// throw, a missing one returns null, and exceptions thrown inside the method arrive wrapped in
    /// TargetInvocationException.
    /// </summary>
    private static object Call(object o, string name, params object[] args)
    {
        return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(o, args);
    }

    private static TreeView Tree(object mapper, string name)
    {
        // Reads a private field by its name and casts it, so a renamed field fails here.
        return (TreeView)mapper.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mapper);
    }

    private static XmlDocument Doc(string xml)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xml);
        return doc;
    }

    [Fact]
    public void AutoLinkingTwoSourceBranchesOntoOneDestinationBranchLinksEachDestinationNodeOnce()
    {
        // The type is looked up by full name in the assembly that holds SchemaUtils; passing true
        // allows a non-public constructor.
        object mapper = Activator.CreateInstance(typeof(SchemaUtils).Assembly.GetType("RALVANO.IntegrationToolSDK.XMLtoXMLMapperControl"), true);
        // The source has two Name leaves under different branches, and the destination has one
        // Name; the last two arguments are passed as null.
        Call(mapper, "InitializeControl", Doc("<Order><Billing><Name /></Billing><Shipping><Name /></Shipping></Order>"), Doc("<Customer><Name /></Customer>"), null, null);
        mapper.GetType().GetProperty("OutputDataSchema").SetValue(mapper, Read(
            "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"><xs:element name=\"Customer\"><xs:complexType><xs:sequence>" +
            "<xs:element name=\"Name\" type=\"xs:string\" /></xs:sequence></xs:complexType></xs:element></xs:schema>"));
        // The Nodes indexer finds a child by its key, which here is the element name.
        TreeNode order = Tree(mapper, "sourceTree").Nodes["Order"];
        TreeNode customer = Tree(mapper, "destinationTree").Nodes["Customer"];

        // Both branches are linked onto the same Customer node, Billing first. The second call is
        // expected to find Customer/Name already linked and add nothing, leaving one link, and the
        // XSLT is expected to select from Billing.
        Call(mapper, "AutoLinkChildren", order.Nodes["Billing"], customer, false);
        Call(mapper, "AutoLinkChildren", order.Nodes["Shipping"], customer, false);

        Assert.Equal(1, ((System.Collections.IList)mapper.GetType().GetProperty("MappingLinks").GetValue(mapper)).Count);
        Assert.Contains("select=\"./Billing\"", (string)Call(mapper, "GenerateXSLT"));
    }

    [Fact]
    public void AVariableDroppedUnderANodeWithAFriendlyNameIsKeptOnReload()
    {
        object mapper = Activator.CreateInstance(typeof(SchemaUtils).Assembly.GetType("RALVANO.IntegrationToolSDK.XMLtoXMLMapperControl"), true);
        XmlDocument source = Doc("<Orders FriendlyName=\"All orders\"><Order Key=\"True\"><Customer /></Order></Orders>");
        // The control is hosted in a shown form and messages are pumped, so the expanded tree has
        // node bounds to compute the drop point from.
        using (Form form = new Form())
        {
            form.Controls.Add((Control)mapper);
            form.Show();
            Call(mapper, "InitializeControl", source, Doc("<Customer><Name /></Customer>"), null, null);
            TreeView sourceTree = Tree(mapper, "sourceTree");
            TreeNode order = sourceTree.Nodes["Orders"].Nodes["Order"];
            sourceTree.ExpandAll();
            Application.DoEvents();
            // DragEventArgs takes screen coordinates, so a point two pixels into the Order row, at
            // half its height, is converted from the tree's client coordinates.
            System.Drawing.Point at = sourceTree.PointToScreen(new System.Drawing.Point(order.Bounds.X + 2, order.Bounds.Y + order.Bounds.Height / 2));
            string marker = "{=Variables(\"Qty\")}";
            // The drop handler is called directly, with the marker as text data, no key state, and
            // Copy as both the allowed and the chosen effect.
            Call(mapper, "sourceTree_DragDrop", sourceTree, new DragEventArgs(new System.Windows.Forms.DataObject(DataFormats.Text, marker), 0, at.X, at.Y, DragDropEffects.Copy, DragDropEffects.Copy));
            Assert.True(order.Nodes.ContainsKey(marker));

            // Reloading the same source document must rebuild the tree with the dropped variable
            // still under Order, and must keep a single DynamicDataList entry rather than adding
            // it again.
            mapper.GetType().GetMethod("SetSourceTreeXML").Invoke(mapper, new object[] { source });

            Assert.True(sourceTree.Nodes["Orders"].Nodes["Order"].Nodes.ContainsKey(marker));
            Assert.Equal(1, ((System.Collections.IList)mapper.GetType().GetProperty("DynamicDataList").GetValue(mapper)).Count);
        }
    }
}
