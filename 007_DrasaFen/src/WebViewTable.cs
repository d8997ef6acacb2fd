/*
 * Turns a node model into a tabular view: the static builders walk a NodeModel's columns and
 * children, wrap field names with FieldMarker, give rows and bodies classes from
 * FahClassesBuilder, and gather them into head, row, body and cell objects. The table then renders
 * them as one HTML string through Html. MakeTable lays out the columns and children of each node
 * side by side, nesting a table per child when asked to recurse. MakeFlatTable instead stacks the
 * children of one detail node as rows under a shared header. A fixed-size overload makes a filled
 * grid of a chosen width and height.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MelvitoData;
using MinoFen;

namespace DrasaFen
{
    /// <summary>
    /// Lets the designer build a node's table as node.MakeTable(recursive) and node.MakeFlatTable().
    /// </summary>
    public static class WebViewTableExtensions
    {
        /// <summary>
        /// Passing recursive as false gives a table of the node's own kept columns only.
        /// </summary>
        public static WebViewTable MakeTable(this NodeModel node, bool recursive) => WebViewTable.MakeTable(node, recursive);

        public static WebViewTable MakeFlatTable(this NodeModel node) => WebViewTable.MakeFlatTable(node);
    }

    /// <summary>
    /// Représente une vue tabulaire d'un modèle.
    /// </summary>
    public class WebViewTable : IWebViewValue
    {
        /// <summary>
        /// Obtient l'entête de la table.
        /// </summary>
        public readonly WebViewTableHead Head;

        /// <summary>
        /// Obtient les ensembles de données de la table.
        /// </summary>
        public readonly IEnumerable<WebViewTableBody> Bodies;

        /// <summary>
        /// Construit une nouvelle table avec la tête et les ensembles de données spécifiés.
        /// </summary>
        /// <param name="head">La tête de la table.</param>
        /// <param name="bodies">Les ensembles de données de la table.</param>
        public WebViewTable(WebViewTableHead head, IEnumerable<WebViewTableBody> bodies)
        {
            // Both references are stored as given, so a lazy bodies sequence is enumerated again
            // on every Html read.
            Head = head;
            Bodies = bodies;
        }

        /// <inheritdoc />
        public string Html
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("<table>");
                // A null head or body, or a null body Html, adds nothing, so a table built by
                // MakeFlatTable from a root without a DataTable renders as an empty table element.
                sb.Append(Head?.Html ?? "");
                if (Bodies != null) foreach (WebViewTableBody body in Bodies) sb.Append(body.Html ?? "");
                sb.Append("</table>");
                // The assembled markup goes through WebViewValue.FromHtml, and its Html is
                // returned rather than the raw builder text.
                return WebViewValue.FromHtml(sb.ToString()).Html;
            }
        }

        private static IWebViewValue MakeValue(int index, ColumnModel column)
        {
            StringBuilder sb = new StringBuilder();
            // Only the first cell of a row is prefixed with the node name, so the row reads as
            // "Name: " followed by its first field.
            if (index == 0)
            {
                sb.Append(column.Node.Name + ": ");
            }
            sb.Append(FieldMarker.Wrap(column.Field.Name));
            return WebViewValue.FromText(sb.ToString());
        }

        public static WebViewTable MakeFlatTable(NodeModel root)
        {
            WebViewTableHead head = null;
            IEnumerable<WebViewTableBody> bodies = null;

            if (root.DataTable != null)
            {
                // The first child with a DataTable sets the header: its column names form the
                // header cells, and their count is the width every row must fill.
                NodeModel details = root.Children.Where(e => e.DataTable != null).FirstOrDefault();
                if (details != null)
                {
                    IEnumerable<IWebViewValue> headerCells = details.Columns.Select(e => WebViewValue.FromText(e.Name));
                    int columnCount = headerCells.Count();

                    // Siblings with more columns than the detail node are dropped, which keeps the
                    // colspan in MakeRow at one or more.
                    IEnumerable<NodeModel> otherChildren = details.Parent.Children.Where(e => e != details).Where(e => e.Columns.Count <= columnCount);

                    WebViewTableRow headRow = new WebViewTableRow
                    (
                        details.Columns.Select(e => new WebViewTableCell(WebViewValue.FromText(FieldMarker.Wrap(e.Field.Name)), 1, FahClassesBuilder.New().Build())),
                        FahClassesBuilder.New().ForNode(details.Id).ForRow().Build()
                    );

                    IEnumerable<NodeModel> rowlessChildren = otherChildren.Where(e => e.Relationships.Any());

                    // The first cell spans the missing width: with columnCount 5 and a node of 3
                    // columns, it spans 5 - 3 + 1 = 3, and the other two span 1 each, so the row
                    // fills 5 columns.
                    WebViewTableRow MakeRow(NodeModel node)
                    {
                        return new WebViewTableRow
                        (
                            Enumerable.Zip
                            (
                                Enumerable.Range(0, node.Columns.Count),
                                node.Columns,
                                (Index, Column) => new WebViewTableCell
                                (
                                    MakeValue(Index, Column),
                                    (Index == 0 ? (columnCount - node.Columns.Count) : 0) + 1,
                                    FahClassesBuilder.New().Build()
                                )
                            ),
                            FahClassesBuilder.New().ForNode(node.Id).ForRow().Build()
                        );
                    }

                    head = new WebViewTableHead(headerCells);

                    List<WebViewTableBody> bodyEnum = new List<WebViewTableBody>();

                    // The field-marker row of the detail node goes out only inside this first
                    // body, so when no sibling has relationships it does not appear at all.
                    if(rowlessChildren.Any())
                    {
                        bodyEnum.Add(new WebViewTableBody(
                            Enumerable.Concat
                            (
                                new[] { headRow }, rowlessChildren.Select(e => MakeRow(e))
                            ),
                            FahClassesBuilder.New().ForNode(root.Id).Build()
                        ));
                    }
                    
                    // Each sibling without relationships gets a body of its own, holding one row
                    // with no classes on the body.
                    IEnumerable<NodeModel> rowedChilden = otherChildren.Where(e => !e.Relationships.Any());

                    if (rowedChilden.Any())
                    {
                        bodyEnum.AddRange(rowedChilden.Select(e => new WebViewTableBody(new[] { MakeRow(e) }, FahClassesBuilder.New().Build())));
                    }
                    bodies = bodyEnum;
                }
            }
            return new WebViewTable(head, bodies);
        }
        private static bool ProducesRow(NodeModel node)
        {
            return false;
        }

        private static bool ProducesTableColumn(ColumnModel column)
        {
            // A node with fewer than two columns keeps its column whatever the relationships say.
            if (column.Node.Columns.Count() < 2) return true;    // colonne seule
            if (column.Aggregation != AggregationMode.None) return true;    // avec aggregation
            // Among non-aggregated columns, one named as the ChildColumn of a relationship of its
            // own node is left out.
            if (column.Node.Relationships.Any(e => e.ChildColumn == column.Name)) return false;  // relation filiale, une seule avec la colonne correspondante
            return true;   // autre cas
        }

        public static WebViewTable MakeTable(NodeModel node, bool recursive)
        {
            IEnumerable<NodeModel> children = recursive ? node.Children : Enumerable.Empty<NodeModel>();
            IEnumerable<ColumnModel> columns = node.Columns.Where(e => ProducesTableColumn(e));
            // ProducesRow returns false for every node, so here each child becomes a nested-table
            // column, and concatRows below holds no rows.
            IEnumerable<NodeModel> rows = children.Where(e => !ProducesRow(e));
            IEnumerable<IWebViewValue> headerCells =
                columns.Select(e => WebViewValue.FromText(e.Name))
                .Concat(rows.Select(e => WebViewValue.FromText(e.Name)));
            // This counts the header cells, which are the kept columns plus one per child, and
            // gives the colspan of any full-width row.
            int totalColumns = headerCells.Count();

            IEnumerable<WebViewTableCell> rowCells = columns.Select(e => new WebViewTableCell(WebViewValue.FromText(FieldMarker.Wrap(e.Field.Name)), 1, FahClassesBuilder.New().Build()))
                    .Concat
                    (
                        rows.Select(e => MakeChildTableColumnCell(e, recursive))
                    );

            var builder = FahClassesBuilder.New();
            // Row and node classes are added only when the node has a DataSource; otherwise the
            // field row gets an empty class set.
            if (node.DataSource != null) builder = builder.ForRow().ForNode(node.Id);
            WebViewTableRow headRow = new WebViewTableRow(rowCells, builder.Build());

            IEnumerable<WebViewTableRow> concatRows =
                children.Where(e => ProducesRow(e))
                .Select(e => new WebViewTableRow(new[] { new WebViewTableCell(MakeTable(e, recursive), totalColumns, FahClassesBuilder.New().Build()) }, FahClassesBuilder.New().Build()));

            return new WebViewTable(new WebViewTableHead(headerCells), new[] { new WebViewTableBody(new[] { headRow }.Concat(concatRows), FahClassesBuilder.New().Build()) });
        }

        private static WebViewTableCell MakeChildTableColumnCell(NodeModel e, bool recursive)
        {
            // The call recurses with the same flag, so a recursive table nests down to nodes
            // without children.
            return new WebViewTableCell(MakeTable(e, recursive), 1, FahClassesBuilder.New().Build());
        }

        public static WebViewTable MakeTable(int w, int h)
        {
            IEnumerable<WebViewTableRow> rows =
                Enumerable.Range(0, h)
                .Select(row => new WebViewTableRow
                (
                    Enumerable.Range(0, w)
                    .Select(col => new WebViewTableCell(WebViewValue.FromText(string.Format("Cell{0}{1}", row, col)), 1, FahClassesBuilder.New().Build())),
                    FahClassesBuilder.New().Build()
                ));
            return new WebViewTable
            (
                new WebViewTableHead(Enumerable.Range(0, w).Select(e => WebViewValue.FromText(string.Format("Header{0}", e)))),
                new WebViewTableBody[] { new WebViewTableBody(rows, FahClassesBuilder.New().Build()) }
            );
        }
    }
}
