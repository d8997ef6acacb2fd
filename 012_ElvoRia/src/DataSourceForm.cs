/*
 * Builds a tree view hierarchy from a data source model. A source node holds its root tables. Each
 * table node holds one node per column and, recursively, nodes for the child tables of its
 * relationships. Root tables are those with no parent relationships; if there are none, the first
 * table is used alone. Column nodes pick an icon by data type, and an ancestor set passed down the
 * recursion keeps a table from reappearing beneath itself on one path.
 */
using DrasaFen;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ElvoRia
{
    internal class DataColumnTreeNode : TreeNode
    {
        public DataColumnModel Column { get; }

        public DataColumnTreeNode(DataColumnModel column) : base(column.Name)
        {
            switch (column.ColumnDataType)
            {
                case RALVANO.StrongTypes.ColumnDataType.decimal_:
                case RALVANO.StrongTypes.ColumnDataType.int_:
                    ImageIndex = Images.NumberColumn;
                    SelectedImageIndex = Images.NumberColumn;
                    break;

                case RALVANO.StrongTypes.ColumnDataType.varchar:
                    // A varchar of size 1 gets the number icon, the same as decimal and int
                    // columns.
                    if(column.Size == 1)
                    {
                        ImageIndex = Images.NumberColumn;
                        SelectedImageIndex = Images.NumberColumn;
                    }
                    else
                    {
                        ImageIndex = Images.TextColumn;
                        SelectedImageIndex = Images.TextColumn;
                    }
                    break;

                // Every other data type shows the text icon.
                default:
                    ImageIndex = Images.TextColumn;
                    SelectedImageIndex = Images.TextColumn;
                    break;
            }
            Column = column;
        }
    }

    internal class DataSourceTableTreeNode : TreeNode
    {
        public DataTableModel Table { get; }

        public DataSourceTableTreeNode(DataTableModel table, bool recursive) : this(table, recursive, new HashSet<DataTableModel>())
        {
        }

        /// <summary>
        /// One ancestors set is shared across the whole recursion. Each table is added before its
        /// children are built and removed afterwards, so the set holds only the tables on the path
        /// from the top table node to this one. A table can therefore still appear on several
        /// sibling branches, just never beneath itself.
        /// </summary>
        private DataSourceTableTreeNode(DataTableModel table, bool recursive, HashSet<DataTableModel> ancestors) : base(table.Name, Images.Table, Images.Table)
        {
            Table = table;
            foreach (var column in table.Columns)
            {
                Nodes.Add(new DataColumnTreeNode(column));
            }
            if (recursive)
            {
                ancestors.Add(table);
                foreach (var relationship in table.ChildRelationships)
                {
                    // Self-referencing relationships are skipped, because recursing into the same
                    // table would never end. Tables already on the current path are skipped too.
                    if (relationship.ChildTable != relationship.ParentTable && !ancestors.Contains(relationship.ChildTable))
                    {
                        var node = new DataSourceTableTreeNode(relationship.ChildTable, recursive, ancestors);
                        Nodes.Add(node);
                    }
                }
                ancestors.Remove(table);
            }
        }
    }

    internal class DataSourceTreeNode : TreeNode
    {
        public DataSourceModel DataSource { get; }

        public DataSourceTreeNode(DataSourceModel dataSource) : base(dataSource.Name, Images.Source, Images.Source)
        {
            DataSource = dataSource;
            if (dataSource.Tables.Count > 0)
            {
                var rootTables = FindRootTables(dataSource.Tables).ToArray();
                // When every table has a parent relationship, for example two tables that
                // reference each other, no root exists, so the first table starts the tree.
                if (rootTables.Count() == 0)
                {
                    rootTables = new[] { dataSource.Tables[0] };
                }
                foreach (var table in rootTables)
                {
                    var node = new DataSourceTableTreeNode(table, true);
                    Nodes.Add(node);
                }
            }
        }
        /// <summary>
        /// Lazily yields, in list order, the tables whose ParentRelationships list is empty; the
        /// constructor enumerates it once through ToArray.
        /// </summary>
        public IEnumerable<DataTableModel> FindRootTables(List<DataTableModel> tables)
        {
            foreach (var table in tables)
            {
                if (table.ParentRelationships.Count == 0)
                {
                    yield return table;
                }
            }
        }
    }
}
