using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using Dtl.Shared.DataObjects;
using RALVANO.StrongTypes;
using ToolHost;
using Tool.Shared.Enums;
using Tool.Shared.Nodes_and_Elements;
using Xunit;

namespace DttTool.Tests
{
    /// <summary>
    /// The DTT tool (051) driven by the tool host stand-in, the way the designer and the task
    /// engine call it.
    /// </summary>
    public class DttToolTests : IDisposable
    {
        /// <summary>
        /// The input is a Root holding one or more Item elements, each with a string id attribute.
        /// </summary>
        private const string InputSchema = @"<xs:schema xmlns:xs=""http://www.w3.org/2001/XMLSchema"">
  <xs:element name=""Root""><xs:complexType><xs:sequence>
    <xs:element name=""Item"" maxOccurs=""unbounded""><xs:complexType><xs:attribute name=""id"" type=""xs:string"" /></xs:complexType></xs:element>
  </xs:sequence></xs:complexType></xs:element>
</xs:schema>";

        /// <summary>
        /// Each Order holds one xs:int Id, so mapping an id that is not a number breaks this
        /// schema.
        /// </summary>
        private const string OutputSchema = @"<xs:schema attributeFormDefault=""unqualified"" elementFormDefault=""qualified"" xmlns:xs=""http://www.w3.org/2001/XMLSchema"">
  <xs:element name=""Orders""><xs:complexType><xs:sequence>
    <xs:element name=""Order"" minOccurs=""0"" maxOccurs=""unbounded""><xs:complexType><xs:sequence>
      <xs:element name=""Id"" type=""xs:int"" />
    </xs:sequence></xs:complexType></xs:element>
  </xs:sequence></xs:complexType></xs:element>
</xs:schema>";

        /// <summary>
        /// xUnit builds a new instance for every test, so every test has its own folder and store
        /// file.
        /// </summary>
        private readonly string _dir;
        private readonly ToolSession _session;

