/*
 * Checks that SchemaGen produces an XML schema the .NET schema classes accept. The first test
 * builds an object with simple properties and a nested collection. It reads the generated document
 * back through XmlSchema.Read, compiles it, and then inspects the root element, its extra
 * attributes and the order and types of its child elements. The second test checks that adding a
 * property name again replaces the earlier one.
 */
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using FennoRen.ToolSchemaBuilder;
using Xunit;

namespace ToolSchemaBuilder.Tests
{
    public class SchemaGenTests
    {
        [Fact]
        public void SchemaOfObjectWithSimpleAndComplexPropertiesReadsBack()
        {
            var gen = new SchemaGen("Order Item", "Order item", 7, "ORDERS", "Create");
            gen.AddProperty("Id", "int", "Id", true, true, true);
            gen.AddProperty("Name");
            var lines = new ComplexPropertyBase("Lines", "Collection", true);
            lines.AddProperty("Qty", "decimal", "Quantity", false, false, false);
            gen.AddComplexProperty(lines);

            // Reading the serialized document and compiling it in a set throws on an invalid
            // schema, before any assertion runs.
            var schema = XmlSchema.Read(new StringReader(gen.XmlSchemaDocument.OuterXml), null);
            var set = new XmlSchemaSet();
            set.Add(schema);
            set.Compile();

            var root = (XmlSchemaElement)schema.Items[0];
            // A space is not allowed in an XML name, so the element name is expected in its
            // encoded form, Order_x0020_Item.
            Assert.Equal(XmlConvert.EncodeLocalName("Order Item"), root.Name);
            Assert.Equal("7", root.UnhandledAttributes.Single(a => a.LocalName == "ObjectID").Value);
            var items = ((XmlSchemaSequence)((XmlSchemaComplexType)root.SchemaType).Particle).Items.Cast<XmlSchemaElement>().ToList();
            Assert.Equal(new[] { "Id", "Name", "Lines" }, items.Select(e => e.Name));
            Assert.Equal("True", items[0].UnhandledAttributes.Single(a => a.LocalName == "PrimaryKey").Value);
            Assert.DoesNotContain(items[1].UnhandledAttributes, a => a.LocalName == "Key");
            // The Lines property, created with its third argument true, is expected to allow any
            // number of occurrences (unbounded).
            Assert.Equal(decimal.MaxValue, items[2].MaxOccurs);
            var qty = (XmlSchemaElement)((XmlSchemaSequence)((XmlSchemaComplexType)items[2].SchemaType).Particle).Items[0];
            Assert.Equal("decimal", qty.SchemaTypeName.Name);
        }

        [Fact]
        public void AddingAPropertyAgainReplacesItAndMovesItLast()
        {
            var gen = new SchemaGen("Obj", null, 1, null, null);
            gen.AddProperty("A");
            gen.AddProperty("B");
            gen.AddProperty("A", "int", "A again", false, false, false);
            var root = (XmlSchemaElement)gen.XmlSchema.Items[0];
            var items = ((XmlSchemaSequence)((XmlSchemaComplexType)root.SchemaType).Particle).Items.Cast<XmlSchemaElement>().ToList();
            // Re-adding A with a new type drops the first A, which leaves B first and the new
            // int-typed A last.
            Assert.Equal(new[] { "B", "A" }, items.Select(e => e.Name));
            Assert.Equal("int", items[1].SchemaTypeName.Name);
        }
    }
}
