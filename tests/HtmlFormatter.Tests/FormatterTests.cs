/*
 * Runs the formatter step end to end through Host. Each test saves a ToolData configuration into a
 * step entry, runs the step with named inputs and checks the HTML documents that come back. The
 * tests cover grouping recordset rows into documents, rows from XML sources, the error for a
 * marker that names no node, and a designer session. In that session the form is driven through
 * its controls, the template is saved and its compiled assembly is stored, and the stored step is
 * then run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MelvitoData;
using MinoFen;
using RALVANO.StrongTypes;
using Xunit;

namespace HtmlFormatter.Tests
{
    public class FormatterTests
    {
        /// <summary>
        /// The row marker makes the tr repeat for each row of node "orders".
        /// </summary>
        private const string OrdersTemplate =
            "<!DOCTYPE html><html><body><table><tr class=\"-bpa-fah-row-orders\"><td>{{Customer}}</td><td>{{Item}}</td></tr></table></body></html>";

        /// <summary>
        /// The "orders" node is the document generator, and the map binds the input property
        /// "Orders" to the "orders" data source.
        /// </summary>
        private static ToolData OrdersTool(string html)
        {
            var node = Host.Node("orders", "orders", null, "Customer", "Item");
            // Splitting on changes in Customer lets rows with one customer share a document.
            node.GenerationOption = DocumentGenerationOption.WhenColumnsChange;
            node.GenerationColumns.Add("Customer");
            return new ToolData
            {
                Html = html,
                Root = new NodeData { Id = "root", Children = { node } },
                Generator = "orders",
                DataSources = { Host.Source("orders", DataSourceKind.Recordset, null, "Customer", "Item") },
                Map = new MapData { Items = { new MapItemData { Property = "Orders", DataSource = "orders" } } },
                TaskFail = FailOptions.Fail,
            };
        }

        /// <summary>
        /// Three rows, with Alice's two rows next to each other and Bob's last.
        /// </summary>
        private static TestRecordset Orders() => new TestRecordset(
            new[] { "Customer", "Item" }, new[] { ColumnType.Char, ColumnType.Char },
            new object[] { "Alice", "apple" }, new object[] { "Alice", "pear" }, new object[] { "Bob", "plum" });

        [Fact]
        public void RecordsetRows_GroupedByCustomer_GiveOneDocumentPerGroup()
        {
            var session = Host.NewSession();
            Host.Configure(session, "Step1", OrdersTool(OrdersTemplate));

            var docs = Host.Run(session, "Step1", new Dictionary<string, object> { { "Orders", Orders() } }, new ToolHost.ConsoleLogger(Console.Out));

            // Worked result: Alice, Alice, Bob makes two documents, the first with apple and pear
            // and the second with only Bob's plum.
            Assert.Equal(2, docs.Count);
            Assert.Contains("<td>apple</td>", docs[0]);
            Assert.Contains("<td>pear</td>", docs[0]);
            Assert.DoesNotContain("plum", docs[0]);
            Assert.Contains("<td>Bob</td><td>plum</td>", docs[1]);
            Assert.DoesNotContain("Alice", docs[1]);
        }

        [Fact]
        public void XmlSource_RowsGoIntoTheDocumentTable()
        {
            var session = Host.NewSession();
            // No Generator is set here, and the test expects every XML row in one document.
            Host.Configure(session, "Step1", new ToolData
            {
                Html = "<html><body><table><tr class=\"-bpa-fah-row-lines\"><td>{{Item}}</td></tr></table></body></html>",
                Root = new NodeData { Id = "root", Children = { Host.Node("lines", "xml", "/Orders/Order", "Item") } },
                DataSources = { Host.Source("xml", DataSourceKind.Xml, "/Orders/Order", "Item") },
                Map = new MapData { Items = { new MapItemData { Property = "Lines", DataSource = "xml" } } },
            });
            var xml = "<Orders><Order><Item>apple</Item></Order><Order><Item>plum</Item></Order></Orders>";

            // The XML is passed in under the mapped property name "Lines".
            var docs = Host.Run(session, "Step1", new Dictionary<string, object> { { "Lines", new ToolHost.XmlDataObject(xml) } }, new ToolHost.ConsoleLogger(Console.Out));

            Assert.Single(docs);
            Assert.Contains("<tr><td>apple</td></tr><tr><td>plum</td></tr>", docs[0]);
        }

        [Fact]
        public void MarkerNamingNoNode_FailsWithTheToolsError()
        {
            var session = Host.NewSession();
            // The marker now names "missing", which matches no node in the structure.
            Host.Configure(session, "Step1", OrdersTool(OrdersTemplate.Replace("-bpa-fah-row-orders", "-bpa-fah-row-missing")));
            var logger = new ToolHost.ConsoleLogger(Console.Out);

            // The exception type is left open, and the message is searched in ToString so an inner
            // exception also counts.
            var ex = Assert.ThrowsAny<Exception>(() => Host.Run(session, "Step1", new Dictionary<string, object> { { "Orders", Orders() } }, logger));

            Assert.Contains("Node not found: missing", ex.ToString());
            // Besides throwing, the step must also write the same message to the logger.
            Assert.Contains(logger.Entries, e => e.Contains("Node not found: missing"));
        }

        [Fact]
        public void Designer_SavesTemplateAndCompilesItIntoTheStep()
        {
            var session = Host.NewSession();
            var sources = new ToolHost.MappableObjects();
            // The mapped name "Read - XmlData" used at the end comes from this source's step and
            // output names; Xsd gives the designer its structure.
            sources.Add(new ToolHost.MappableObject("Read", "XmlData", Xsd, ObjectType.DocumentOutput));

            // EditStep opens the designer and passes the form to the callback, which drives
            // controls found by name or text before OK closes it.
            var result = session.EditStep("Step1", true, sources, form =>
            {
                var sourceTree = All(form).OfType<TreeView>().Single(e => e.Name == "sources");
                // Selects the first child of the first top-level source so that "Add Node" has
                // something to add.
                sourceTree.SelectedNode = sourceTree.Nodes[0].Nodes[0];
                Button(form, "Add Node").PerformClick();
                var structure = All(form).OfType<TreeView>().Single(e => e.Name == "viewsTree");
                // Selects the node just added, so the table is inserted for that node.
                structure.SelectedNode = structure.Nodes[0].Nodes[0];
                var template = All(form).OfType<TextBox>().Single(e => e.Name == "template");
                template.Text = "<html><body></body></html>";
                // The caret goes just before </body>, so Insert Table puts the table inside the
                // body.
                template.SelectionStart = template.Text.IndexOf("</body>");
                Button(form, "Insert Table").PerformClick();
                Button(form, "OK").PerformClick();
            });

            Assert.Equal(DialogResult.OK, result);
            var step = session.StepEntry("Step1");
            // The saved Html holds the {{Item}} placeholder, and the compiled assembly is kept as
            // bytes in the "Assembly" field.
            Assert.Contains("{{Item}}", (string)step.GetField("Html"));
            var assembly = System.Reflection.Assembly.Load((byte[])step.GetField("Assembly"));
            Assert.NotNull(assembly.GetType("MelvitoTemplateInstance.Template"));

            // The saved step runs on the mapped source with the stored assembly.
            var xml = "<Orders><Order><Customer>Alice</Customer><Item>apple</Item></Order></Orders>";
            var docs = Host.Run(session, "Step1", new Dictionary<string, object> { { "Read - XmlData", new ToolHost.XmlDataObject(xml) } }, new ToolHost.ConsoleLogger(Console.Out));
            Assert.Contains("<td>Alice</td><td>apple</td>", Assert.Single(docs));
        }

        private const string Xsd =
            "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"><xs:element name=\"Orders\"><xs:complexType><xs:sequence>" +
            "<xs:element name=\"Order\" maxOccurs=\"unbounded\"><xs:complexType><xs:sequence>" +
            "<xs:element name=\"Customer\" type=\"xs:string\"/><xs:element name=\"Item\" type=\"xs:string\"/>" +
            "</xs:sequence></xs:complexType></xs:element></xs:sequence></xs:complexType></xs:element></xs:schema>";

        /// <summary>
        /// Depth-first walk that yields each control and then all of its nested controls, so
        /// controls inside containers are found.
        /// </summary>
        private static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(e => new[] { e }.Concat(All(e)));

        /// <summary>
        /// First throws if no button has that text, which fails the test at once.
        /// </summary>
        private static Button Button(Form form, string text) => All(form).OfType<Button>().First(e => e.Text == text);
    }
}
