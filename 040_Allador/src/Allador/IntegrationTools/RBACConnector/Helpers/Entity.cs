using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Allador.IntegrationTools.RBACConnector.RollbaseApi;

namespace Allador.IntegrationTools.RBACConnector.Helpers
{
    /// <summary>
    /// A record of a platform object as the connector handles it: the object name and its field
    /// values by field name.
    /// </summary>
    public class Entity
    {
        public Entity(string name)
        {
            Name = name;
            Fields = new EntityFields();
        }

        public string Name { get; private set; }

        public EntityFields Fields { get; private set; }
    }

    /// <summary>The fields of an entity, one DataField per name, in the order they were set.</summary>
    public class EntityFields : IEnumerable<DataField>
    {
        private readonly List<DataField> _fields = new List<DataField>();

        /// <summary>Sets the field's value as text (null stays null), adding the field when missing.</summary>
        public void SetField(string name, object value)
        {
            string text = value == null ? null : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            DataField field = _fields.FirstOrDefault(f => f.name == name);
            if (field == null)
                _fields.Add(new DataField { name = name, value = text });
            else
                field.value = text;
        }

        public bool Remove(string name)
        {
            return _fields.RemoveAll(f => f.name == name) > 0;
        }

        public bool Contains(string name)
        {
            return _fields.Any(f => f.name == name);
        }

        public IEnumerator<DataField> GetEnumerator()
        {
            return _fields.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>How a step processes its records: which forms of values come back, whether a failing record stops the step, the date format of the connection.</summary>
    public class OperationProcessorHelper
    {
        /// <summary>Ids, names (display values) or both for lookup fields.</summary>
        public Allador.IntegrationTools.RBACConnector.Enums.ReturnMode ReturnMode { get; set; }

        /// <summary>True when the step's option is to abort on the first error.</summary>
        public bool AbortOnError { get; set; }

        /// <summary>The date format the connection's user works with (for dates read from the server).</summary>
        public string DateFormat { get; set; }
    }

    /// <summary>One condition of a select query: field, operator, value, and the optional cast and collation.</summary>
    public class Expression
    {
        public string FieldName { get; set; }
        public string Condition { get; set; }
        public string Value { get; set; }
        public string StringCastType { get; set; }
        public string Collation { get; set; }
    }

    /// <summary>Reads connection settings that the processors need.</summary>
    public static class ConnectionPropertiesHelper
    {
        public static QueryExpressionOptions ReadQueryExpressionOptions(RALVANO.IntegrationToolSDK.ConnectionProperties connectionProperties)
        {
            return new QueryExpressionOptions
            {
                MultiValueFilterSupport = Convert.ToBoolean(connectionProperties.GetField("MultiValueFilterSupport"))
            };
        }
    }

    public static class RollbaseFieldExtensions
    {
        /// <summary>The server column names of the fields, comma separated, "id" first.</summary>
        public static string ToIdColumnListString(this IEnumerable<RollbaseField> fields)
        {
            List<string> columns = new List<string> { "id" };
            foreach (RollbaseField field in fields)
            {
                string column = field.RollbaseFieldName ?? field.FieldName;
                if (!columns.Contains(column))
                    columns.Add(column);
            }
            return string.Join(", ", columns);
        }
    }
}
