/*
 * Supports the designer dialog in three ways. It maps the closing result through write and cancel
 * callbacks, and compiles the template to bytes while showing a wait cursor. It also turns a task
 * object into a data source. A recordset becomes one table with a null Id built from its column
 * schema. An XML object becomes one table per schema element that has simple child elements, with
 * the element's path as the table's Id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using DrasaFen;
using MelvitoData;
using RALVANO.StrongTypes;

namespace Tool
{
    /// <summary>
    /// Decides what closing the designer does: OK writes the configuration and stays open when the
    /// write is refused; Cancel (or closing the window) asks first.
    /// </summary>
    public class FormClosingLogic
    {
        public Func<bool> OnWrite;
        public Func<bool> OnCancel;

        public DialogResult Handle(DialogResult result, FormClosingEventArgs e)
        {
            if (result == DialogResult.OK)
            {
                // A null OnWrite accepts the close. A false result sets e.Cancel, which keeps the
                // form open and returns None.
                if (OnWrite != null && !OnWrite())
                {
                    e.Cancel = true;
                    return DialogResult.None;
                }
                return result;
            }
            // Every result other than OK comes here, including None from closing the window. When
            // the close is allowed, the result is always reported as Cancel.
            if (OnCancel != null && !OnCancel())
            {
                e.Cancel = true;
                return DialogResult.None;
            }
            return DialogResult.Cancel;
        }
    }

    /// <summary>
    /// Compiles the designer's template into the assembly stored in the step, with a wait cursor.
    /// </summary>
    public static class TemplateCompilerUI
    {
        public static byte[] Compile(ConfigModel config)
        {
            var cursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                return TemplateCompiler.Compile(config.Html);
            }
            finally
            {
                // The previous cursor comes back even when compiling throws.
                Cursor.Current = cursor;
            }
        }
    }

    /// <summary>
    /// Describes a task object as a data source: a recordset output by its column schema, an XML
    /// output by the repeating elements of its schema.
    /// </summary>
    public static class MappableObjectExtensions
    {
        public static DataSourceData ToDataSourceData(this IMappableObject o)
        {
            // This one string serves as the source's Id and Name, and for a recordset also as the
            // table's name.
            var id = o.ParameterSourceDisplayName ?? o.ToString();
            if (o is IRecordsetInformationAccessor recordset)
            {
                // With a null Id the table nests under nothing. A node's DataTable lookup,
                // comparing null with null, still finds it.
                var table = new DataTableData { Id = null, Name = id };
                foreach (var column in recordset.GetRecordsetInformation().ColumnSchema)
                {
                    table.Columns.Add(new DataColumnData
                    {
                        Name = column.Name,
                        ColumnDataType = column.DataType,
                        Size = column.Size,
                        Type = ClrType(column.DataType).FullName,
                    });
                }
                return new DataSourceData { Id = id, Name = id, Kind = DataSourceKind.Recordset, Tables = { table } };
            }
            // Only an object with a non-empty "XSD Schema" field qualifies as XML. Any other
            // object reaches the exception below.
            if (o is IObjectInformationAccessor info && info.CustomObjectInformation?.GetConfigField("XSD Schema") is string xsd && xsd.Length > 0)
            {
                var result = new DataSourceData { Id = id, Name = id, Kind = DataSourceKind.Xml };
                result.Tables.AddRange(XmlTables(xsd));
                return result;
            }
            throw new NotSupportedException("Unsupported data source: " + id);
        }

        /// <summary>
        /// For example, Binary and CustomData columns fall to string.
        /// </summary>
        private static Type ClrType(ColumnDataType type)
        {
            switch (type)
            {
                case ColumnDataType.Integer: return typeof(int);
                case ColumnDataType.Numeric: return typeof(decimal);
                case ColumnDataType.Date:
                case ColumnDataType.Time:
                case ColumnDataType.DateTime: return typeof(DateTime);
                default: return typeof(string);
            }
        }

        /// <summary>
        /// Every element with child elements is a table, named by its path; its simple child
        /// elements are the columns.
        /// </summary>
        private static IEnumerable<DataTableData> XmlTables(string xsd)
        {
            var set = new XmlSchemaSet();
            using (var reader = XmlReader.Create(new StringReader(xsd)))
            {
                set.Add(null, reader);
            }
            // Compiling must come before the walk, because ElementSchemaType is only filled in by
            // compilation.
            set.Compile();
            var tables = new List<DataTableData>();
            foreach (XmlSchemaElement element in set.GlobalElements.Values)
            {
                // An empty parent path makes a root element's path "/Order".
                Walk(element, "", tables);
            }
            return tables;
        }

        private static void Walk(XmlSchemaElement element, string parentPath, List<DataTableData> tables)
        {
            var path = parentPath + "/" + element.QualifiedName.Name;
            // An element of simple type, or with no particle group, is neither a table nor walked
            // further.
            if (!(element.ElementSchemaType is XmlSchemaComplexType complex) || !(complex.ContentTypeParticle is XmlSchemaGroupBase group))
            {
                return;
            }
            var children = group.Items.OfType<XmlSchemaElement>().ToArray();
            var columns = children.Where(e => e.ElementSchemaType is XmlSchemaSimpleType).ToArray();
            // An element with only complex children yields no table but is still walked. For
            // example, /Orders holding only Order elements gives no table, while /Orders/Order
            // with simple children does.
            if (columns.Any())
            {
                // The full path is the Id so that DataSourceModel can nest tables. The Name is
                // only the local name and may repeat.
                var table = new DataTableData { Id = path, Name = element.QualifiedName.Name };
                foreach (var column in columns)
                {
                    var type = ((XmlSchemaSimpleType)column.ElementSchemaType).Datatype?.ValueType ?? typeof(string);
                    table.Columns.Add(new DataColumnData
                    {
                        Name = column.QualifiedName.Name,
                        Type = typeof(string).FullName,
                        ColumnDataType = type == typeof(DateTime) ? ColumnDataType.DateTime : ColumnDataType.Ascii,
                    });
                }
                tables.Add(table);
            }
            // Complex children are walked with this path, so their tables get Ids below it.
            foreach (var child in children.Except(columns))
            {
                Walk(child, path, tables);
            }
        }
    }
}
