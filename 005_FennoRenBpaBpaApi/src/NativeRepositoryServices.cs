// Managed side of the product's native repository services (a C++/CLI part that is not in this
// repository), written in managed code over the repository store that NativeRepositoryServicesManagedWrapper
// hands over as a pointer. Rows are kept as RepositoryEntry reads them: a row entry
// (ET_REPOSITORYROWDATA, the repository's GUID) under the repository, with the schema GUID in LKP4
// and the column count in RPCL, and below it one value entry per schema column, in schema order
// (ET_REPOSITORYCOLUMNDATA, the repository's GUID), with the value in RDDA as the column's VARIANT
// type stores it. The row's key value is kept in LKP2 and upper-cased in LKP3.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using IWTYPESLib;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Row search, CSV export and import and adding a row, for one schema of one repository.
    /// </summary>
    internal unsafe class NativeRepositoryServices
    {
        private const ENTRYTYPE RowType = ENTRYTYPE.ET_REPOSITORYROWDATA;
        private const ENTRYTYPE ValueType = (ENTRYTYPE)EntryScopeEnum.ESCP_RR_PROPERTY;

        private readonly IStoreMain _store;
        private readonly IWENTRYID _repository;
        private readonly IWENTRYID _schema;
        private readonly Guid _repositoryGuid;
        private readonly REPOSITORY_COLUMN_INFO[] _columns;

        public NativeRepositoryServices(IntPtr clientConnector, IntPtr chunkStore, IntPtr entryStore,
            IWENTRYID currentUser, IWENTRYID repository, IWENTRYID schema)
        {
            _store = TksBasedStore.FromPointer(entryStore);
            _repository = repository;
            _schema = schema;
            _repositoryGuid = new ManagedCData(TksBasedStore.Open(_store, repository, out _, out _)).GetGuidChunk("RPGD");
            var columns = new ManagedCData(TksBasedStore.Open(_store, schema, out _, out _)).GetChunk("CCRC", new byte[0]);
            var size = Marshal.SizeOf<REPOSITORY_COLUMN_INFO>();
            _columns = new REPOSITORY_COLUMN_INFO[columns.Length / size];
            fixed (byte* p = columns)
                for (var i = 0; i < _columns.Length; i++)
                    _columns[i] = Marshal.PtrToStructure<REPOSITORY_COLUMN_INFO>(new IntPtr(p + i * size));
        }

        /// <summary>
        /// A key search compares the row's key value (the first key column, or the first column),
        /// any other search the value of the given column; without an exact match the key may be
        /// anywhere in the value.
        /// </summary>
        public IEnumerable<IWENTRYID> FindRowDataEntries(char* key, bool isKeySearch, bool isCaseSensitive, bool isExactMatch, int columnNumber)
        {
            var text = new string(key);
            var comparison = isCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            bool matches(string value) => isExactMatch ? string.Equals(value, text, comparison) : value.IndexOf(text, comparison) >= 0;
            return Rows()
                .Where(row => matches(isKeySearch ? row.Data.GetTextChunk("LKP2", "") : Values(row.Id)[columnNumber] ?? ""))
                .Select(row => row.Id).ToList();
        }

        /// <summary>
        /// Each term compares a column's value with its operator (=, &lt;&gt;, &lt;, &gt;, &lt;=, &gt;=, LIKE
        /// with % for any text); numbers are compared as numbers, other values as text ignoring case.
        /// A term's linking operator (AND, OR) joins it to the next term; AND binds first.
        /// </summary>
        public IEnumerable<IWENTRYID> FindRowDataEntriesAdvanced(IntPtr[] terms, CancellationToken ct, Action<IWENTRYID> onFoundRow)
        {
            var read = terms.Select(t => Marshal.PtrToStructure<NativeRepositoryServicesManagedWrapper.TERM>(t)).ToList();
            var found = new List<IWENTRYID>();
            foreach (var row in Rows())
            {
                ct.ThrowIfCancellationRequested();
                var values = Values(row.Id);
                bool any = false, all = true;
                for (var i = 0; i < read.Count; i++)
                {
                    var column = Array.FindIndex(_columns, c => string.Equals(c.szColumnName, read[i].szColumn, StringComparison.OrdinalIgnoreCase));
                    all &= column >= 0 && Matches(values[column] ?? "", read[i].szOperator, read[i].szValue ?? "");
                    if (i == read.Count - 1 || string.Equals(read[i].szLinkingOperator?.Trim(), "OR", StringComparison.OrdinalIgnoreCase))
                    {
                        any |= all;
                        all = true;
                    }
                }
                if (any)
                {
                    found.Add(row.Id);
                    onFoundRow(row.Id);
                }
            }
            return found;
        }

        private static bool Matches(string value, string op, string operand)
        {
            op = (op ?? "=").Trim().ToUpperInvariant();
            if (op == "LIKE")
                return System.Text.RegularExpressions.Regex.IsMatch(value, "^" + string.Join(".*", operand.Split('%').Select(System.Text.RegularExpressions.Regex.Escape)) + "$",
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
            var order = decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out var a) && decimal.TryParse(operand, NumberStyles.Number, CultureInfo.InvariantCulture, out var b)
                ? a.CompareTo(b) : string.Compare(value, operand, StringComparison.OrdinalIgnoreCase);
            switch (op)
            {
                case "=": return order == 0;
                case "<>": return order != 0;
                case "<": return order < 0;
                case ">": return order > 0;
                case "<=": return order <= 0;
                case ">=": return order >= 0;
                default: throw new ArgumentException("Unknown search operator " + op);
            }
        }

        public void ExportCsv(IntPtr output, IntPtr delimiter, IntPtr textQualifier, bool generateColumnHeadings, IExportDialogProgressDialogWrapper callback)
        {
            var path = TakeBSTR(output);
            var separator = TakeBSTR(delimiter);
            var qualifier = TakeBSTR(textQualifier);
            string field(string value) => qualifier.Length == 0 ? value : qualifier + value.Replace(qualifier, qualifier + qualifier) + qualifier;
            var rows = Rows().ToList();
            callback.SetRange(0, rows.Count);
            using (var writer = new StreamWriter(path, false, Encoding.UTF8))
            {
                if (generateColumnHeadings)
                    writer.WriteLine(string.Join(separator, _columns.Select(c => field(c.szColumnName))));
                foreach (var row in rows)
                {
                    writer.WriteLine(string.Join(separator, Values(row.Id).Select(v => field(v ?? ""))));
                    callback.StepIt(1);
                }
            }
            callback.Finish();
        }

        /// <summary>
        /// Adds a row for each line of the file. With column headings, the first line names the
        /// columns (a schema column it does not name gets no value); otherwise the values follow the
        /// schema's column order. Without a text qualifier, the double quote is one.
        /// </summary>
        public void ImportCsv(IntPtr input, IntPtr delimiters, IntPtr textQualifier, bool generateColumnHeadings, IExportDialogProgressDialogWrapper callback)
        {
            var path = TakeBSTR(input);
            var separators = TakeBSTR(delimiters);
            var qualifier = TakeBSTR(textQualifier);
            var records = ParseCsv(File.ReadAllText(path), separators, qualifier.Length == 0 ? '"' : qualifier[0]);
            var positions = Enumerable.Range(0, _columns.Length).ToArray();
            if (generateColumnHeadings && records.Count > 0)
            {
                var headings = records[0];
                records.RemoveAt(0);
                positions = _columns.Select(c => headings.FindIndex(h => string.Equals(h.Trim(), c.szColumnName, StringComparison.OrdinalIgnoreCase))).ToArray();
            }
            callback.SetRange(0, records.Count);
            foreach (var record in records)
            {
                AddRow(positions.Select(p => p >= 0 && p < record.Count ? record[p] : null).ToArray());
                callback.StepIt(1);
            }
            callback.Finish();
        }

        private static List<List<string>> ParseCsv(string text, string separators, char qualifier)
        {
            var records = new List<List<string>>();
            var record = new List<string>();
            var field = new StringBuilder();
            bool quoted = false, wasQuoted = false;
            void endField() { record.Add(field.ToString()); field.Clear(); wasQuoted = false; }
            for (var i = 0; i < text.Length; i++)
            {
                var c = text[i];
                if (quoted)
                {
                    if (c != qualifier)
                        field.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == qualifier)
                        field.Append(text[++i]);
                    else
                        quoted = false;
                }
                else if (c == qualifier && field.Length == 0 && !wasQuoted)
                    quoted = wasQuoted = true;
                else if (separators.IndexOf(c) >= 0)
                    endField();
                else if (c == '\n')
                {
                    endField();
                    if (record.Count > 1 || record[0].Length > 0)
                        records.Add(record);
                    record = new List<string>();
                }
                else if (c != '\r')
                    field.Append(c);
            }
            endField();
            if (record.Count > 1 || record[0].Length > 0)
                records.Add(record);
            return records;
        }

        /// <summary>
        /// One element per schema column, in schema order: its value as ASCII text (a null buffer
        /// is no value).
        /// </summary>
        public void AddNewRow(IntPtr[] rowData)
        {
            AddRow(rowData.Select(p => Marshal.PtrToStructure<REPOSITORY_ROW_DATA_ELEMENT>(p))
                .Select(e => e.pbBuffer == IntPtr.Zero ? null : Marshal.PtrToStringAnsi(e.pbBuffer, e.dwSize)).ToArray());
        }

        private void AddRow(string[] values)
        {
            // Every value is converted (and an encrypted one encrypted) before anything is saved.
            var data = new byte[_columns.Length][];
            for (var i = 0; i < _columns.Length; i++)
            {
                var text = values.ElementAtOrDefault(i);
                if (text == null)
                    continue;
                data[i] = VariantStringifier.ToVariantData(_columns[i].vteColumn, text);
                if (_columns[i].bEncrypted)
                    data[i] = new NativeCryptor().Encrypt(data[i]);
            }
            var key = Array.FindIndex(_columns, c => c.bKey);
            var keyValue = values.ElementAtOrDefault(Math.Max(key, 0)) ?? "";
            var row = new ManagedCData()
                .AddTextChunk("LKP2", keyValue)
                .AddTextChunk("LKP3", keyValue.ToUpperInvariant())
                .AddTextChunk("LKP4", _schema.guidEntryType.ToString("D"))
                .AddDWORDChunk("RPCL", _columns.Length)
                .AddDWORDChunk("RDST", (int)REPOSITORY_ROW_INTERNAL_STATUS.ST_NORMAL)
                .AddFileTimeChunk("RTCD", DateTime.Now);
            _store.CreateEntry(RowType, _repositoryGuid, out var rowId);
            Save(rowId, _repository, row);
            for (var i = 0; i < _columns.Length; i++)
            {
                var value = new ManagedCData();
                if (data[i] != null)
                    value.AddChunk("RDDA", data[i]);
                _store.CreateEntry(ValueType, _repositoryGuid, out var valueId);
                Save(valueId, rowId, value);
            }
        }

        private void Save(IWENTRYID id, IWENTRYID parent, ManagedCData data)
        {
            var bytes = data.GetChunkData();
            var buffer = Marshal.AllocCoTaskMem(Math.Max(1, bytes.Length));
            try
            {
                Marshal.Copy(bytes, 0, buffer, bytes.Length);
                _store.SaveEntry(id, parent, 0, (uint)bytes.Length, buffer);
            }
            finally
            {
                Marshal.FreeCoTaskMem(buffer);
            }
        }

        /// <summary>The rows of this schema, directly under the repository.</summary>
        private IEnumerable<(IWENTRYID Id, ManagedCData Data)> Rows() =>
            TksBasedStore.Children(_store, _repository)
                .Where(id => id.etEntryType == RowType && id.guidEntryType == _repositoryGuid)
                .Select(id => (id, new ManagedCData(TksBasedStore.Open(_store, id, out _, out _))))
                .Where(row => string.Equals(row.Item2.GetTextChunk("LKP4", ""), _schema.guidEntryType.ToString("D"), StringComparison.OrdinalIgnoreCase));

        /// <summary>A row's values as text, in schema order, read as RepositoryEntry reads them.</summary>
        private string[] Values(IWENTRYID row)
        {
            var entries = TksBasedStore.Children(_store, row).Where(id => id.etEntryType == ValueType).ToList();
            return _columns.Select((column, i) =>
            {
                if (i >= entries.Count)
                    return null;
                var data = new ManagedCData(TksBasedStore.Open(_store, entries[i], out _, out _));
                var value = data.GetChunk("RDDA", null);
                if (value != null && data.GetDWORDChunk("RDCP", 0) > 0)
                    value = new NativeCompressor().Decompress(value);
                if (value != null && column.bEncrypted)
                    value = new NativeCryptor().Decrypt(value);
                return value == null ? null : value.Length == 0 ? "" : new VariantStringifier().Stringify(column.vteColumn, value);
            }).ToArray();
        }

        private static string TakeBSTR(IntPtr bstr)
        {
            var text = Marshal.PtrToStringBSTR(bstr) ?? "";
            Marshal.FreeBSTR(bstr);
            return text;
        }
    }

    /// <summary>Stored repository values are compressed by the product's native compressor, which is not in the sources.</summary>
    internal class NativeCompressor
    {
        public byte[] Decompress(byte[] data) => throw new NotSupportedException("Compressed repository values need the product's native compressor, which is not part of this build.");
    }

    /// <summary>Encrypted repository values use the product's native cryptor, whose key is not in the sources.</summary>
    internal class NativeCryptor
    {
        private const string Missing = "Encrypted repository values need the product's native cryptor, which is not part of this build.";

        public byte[] Decrypt(byte[] data) => throw new NotSupportedException(Missing);

        public byte[] Encrypt(byte[] data) => throw new NotSupportedException(Missing);
    }

    /// <summary>
    /// Turns a stored VARIANT value of a repository column into text and back: strings (UTF-16),
    /// 64-bit integers, dates (OLE automation dates), booleans (VARIANT_BOOL) and currency
    /// (a 64-bit integer of ten-thousandths); text uses the invariant culture.
    /// </summary>
    internal class VariantStringifier
    {
        private const int VT_DATE = 5, VT_CY = 6, VT_BOOL = 7, VT_BSTR = 8, VT_I8 = 20, VT_LPSTR = 30, VT_LPWSTR = 31;

        public string Stringify(int variantType, byte[] data)
        {
            switch (variantType)
            {
                case VT_BSTR:
                case VT_LPWSTR:
                    return Encoding.Unicode.GetString(data).TrimEnd('\0');
                case VT_LPSTR:
                    return Encoding.Default.GetString(data).TrimEnd('\0');
                case VT_I8:
                    return BitConverter.ToInt64(data, 0).ToString(CultureInfo.InvariantCulture);
                case VT_DATE:
                    return DateTime.FromOADate(BitConverter.ToDouble(data, 0)).ToString("s", CultureInfo.InvariantCulture);
                case VT_BOOL:
                    return (BitConverter.ToInt16(data, 0) != 0).ToString();
                case VT_CY:
                    return (BitConverter.ToInt64(data, 0) / 10000m).ToString(CultureInfo.InvariantCulture);
                default:
                    throw new NotSupportedException($"Converting VARIANT type {variantType} to text");
            }
        }

        public static byte[] ToVariantData(int variantType, string text)
        {
            switch (variantType)
            {
                case VT_BSTR:
                case VT_LPWSTR:
                    return Encoding.Unicode.GetBytes(text);
                case VT_LPSTR:
                    return Encoding.Default.GetBytes(text);
                case VT_I8:
                    return BitConverter.GetBytes(long.Parse(text, CultureInfo.InvariantCulture));
                case VT_DATE:
                    return BitConverter.GetBytes(DateTime.Parse(text, CultureInfo.InvariantCulture).ToOADate());
                case VT_BOOL:
                    return BitConverter.GetBytes((short)(bool.Parse(text) ? -1 : 0));
                case VT_CY:
                    return BitConverter.GetBytes((long)(decimal.Parse(text, CultureInfo.InvariantCulture) * 10000m));
                default:
                    throw new NotSupportedException($"Converting text to VARIANT type {variantType}");
            }
        }
    }
}
