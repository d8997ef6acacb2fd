/*
 * Test doubles and a driver that run a formatter step without the task engine. TestRecordset
 * serves fixed rows through a shared cursor. DocumentEvents collects each finished document as a
 * string. Host creates sessions, saves configurations into steps and runs a step in the engine's
 * call order. Host also builds node and data-source definitions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelvitoData;
using MinoFen;
using RALVANO.StrongTypes;

namespace HtmlFormatter.Tests
{
    /// <summary>A recordset of fixed rows, as another step would hand it over.</summary>
    public class TestRecordset : IRecordset, IRecordsetAdv
    {
        private readonly object[][] rows;
        /// <summary>
        /// -1 means no row is current until MoveFirst is called.
        /// </summary>
        private int position = -1;

        public TestRecordset(string[] names, ColumnType[] types, params object[][] rows)
        {
            this.rows = rows;
            Columns = names.Select((n, i) => (IColumn)new Column(this, i, n, types[i])).ToList();
        }

        public IList<IColumn> Columns { get; }
        public int RowCount => rows.Length;

        public void MoveFirst()
        {
            position = 0;
            // With no rows, MoveFirst throws at once, so Host.Run appends no part.
            if (position >= rows.Length) throw new EndOfRecordsetException();
        }

        public void MoveNext()
        {
            // The end of the data is signalled only by EndOfRecordsetException, never by a return
            // value.
            if (++position >= rows.Length) throw new EndOfRecordsetException();
        }

        /// <summary>
        /// First throws InvalidOperationException for an unknown column name.
        /// </summary>
        public IColumn GetColumn(string columnName) => Columns.First(e => e.Name == columnName);

        class Column : IColumn
        {
            private readonly TestRecordset owner;
            public Column(TestRecordset owner, int index, string name, ColumnType type)
            {
                this.owner = owner; Index = index; Name = name; DataType = type;
            }
            public int Index { get; }
            public ColumnType DataType { get; }
            /// <summary>
            /// Reads the owner's current row, so every column follows the single shared cursor; a
            /// null cell comes back as null.
            /// </summary>
            public object Value => owner.rows[owner.position][Index];
            public string Name { get; }
            public int Size => 0;
        }
    }

    /// <summary>Collects the documents a formatter step hands to the host.</summary>
    public class DocumentEvents : IDocumentFormatterEvents
    {
        public readonly List<string> Documents = new List<string>();

        public void NotifyDocumentFinished(string contentType, string fileExtension, Stream document, IList<Attachment> attachments)
        {
            // Disposing the reader also closes the document stream that was passed in.
            using (var reader = new StreamReader(document))
                Documents.Add(reader.ReadToEnd());
        }
    }

    /// <summary>
    /// Runs a step in the task engine's call order: Initialise, PostInitialise, the inputs, Run,
    /// then the document output: every row of its recordset, then the end of the format.
    /// </summary>
    public static class Host
    {
        public static ToolHost.ToolSession NewSession()
        {
            // Each session gets its own temporary folder; Host does not delete it.
            var dir = Path.Combine(Path.GetTempPath(), "fah-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The session loads the assembly that contains Tool.ToolRuntime and keeps its store in
            // tool.store.
            return new ToolHost.ToolSession(typeof(Tool.ToolRuntime).Assembly.Location, Path.Combine(dir, "tool.store"));
        }

        public static void Configure(ToolHost.ToolSession session, string step, ToolData tool)
        {
            ConfigSerializer<ToolData>.Serialize(session.StepEntry(step), tool);
        }

        public static List<string> Run(ToolHost.ToolSession session, string step, IDictionary<string, object> inputs, ToolHost.ConsoleLogger logger)
        {
            // The runtime object is created by its type name.
            var runtime = session.CreateToolObject("ToolRuntime");
            var init = (IRuntimeInitialise)runtime;
            init.Initialise(session.StepEntry(step), session.GlobalEntry, new ToolHost.StatusUpdater(TextWriter.Null), logger, new ToolHost.IterationCounter(), new ToolHost.ToolDebugger());
            init.PostInitialise(new ToolHost.NamespaceResolver(new Dictionary<string, string>(), new Dictionary<string, string>()), new ToolHost.ToolMemoryRuntime());
            // Inputs are set as properties by name after PostInitialise and before Run, which
            // reads them.
            foreach (var input in inputs)
                ToolHost.ToolSession.SetProperty(runtime, input.Key, input.Value);
            init.Run();

            // The formatter is the runtime's DocumentOutput property, read after Run.
            var formatter = (IDocumentFormatter)ToolHost.ToolSession.GetProperty(runtime, "DocumentOutput");
            var events = new DocumentEvents();
            formatter.InitialiseDocumentFormatter(events);
            var rs = formatter.GetRecordset();
            // With no recordset, no parts are appended, but EndDocumentFormat is still called.
            if (rs != null)
            {
                try
                {
                    rs.MoveFirst();
                    // The loop ends only when MoveNext throws; three rows give three appends, and
                    // the fourth MoveNext ends the loop.
                    while (true)
                    {
                        formatter.AppendDocumentPartFromRow();
                        rs.MoveNext();
                    }
                }
                catch (EndOfRecordsetException)
                {
                }
            }
            formatter.EndDocumentFormat();
            return events.Documents;
        }

        public static NodeData Node(string id, string dataSource, string table, params string[] columns)
        {
            // The node's Name is the same as its id.
            var node = new NodeData { Id = id, Name = id, DataSourceId = dataSource, DataTable = table };
            foreach (var c in columns)
            {
                // Each column is added both as a node column and as a Local field whose value is
                // the column name.
                node.Columns.Add(new NodeColumnData { Name = c, Column = c });
                node.Fields.Add(new FieldData { Name = c, Kind = FieldKind.Local, Value = c });
            }
            return node;
        }

        public static DataSourceData Source(string id, DataSourceKind kind, string table, params string[] columns)
        {
            // The table Id is the table argument, which is null for recordset sources; every
            // column is typed as string.
            var t = new DataTableData { Id = table };
            t.Columns.AddRange(columns.Select(c => new DataColumnData { Name = c, Type = typeof(string).FullName }));
            return new DataSourceData { Id = id, Kind = kind, Tables = { t } };
        }
    }
}
