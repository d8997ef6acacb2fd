/*
 * Feeds input data through a stored transformation. Setting TransformData parses the
 * transformation and seeds a case-insensitive table of its parameter values. LoadEmptyData or a
 * LoadData overload replaces the source document. Each read of TransformedXml then builds a fresh
 * engine over both, and the engine pulls parameter values back through GetProperty. Between calls
 * the host may read and overwrite values, but only for names the current transformation declares.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Dtl.Shared.DataObjects;
using RALVANO.StrongTypes;
using Tool.Shared.Classes;
using Tool.Shared.Helpers;

namespace Tool.Runtime
{
    /// <summary>
    /// Runs the step's transformation: TransformData takes the stored transformation, LoadData
    /// the input (XML text or a recordset, which becomes &lt;Recordset&gt;&lt;Row&gt;... XML), and
    /// TransformedXml gives the result. The transformation's parameters are the step properties
    /// the host reads and sets; their values are expanded by the namespace resolver.
    /// </summary>
    public class DtlEngineWrapper
    {
        private Transformation _transformation = new Transformation();
        /// <summary>
        /// Keys ignore case, so "Rate" and "RATE" are one parameter. If two declared parameters
        /// differ only in case, the later one's value wins.
        /// </summary>
        private readonly Dictionary<string, string> _parameterValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private XmlDocument _source = new XmlDocument();
        private IDatabaseConnectionsManager _connectionsManager;

        public INamespaceResolver NamespaceResolver { get; set; }

        public LargeString TransformData
        {
            set
            {
                _transformation = Transformation.FromXml(value?.Value);
                // The table is cleared first so that names from a previously set transformation
                // stop counting as supported properties.
                _parameterValues.Clear();
                foreach (var parameter in _transformation.Parameters)
                {
                    _parameterValues[parameter.Name] = parameter.Value;
                }
            }
        }

        public void LoadEmptyData()
        {
            _source = new XmlDocument();
        }

        public void LoadData(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            // The document is assigned only after LoadXml succeeds, so malformed XML throws
            // XmlException and leaves the previous source in place.
            _source = doc;
        }

        public void LoadData(IRecordset recordset)
        {
            var doc = new XmlDocument();
            var root = doc.AppendChild(doc.CreateElement(DtlHelper.RecordsetRootName));
            var columns = recordset.Columns.ToList();

            try
            {
                recordset.MoveFirst();
                // The only way out of this loop is the EndOfRecordsetException thrown by MoveFirst
                // or MoveNext. If MoveFirst throws it on an empty recordset, the result is just an
                // empty Recordset root. A row element is created only after a successful move, so
                // no empty trailing Row appears.
                while (true)
                {
                    var row = root.AppendChild(doc.CreateElement(DtlHelper.RecordsetRowName));
                    foreach (var column in columns)
                    {
                        var value = column.Value;
                        // Null and DBNull columns produce no element at all, not an empty one,
                        // which fits the recordset schema's minOccurs of zero.
                        if (value == null || value is DBNull)
                        {
                            continue;
                        }

                        // Column names are encoded into valid element names, for example "Order
                        // Date" becomes "Order_x0020_Date".
                        row.AppendChild(doc.CreateElement(DtlHelper.GetColumnElementName(column.Name))).InnerText = ToXmlText(value);
                    }

                    recordset.MoveNext();
                }
            }
            catch (EndOfRecordsetException)
            {
            }

            _source = doc;
        }

        private static string ToXmlText(object value)
        {
            switch (value)
            {
                // DateTime must be tested before IFormattable because DateTime implements it.
                // Booleans become lowercase "true"/"false", and other formattable values use
                // invariant culture, so 1234.5 is written as "1234.5" whatever the machine's
                // culture.
                case DateTime dateTime:
                    return XmlConvert.ToString(dateTime, XmlDateTimeSerializationMode.RoundtripKind);
                case bool boolean:
                    return XmlConvert.ToString(boolean);
                case byte[] bytes:
                    return Convert.ToBase64String(bytes);
                case IFormattable formattable:
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                default:
                    return value.ToString();
            }
        }

        /// <summary>
        /// The loaded input transformed; empty when the transformation has no mappings.
        /// </summary>
        public string TransformedXml
        {
            get
            {
                // The callback returns null for undeclared names and the expanded string for
                // declared ones. Because the engine is built on every read, each read reruns the
                // transformation with the current parameters and source.
                var engine = new TransformationEngine(_transformation, name => IsPropertySupported(name) ? Convert.ToString(GetProperty(name), CultureInfo.InvariantCulture) : null);
                var output = engine.Transform(_source);
                return output == null ? string.Empty : output.OuterXml;
            }
        }

        /// <summary>
        /// The script the transformation exposes to the task's VBScript.
        /// </summary>
        public string VBScript => _transformation.Script;

        public bool IsPropertySupported(string propertyName)
        {
            return _parameterValues.ContainsKey(propertyName);
        }

        public object GetProperty(string propertyName)
        {
            string value;
            if (!_parameterValues.TryGetValue(propertyName, out value))
            {
                throw new ArgumentException("Unknown property " + propertyName, nameof(propertyName));
            }

            // Only the stored raw value is ever expanded, so expansion runs again on each read. A
            // missing resolver or an empty value skips it.
            if (NamespaceResolver != null && !string.IsNullOrEmpty(value))
            {
                value = NamespaceResolver.ExpandText(value, true);
            }

            return value;
        }

        public void SetProperty(string propertyName, object value)
        {
            if (!_parameterValues.ContainsKey(propertyName))
            {
                throw new ArgumentException("Unknown property " + propertyName, nameof(propertyName));
            }

            // Values are stored as invariant strings, so 1.5 becomes "1.5" and null becomes an
            // empty string.
            _parameterValues[propertyName] = Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public void SetConnectionsManager(IDatabaseConnectionsManager connectionsManager)
        {
            _connectionsManager = connectionsManager;
        }
    }
}
