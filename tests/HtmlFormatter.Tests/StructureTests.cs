/*
 * Builds a flat table with subtotals through ConfigModel, checks that the configuration is valid,
 * then runs it and checks the rows, subtotals and grand total in the generated HTML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrasaFen;
using MelvitoData;
using RALVANO.StrongTypes;
using Xunit;

namespace HtmlFormatter.Tests
{
    public class StructureTests
    {
        [Fact]
        public void FlatTable_ListsRowsWithSubtotalsAndGrandTotal()
        {
            var ds = Host.Source("orders", DataSourceKind.Recordset, null, "Customer", "Item", "Qty");
            // Qty is typed as int so that it can be summed.
            ds.Tables[0].Columns[2].Type = typeof(int).FullName;
            var tool = ConfigModel.CreateDefaultToolConfig();
            tool.CurrentDataSources = new List<DataSourceData> { ds };
            var config = new ConfigModel(new ConfigData { Name = "Step1", Tool = tool });
            var node = config.AddNode(config.Root, "Orders", ds, ds.Tables[0]);
            // Qty is summed with a subtotal per Customer: Alice 1+2=3, Bob 4, and a grand total of
            // 7.
            node.Flat("Qty", new[] { "Customer" });
            config.Generator = node;
            config.Html = "<html><body>" + node.MakeFlatTable().Html + "</body></html>";
            // ValidateConfig must report no problems before the step is run.
            Assert.Empty(config.ValidateConfig());

            var session = Host.NewSession();
            Host.Configure(session, "Step1", tool);
            var rs = new TestRecordset(new[] { "Customer", "Item", "Qty" }, new[] { ColumnType.Char, ColumnType.Char, ColumnType.LongInteger },
                new object[] { "Alice", "apple", 1 }, new object[] { "Alice", "pear", 2 }, new object[] { "Bob", "plum", 4 });
            // The input property name comes from the configuration's single object-map entry.
            var property = config.ObjectsMap.Single().Property;

            var doc = Assert.Single(Host.Run(session, "Step1", new Dictionary<string, object> { { property, rs } }, new ToolHost.ConsoleLogger(Console.Out)));

            Assert.Contains("<tr><td>Alice</td><td>apple</td><td>1</td></tr><tr><td>Alice</td><td>pear</td><td>2</td></tr>" +
                "<tr><td colspan=\"2\">Orders Subtotal: Alice</td><td>3</td></tr><tr><td>Bob</td><td>plum</td><td>4</td></tr>" +
                "<tr><td colspan=\"2\">Orders Subtotal: Bob</td><td>4</td></tr>", doc);
            Assert.Contains("<td colspan=\"3\">Orders Total: 7</td>", doc);
        }
    }
}
