/*
 * Tests two parts of the HTML formatter. One is the template compiler, which turns {{ }}
 * placeholders and -bpa-fah- class markers into Razor. The other is the SQLite cache, which
 * filters and sorts recordset rows and keeps DateTime values intact.
 */
using System.Linq;
using MelvitoData;
using MinoFen;
using RALVANO.StrongTypes;
using Xunit;
using ZennoRen;

namespace HtmlFormatter.Tests
{
    public class ConversionTests
    {
        [Fact]
        public void TemplateMarkers_BecomeRazor()
        {
            var razor = new FahTemplateCompiler().Compile(
                "<html><body><h1 title=\"{{T}}\">{{Title}} @home</h1>" +
                "<table><tr class=\"-bpa-fah-row-orders\"><td>{{Item}}</td></tr></table>" +
                "<div class=\"keep -bpa-fah-node-x\"><ul class=\"-bpa-fah-node-y\"><li>{{B}}</li></ul></div></body></html>");

            // Compiled output starts by binding the local document to Model.Document, which the
            // placeholder expressions index into.
            Assert.StartsWith("@{var document = Model.Document;}", razor);
            // A placeholder in an attribute or in text becomes a document indexer expression, and
            // a literal @ is doubled to @@ so Razor prints it.
            Assert.Contains("<h1 title=\"@(document[\"T\"])\">@(document[\"Title\"]) @@home</h1>", razor);
            // a row marker repeats the element itself
            Assert.Contains("@foreach(var document_orders_item in document.Nodes[\"orders\"]){<tr><td>@(document_orders_item[\"Item\"])</td></tr>}", razor);
            // a node marker repeats the element's children; other classes stay
            Assert.Contains("<div class=\"keep\">@foreach(var document_x_item in document.Nodes[\"x\"]){<ul>@foreach(var document_x_item_y_item in document_x_item.Nodes[\"y\"]){<li>@(document_x_item_y_item[\"B\"])</li>}</ul>}</div>", razor);
        }

        [Fact]
        public void Cache_FiltersAndSortsNumbersByValue()
        {
            // Rows: A/10, B/1, A/9, A/null.
            var rs = new TestRecordset(new[] { "Customer", "Qty" }, new[] { ColumnType.Char, ColumnType.LongInteger },
                new object[] { "A", 10 }, new object[] { "B", 1 }, new object[] { "A", 9 }, new object[] { "A", null });
            using (var cache = new SqliteDataSource())
            {
                var table = cache.AddRecordset(rs, new[] { "Customer", "Qty" });
                table.CreateIndex(new[] { "Customer" });

                // Filtering on Customer "A" keeps 10, 9 and null; ordering by Qty gives null, 9,
                // 10, which is numeric order (a text sort would put "10" before "9") with null
                // first.
                var rows = table.Query(
                    new[] { new ColumnCondition { Column = "Customer", Value = "A" } },
                    new[] { new OrderColumn { Column = "Qty" } }).Select(e => e["Qty"]).ToArray();

                Assert.Equal(new object[] { null, 9, 10 }, rows);
            }
        }

        [Fact]
        public void Cache_KeepsTheMillisecondsOfDates()
        {
            // The 250 milliseconds are the part this test checks.
            var when = new System.DateTime(2024, 3, 5, 14, 30, 15, 250);
            var rs = new TestRecordset(new[] { "When" }, new[] { ColumnType.DateTime }, new object[] { when });
            using (var cache = new SqliteDataSource())
            {
                var table = cache.AddRecordset(rs, new[] { "When" });

                // The value read back from the cache must equal the original, milliseconds
                // included.
                Assert.Equal(when, table.Single()["When"]);
            }
        }
    }
}