        public DttToolTests()
        {
            _dir = Path.Combine(Path.GetTempPath(), "dtt-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
            _session = new ToolSession(typeof(Tool.ToolConfig).Assembly.Location, Path.Combine(_dir, "dtt.store"));
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Reads a field by name, public or not. A wrong name makes GetField return null, and the
        /// test then fails with a NullReferenceException.
        /// </summary>
        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        /// <summary>
        /// Arguments come in source, destination pairs; an odd count throws on the missing
        /// destination. Every transformation also gets a Prefix parameter whose value comes from
        /// the variable "prefix".
        /// </summary>
        private static string Transformation(string script, params string[] sourceDestination)
        {
            var transformation = new Transformation { Script = script };
            transformation.Parameters.Add(new TransformationParameter("Prefix", "{=Variables(\"prefix\")}"));
            for (var i = 0; i < sourceDestination.Length; i += 2)
            {
                transformation.Mappings.Add(new Mapping(sourceDestination[i], sourceDestination[i + 1]));
            }

            return transformation.ToXml();
        }

        /// <summary>
        /// The fields the step editor saves, for a step reading the XML output of a step "Prev".
        /// </summary>
        private FileStoreEntry ConfigureStep(ObjectType inputType, StepFailOptions failOption, string transformation, string header = null)
        {
            // All tests use the single step entry "Step1", so calling this again overwrites its
            // fields.
            var step = _session.StepEntry("Step1");
            step.SetField("DataSourceType", DataSourceTypeValues.TaskStepSource);
            var map = new ObjectMap();
            // InputData is bound to Prev's OutputXML with the given object type, which decides
            // whether the tool expects XML or a recordset.
            map.Add("InputData", new MappableObject("Prev", "OutputXML", InputSchema, inputType));
            step.SetObjectMapField(map);
            step.SetField("InputSchema", InputSchema);
            step.SetField("XMLSchema", OutputSchema);
            // OutputSchema holds the decorated form of the same schema that is stored raw under
            // XMLSchema.
            step.SetField("OutputSchema", new Tool.Shared.Helpers.XmlSchemaDecorator(OutputSchema).GetXmlSchemaString());
            step.SetField("DtlConfig", transformation);
            step.SetField("IsDtlConfigCompressed", false);
            step.SetField("StepFailOption", failOption);
            step.SetField("TaskFailOption", TaskFailOptions.Abort);
            // A header turns on both raw output and the custom header; with no header both are off
            // and the header is stored as an empty string.
            step.SetField("OutputRawXML", header != null);
            step.SetField("UseCustomOutputHeader", header != null);
            step.SetField("CustomOutputHeader", header ?? string.Empty);
            // The store is saved so that CreateConfig and Run read these fields; the entry is
            // returned for tests that change fields afterwards.
            _session.Store.Save();
            return step;
        }

        private static void AssertValid(string xml, string schema)
        {
            // Validate with a null handler throws XmlSchemaValidationException on the first error,
            // and that fails the test.
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            doc.Schemas.Add(XmlSchema.Read(new StringReader(schema), null));
            doc.Validate(null);
        }

        /// <summary>
        /// Maps each Item to an Order and its id attribute to the Order's Id, with an empty script;
        /// for example, Item id="42" becomes &lt;Order&gt;&lt;Id&gt;42&lt;/Id&gt;&lt;/Order&gt;.
        /// </summary>
        private static readonly string OrdersMapping = Transformation(string.Empty, "/Root/Item", "/Orders/Order", "/Root/Item/@id", "/Orders/Order/Id");

        [Fact]
        public void StepEditor_SavesTheStructureBuiltInTheTreeAndTheTransformation_AndOpensThemAgain()
        {
            var sources = new MappableObjects();
            var source = new MappableObject("Prev", "OutputXML", InputSchema, ObjectType.Parameter);
            sources.Add(source);
            var messages = new List<string>();

            // The callback receives every form shown during the edit. Any form other than the
            // editor is a message: its caption is recorded and it is closed, so the test can
            // assert that none appeared.
            var result = _session.EditStep("Step1", true, sources, form =>
            {
                var editor = form as Tool.StepConfiguration.ConfigForm;
                if (editor == null)
                {
                    messages.Add(form.Text);
                    form.Close();
                    return;
                }

                var sourceControl = Field<Tool.SourceDataControl.SourceDataControl>(editor, "sourceControl");
                sourceControl.Controller.DataSourceType = DataSourceTypeValues.TaskStepSource;
                // Single holds because only the Prev source was offered.
                sourceControl.Controller.SelectedStepSource = sourceControl.Controller.AvailableStepOutputs.Single();

                var tree = Field<Tool.StepConfiguration.SchemaTreeView>(editor, "schemaTreeView1");
                // Node takes a name, min and max; Element also takes a type. The tree built here
                // matches the output schema.
                var orders = new Node("Orders", "1", "1");
                var order = new Node("Order", "0", "unbounded");
                order.Nodes.Add(new Element("Id", "int", "1", "1"));
                orders.Nodes.Add(order);
                tree.Nodes.Add(orders);

                // The mappings are added child first, to check that saving reorders them to follow
                // the output structure.
                editor.dtlControl.Transformation.Mappings.Add(new Mapping("/Root/Item/@id", "/Orders/Order/Id"));
                editor.dtlControl.Transformation.Mappings.Add(new Mapping("/Root/Item", "/Orders/Order"));
                Field<Button>(editor, "okButton").PerformClick();
            });

            Assert.Empty(messages);
            Assert.Equal(DialogResult.OK, result);
            var step = _session.StepEntry("Step1");
            AssertValid("<Orders><Order><Id>1</Id></Order><Order><Id>2</Id></Order></Orders>", (string)step.GetField("XMLSchema"));
            Assert.Equal(source, step.GetObjectMapField().Item("InputData"));
            Assert.Equal(InputSchema, (string)step.GetField("InputSchema"));
            // The mappings are kept in the order of the output structure.
            var saved = Dtl.Shared.DataObjects.Transformation.FromXml((string)step.GetField("DtlConfig"));
            Assert.Equal(new[] { "/Orders/Order", "/Orders/Order/Id" }, saved.Mappings.Select(m => m.Destination));

            // These are filled inside the callback and asserted only after the editor has closed.
            TreeNode[] reopenedTree = null;
            int reopenedMappings = -1;
            // Passing false reopens the saved step instead of starting a new one.
            _session.EditStep("Step1", false, sources, form =>
            {
                var editor = form as Tool.StepConfiguration.ConfigForm;
                if (editor == null)
                {
                    messages.Add(form.Text);
                    form.Close();
                    return;
                }

                reopenedTree = Field<Tool.StepConfiguration.SchemaTreeView>(editor, "schemaTreeView1").NodesArray;
                reopenedMappings = editor.dtlControl.Transformation.Mappings.Count;
                form.Close();
            });

            Assert.Empty(messages);
            var reopenedOrder = Assert.IsType<Node>(Assert.Single(reopenedTree).Nodes[0]);
            Assert.Equal("unbounded", reopenedOrder.MaxOccurs);
            Assert.Equal(XmlTypeCode.Int, Assert.IsType<Element>(reopenedOrder.Nodes[0]).Type);
            Assert.Equal(2, reopenedMappings);
        }

        [Fact]
        public void GetCustomObjectConfigField_GivesTheOutputSchema_TheDefaultRoot_AndTheErrorSchema()
        {
            // OrdersMapping makes the output schema Orders/Order/Id.
            var step = ConfigureStep(ObjectType.CustomData, StepFailOptions.Abort, OrdersMapping);
            var config = (ICustomObjectInformationMulti)_session.CreateConfig(step);

            // Fields are asked for by output name and field name; the output schema comes back
            // with a utf-8 XML declaration.
            var outputSchema = (string)config.GetCustomObjectConfigField("OutputXML", "XSD Schema");
            AssertValid("<Orders><Order><Id>7</Id></Order></Orders>", outputSchema);
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"?>", outputSchema);

            // With no XML schema saved, the output schema describes a bare OutputData root.
            step.SetField("XMLSchema", string.Empty);
            AssertValid("<OutputData/>", (string)config.GetCustomObjectConfigField("OutputXML", "XSD Schema"));

            // The error schema wraps an Error (Message, Type) together with the failing InputData,
            // which keeps the input's own structure.
            var errorSchema = (string)config.GetCustomObjectConfigField("ErrorXML", "XSD Schema");
            AssertValid("<ErrorData><Error><Message>m</Message><Type>t</Type></Error><InputData><Root><Item id=\"1\"/></Root></InputData></ErrorData>", errorSchema);
        }

        [Fact]
        public void Run_TransformsTheInputXmlIntoOutputValidAgainstTheSchema()
        {
            ConfigureStep(ObjectType.CustomData, StepFailOptions.Abort, OrdersMapping);

            // Inputs are keyed by the mapped name, and the three nulls leave the remaining
            // arguments unset.
            var result = _session.Run("Step1", new Dictionary<string, object> { { "InputData", new XmlDataObject("<Root><Item id=\"42\"/></Root>") } }, null, null, null);

            Assert.Null(result.Error);
            Assert.Equal("<Orders><Order><Id>42</Id></Order></Orders>", result.Outputs["OutputXML"]);
            Assert.Equal(1, result.SuccessCount);
            // A clean run still writes ErrorXML, just without any Error element.
            Assert.DoesNotContain("<Error>", result.Outputs["ErrorXML"]);
        }

        [Fact]
        public void Run_OutputBreakingTheSchema_GivesErrorXml_AndFollowsTheStepFailOption()
        {
            // "not a number" is mapped into an xs:int Id, so the output fails validation.
            var input = new Dictionary<string, object> { { "InputData", new XmlDataObject("<Root><Item id=\"not a number\"/></Root>") } };

            // With Continue, the failure is counted, the step still completes, ErrorXML carries
            // the message and the original input, and OutputXML falls back to an empty OutputData.
            ConfigureStep(ObjectType.CustomData, StepFailOptions.Continue, OrdersMapping);
            var continued = _session.Run("Step1", input, null, null, null);
            Assert.Null(continued.Error);
            Assert.Equal(1, continued.FailureCount);
            Assert.Equal(StepStatus.Completed, continued.Status);
            var error = new XmlDocument();
            error.LoadXml(continued.Outputs["ErrorXML"]);
            Assert.NotEmpty(error.SelectSingleNode("/ErrorData/Error/Message").InnerText);
            Assert.Equal("not a number", error.SelectSingleNode("/ErrorData/InputData/Root/Item/@id").Value);
            Assert.Equal("<OutputData/>", continued.Outputs["OutputXML"]);

            // With Abort, the same input makes the run fail, and the validation exception is the
            // result's Error.
            ConfigureStep(ObjectType.CustomData, StepFailOptions.Abort, OrdersMapping);
            var aborted = _session.Run("Step1", input, null, null, null);
            Assert.IsType<XmlSchemaValidationException>(aborted.Error);
            Assert.Equal(StepStatus.Failed, aborted.Status);
        }

        /// <summary>
        /// Keeps rows in memory behind a cursor; every column reports String and a size of -1.
        /// </summary>
        private class Recordset : IRecordset
        {
            private class Column : IColumn
            {
                private readonly Recordset _owner;

                public Column(Recordset owner, string name, int index)
                {
                    _owner = owner;
                    Name = name;
                    Index = index;
                }

                public int Index { get; }
                public ColumnType DataType => ColumnType.String;
                /// <summary>
                /// Every column reads the shared cursor, so all columns move together with
                /// MoveFirst and MoveNext.
                /// </summary>
                public object Value => _owner._rows[_owner._position][Index];
                public string Name { get; }
                public int Size => -1;
            }

            private readonly List<object[]> _rows;
            private int _position;

            public Recordset(string[] columns, params object[][] rows)
            {
                Columns = columns.Select((c, i) => (IColumn)new Column(this, c, i)).ToList();
                _rows = rows.ToList();
            }

            public IList<IColumn> Columns { get; }

            /// <summary>
            /// The end of the rows is signalled by throwing, not by a return value. With three
            /// rows, MoveFirst gives 0, two MoveNext calls give 1 and 2, and a third throws.
            /// </summary>
            public void MoveFirst()
            {
                _position = 0;
                if (_rows.Count == 0) throw new EndOfRecordsetException();
            }

            public void MoveNext()
            {
                if (++_position >= _rows.Count) throw new EndOfRecordsetException();
            }

            /// <summary>
            /// First throws if no column has that name.
            /// </summary>
            public IColumn GetColumn(string columnName) => Columns.First(c => c.Name == columnName);
        }

        [Fact]
        public void Run_RepeatedSourceRows_BecomeRepeatedOutputElements()
        {
            // The space in the "Order Id" column becomes _x0020_ in the path, as XML name encoding
            // writes it; each of the three rows becomes one Order.
            ConfigureStep(ObjectType.Recordset, StepFailOptions.Abort,
                Transformation(string.Empty, "/Recordset/Row", "/Orders/Order", "/Recordset/Row/Order_x0020_Id", "/Orders/Order/Id"));
            var rows = new Recordset(new[] { "Order Id" }, new object[] { 3 }, new object[] { 5 }, new object[] { 8 });

            var result = _session.Run("Step1", new Dictionary<string, object> { { "InputData", rows } }, null, null, null);

            Assert.Null(result.Error);
            Assert.Equal("<Orders><Order><Id>3</Id></Order><Order><Id>5</Id></Order><Order><Id>8</Id></Order></Orders>", result.Outputs["OutputXML"]);
        }

        [Fact]
        public void Run_WritesTheCustomXmlOutputUnderItsHeader()
        {
            // The header's root keeps its version attribute but loses its child Old, and the
            // Orders root's children are written under it instead.
            ConfigureStep(ObjectType.CustomData, StepFailOptions.Abort, OrdersMapping, "<Envelope version=\"2\"><Old/></Envelope>");

            var result = _session.Run("Step1", new Dictionary<string, object> { { "InputData", new XmlDataObject("<Root><Item id=\"1\"/><Item id=\"2\"/></Root>") } }, null, null, null);

            Assert.Null(result.Error);
            Assert.Equal("<Envelope version=\"2\"><Order><Id>1</Id></Order><Order><Id>2</Id></Order></Envelope>", result.Outputs["CustomXMLOutput"]);
        }

        [Fact]
        public void Runtime_ExposesTheTransformationScript_AndItsParametersAsProperties()
        {
            // The script is kept as given, CRLF line breaks included, and must come back unchanged
            // through VBScript.
            const string script = "Function Twice(x)\r\n  Twice = x * 2\r\nEnd Function";
            ConfigureStep(ObjectType.CustomData, StepFailOptions.Abort,
                Transformation(script, "/Root/Item", "/Orders/Order", "$Prefix", "/Orders/Order/Id"));

            // The runtime is built and initialised directly, without Run, so that its properties
            // can be read and set in between.
            var runtime = _session.CreateToolObject("ToolRuntime");
            ((IRuntimeInitialise)runtime).Initialise(_session.StepEntry("Step1"), _session.GlobalEntry, new StatusUpdater(null), new ConsoleLogger(null), new IterationCounter(), new ToolDebugger());
            ((IRuntimeInitialise)runtime).PostInitialise(new NamespaceResolver(new Dictionary<string, string> { { "prefix", "9" } }, new Dictionary<string, string>()), new ToolMemoryRuntime());

            // The resolver gives the variable prefix the value "9", and the Prefix parameter takes
            // that value.
            Assert.Equal(script, ((IExposeToolVBScript)runtime).VBScript);
            var properties = (IResolveDynamicProperty)runtime;
            Assert.True(properties.IsPropertySupported("Prefix"));
            Assert.Equal("9", properties.GetProperty("Prefix"));

            // Setting the property replaces the resolved value, so the one Item comes out with Id
            // 10.
            properties.SetProperty("Prefix", "10");
            ToolSession.SetProperty(runtime, "InputData", new XmlDataObject("<Root><Item/></Root>"));
            ((IRuntimeInitialise)runtime).Run();
            // OutputXML is read as custom data through the "XML Data" call; anything else gives
            // null and the Equal fails.
            Assert.Equal("<Orders><Order><Id>10</Id></Order></Orders>", ToolSession.GetProperty(runtime, "OutputXML") is ICustomData data ? (string)data.DispatchCall("XML Data", null)[0] : null);
        }

        [Fact]
        public void StepEditor_ReplicatesTheStructureOfTheInputSource_WithItsTypesAndRepeats()
        {
            var sources = new MappableObjects();
            // The source schema is copied with the id attribute changed to xs:int, to check that
            // replicated types follow the source.
            sources.Add(new MappableObject("Prev", "OutputXML", InputSchema.Replace("type=\"xs:string\"", "type=\"xs:int\""), ObjectType.Parameter));
            TreeNode[] replicated = null;

            _session.EditStep("Step1", true, sources, form =>
            {
                var editor = form as Tool.StepConfiguration.ConfigForm;
                if (editor == null)
                {
                    // "The step has changed. Do you want to save the changes?" - No.
                    form.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == "No").PerformClick();
                    // The save prompt is answered No through its button, matched by text with the
                    // mnemonic ampersand removed.
                    return;
                }

                // The step source has to be selected before replicate is checked, so that the tree
                // is built from that source.
                Field<RadioButton>(Field<Tool.SourceDataControl.SourceDataControl>(editor, "sourceControl"), "_stepSourceRadio").Checked = true;
                Field<CheckBox>(editor, "chckBoxReplicate").Checked = true;
                replicated = Field<Tool.StepConfiguration.SchemaTreeView>(editor, "schemaTreeView1").NodesArray;
                form.Close();
            });

            // The replicated tree has a single Root; its Item keeps the unbounded repeat, and its
            // id attribute keeps the int type.
            var root = Assert.IsType<Node>(Assert.Single(replicated));
            var item = Assert.IsType<Element>(root.Nodes[0]);
            Assert.Equal(new[] { "Root", "Item", "unbounded" }, new[] { root.Name, item.Name, item.MaxOccurs });
            Assert.Equal(XmlTypeCode.Int, Assert.IsType<Tool.Shared.Nodes_and_Elements.Attribute>(item.Nodes[0]).Type);
        }
    }
}
