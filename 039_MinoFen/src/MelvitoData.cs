/*
 * Plain classes with public fields make up the stored step configuration, and ToolData gathers
 * them. Each StoreField property is one entry field and passes through the attribute's Serializer,
 * which is always DefaultStoreFieldSerializer: strings and numbers are stored directly, while
 * nested parts such as NodeData or the lists become XML text. Field initializers create the lists
 * and format parts, so a new object, or one that XmlSerializer builds from XML lacking an element,
 * starts with empty lists and default formats rather than null. The row interfaces are only
 * contracts; what they return is decided by their implementations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

// Data contract of the HTML document formatter: the step configuration stored in the step entry
// (ToolData and its parts) and the row interfaces the run-time engine (DalraRa) and its cache
// (ZennoRen) pass around. The code spells this namespace both "FahData" and "MelvitoData"; it is
// one namespace, MelvitoData.
namespace MelvitoData
{
    #region Rows

    public interface IDataRow
    {
        /// <summary>
        /// Values are looked up by column name and typed as object, so callers cast or convert
        /// them.
        /// </summary>
        object this[string column] { get; }
    }

    /// <summary>
    /// The value as it came from the source, before column conversion.
    /// </summary>
    public interface IOriginalDataRow
    {
        object this[string column] { get; }
    }

    /// <summary>
    /// A row that can be copied so its values survive the next MoveNext.
    /// </summary>
    public interface IDataRowWithCache : IDataRow
    {
        IDataRow Cache();
    }

    public class ColumnCondition
    {
        public string Column;
        public object Value;
    }

    public class OrderColumn
    {
        public string Column;
        public bool Literal;
        public bool Descending;
    }

    public interface IQueryableDataRows
    {
        /// <summary>
        /// Conditions and sort columns are passed as plain sequences of ColumnCondition and
        /// OrderColumn; how they are matched and ordered is left to the implementation.
        /// </summary>
        IEnumerable<IDataRow> Query(IEnumerable<ColumnCondition> conditions, IEnumerable<OrderColumn> order);
    }

    public interface IIndexableDataRows
    {
        void CreateIndex(IEnumerable<string> columns);
    }

    public interface IDataColumn
    {
        string Name { get; }
    }

    public interface IDataTable : IEnumerable<IDataRow>
    {
        IReadOnlyList<IDataColumn> Columns { get; }
    }

    public interface IDataSource
    {
        IDataTable GetTable(string id);
    }

    /// <summary>
    /// Small key/value store kept per step on the designer machine.
    /// </summary>
    public interface ISimpleStorage
    {
        string Get(string key);
        void Set(string key, string value);
    }

    #endregion

    #region Enumerations

    /// <summary>
    /// The first member of each enumeration is its zero value, so a new or unset field takes it:
    /// AggregationMode.None, FieldKind.Local, FieldErrorMode.Embed, FieldFormatKind.Text and so on.
    /// </summary>
    public enum AggregationMode
    {
        None,
        Sum,
        Count,
        Min,
        Max,
        Average,
    }

    public enum FieldKind
    {
        Local,
        External,
    }

    public enum FieldErrorMode
    {
        Embed,
        Fail,
    }

    public enum FieldFormatKind
    {
        Text,
        Numeric,
        DateTime,
        Currency,
    }

    public enum DataSourceKind
    {
        Recordset,
        Xml,
    }

    public enum DocumentGenerationOption
    {
        None,
        PerRow,
        WhenColumnsChange,
    }

    public enum DataColumnSettingsDataType
    {
        Unknown,
        DateTime,
        Decimal,
        DoublePrecisionReal,
        LongInteger,
    }

    /// <summary>
    /// FailOptions is stored in ToolData.TaskFail through DefaultStoreFieldSerializer as its
    /// number, so the order of its members is part of the stored data.
    /// </summary>
    public enum FailOptions
    {
        Continue,
        Fail,
    }

    #endregion

    #region Configuration

    public class CultureInfoData
    {
        public string Name;
    }

    public class TextFormatData
    {
        public bool Trim;
        public bool Raw;
    }

    public class NumericFormatData
    {
        /// <summary>
        /// These defaults apply to new objects and to XML that omits the field: system culture on,
        /// two decimal digits, and negative pattern 1, which FieldFormatModel copies into
        /// NumberNegativePattern when custom settings are on.
        /// </summary>
        public bool UseSystem = true;
        public CultureInfoData Culture;
        public bool UseCustom;
        public string DecimalSeparator;
        public int DecimalDigits = 2;
        public string GroupSeparator;
        public int[] GroupSizes;
        public string NegativeSign;
        public int NegativePattern = 1;
    }

    /// <summary>
    /// Currency settings inherit every numeric field, so a currency part has its own UseSystem,
    /// culture, separators and digits besides the symbol.
    /// </summary>
    public class CurrencyFormatData : NumericFormatData
    {
        public string Symbol;
        public int PositivePattern;
    }

    public class DateTimeFormatData
    {
        public bool UseSystem = true;
        public CultureInfoData Culture;
        public string Pattern;
    }

    public class FieldFormatData
    {
        public FieldFormatKind Kind;
        /// <summary>
        /// Each part starts already created, but FieldFormatModel still replaces any part that is
        /// null when it wraps the data.
        /// </summary>
        public TextFormatData Text = new TextFormatData();
        public NumericFormatData Numeric = new NumericFormatData();
        public DateTimeFormatData DateTime = new DateTimeFormatData();
        public CurrencyFormatData Currency = new CurrencyFormatData();
    }

    public class FieldData
    {
        public string Name;
        public FieldKind Kind;
        /// <summary>Column name for a local field, marker for an external one.</summary>
        public string Value;
        public FieldErrorMode ErrorMode;
        public FieldFormatData Format = new FieldFormatData();
    }

    public class RelationshipData
    {
        public string ParentColumn;
        public string ChildColumn;
    }

    public class NodeColumnData
    {
        public string Name;
        public string Column;
        public AggregationMode Aggregation;
    }

    public class NodeData
    {
        public string Id;
        public string Name;
        public string DataSourceId;
        public string DataTable;
        public DocumentGenerationOption GenerationOption;
        public List<string> GenerationColumns = new List<string>();
        public List<string> GroupColumns = new List<string>();
        public List<RelationshipData> Relationships = new List<RelationshipData>();
        public List<NodeColumnData> Columns = new List<NodeColumnData>();
        public List<FieldData> Fields = new List<FieldData>();
        /// <summary>
        /// Children make up the node tree that GetGeneratorNode searches by Id.
        /// </summary>
        public List<NodeData> Children = new List<NodeData>();
    }

    public class DataColumnData
    {
        public string Name;
        /// <summary>CLR type name, read with Type.GetType.</summary>
        public string Type;
        public int Size;

        /// <summary>
        /// Kept out of XML so that only ColumnDataTypeValue is written; otherwise the field and the
        /// property would both claim the element name ColumnDataType.
        /// </summary>
        [XmlIgnore]
        public RALVANO.StrongTypes.ColumnDataType ColumnDataType;

        /// <summary>Stored as its number: the enumeration has several names for one value.</summary>
        [XmlElement("ColumnDataType")]
        public int ColumnDataTypeValue
        {
            get => (int)ColumnDataType;
            // Any integer is accepted on read and cast without a check, including values that have
            // no name in the enumeration.
            set => ColumnDataType = (RALVANO.StrongTypes.ColumnDataType)value;
        }
    }

    public class DataTableData
    {
        public string Id;
        public string Name;
        public List<DataColumnData> Columns = new List<DataColumnData>();
    }

    public class DataSourceData
    {
        public string Id;
        public string Name;
        public DataSourceKind Kind;
        public List<DataTableData> Tables = new List<DataTableData>();
    }

    public class DecimalSettingsData
    {
        public int? Decimals;
    }

    public class DoubleSettingsData
    {
        public int? Digits;
    }

    public class DataColumnSettingsData
    {
        public string Name;
        public DataColumnSettingsDataType DataType;
        public CultureInfoData Culture;
        public DecimalSettingsData Decimal = new DecimalSettingsData();
        public DoubleSettingsData Double = new DoubleSettingsData();
    }

    public class DataTableSettingsData
    {
        public string Id;
        public List<DataColumnSettingsData> Columns = new List<DataColumnSettingsData>();
    }

    public class DataSourceSettingsData
    {
        public string Id;
        public List<DataTableSettingsData> Tables = new List<DataTableSettingsData>();
    }

    public class ResourceData
    {
        public string Name;
        public string MimeType;
        public byte[] Data;
    }

    public class MapItemData
    {
        public string Property;
        public string DataSource;
    }

    public class MapData
    {
        public List<MapItemData> Items = new List<MapItemData>();
    }

    /// <summary>
    /// The step configuration; each StoreField property is one field of the step entry.
    /// </summary>
    public class ToolData
    {
        [StoreField("Html")]
        public string Html { get; set; }

        /// <summary>Written by the designer on its own after a compile, never by Serialize.</summary>
        [StoreField("Assembly", IsReadOnly = true)]
        public byte[] Assembly { get; set; }

        [StoreField("Root")]
        public NodeData Root { get; set; }

        [StoreField("Generator")]
        public string Generator { get; set; }

        /// <summary>
        /// Initialized so that a new ToolData has empty lists and an empty map instead of null.
        /// </summary>
        [StoreField("DataSources")]
        public List<DataSourceData> DataSources { get; set; } = new List<DataSourceData>();

        [StoreField("DataSourcesSettings")]
        public List<DataSourceSettingsData> DataSourcesSettings { get; set; } = new List<DataSourceSettingsData>();

        [StoreField("Resources")]
        public List<ResourceData> Resources { get; set; } = new List<ResourceData>();

        [StoreField("Map")]
        public MapData Map { get; set; } = new MapData();

        [StoreField("TaskFail")]
        public FailOptions TaskFail { get; set; }

        [StoreField("GroupByStringCompatibility")]
        public bool GroupByStringCompatibility { get; set; }

        /// <summary>Data sources offered by the task while the designer is open; not stored.</summary>
        public List<DataSourceData> CurrentDataSources { get; set; }

        /// <summary>
        /// Generator holds a node Id. The search runs over every node that Algorithm.Flatten yields
        /// from Root through Children and takes the first one with that Id, or returns null when
        /// Generator or Root is unset or nothing matches.
        /// </summary>
        public NodeData GetGeneratorNode()
        {
            if (Generator == null || Root == null) return null;
            return MinoFen.Algorithm.Flatten(Root, e => e.Children).FirstOrDefault(e => e.Id == Generator);
        }
    }

    /// <summary>
    /// What the designer edits: the step's name and description with its tool configuration.
    /// </summary>
    public class ConfigData
    {
        public string Name;
        public string Description;
        public ToolData Tool;
    }

    #endregion

    #region Store fields

    public interface IStoreFieldSerializer
    {
        object Serialize(Type type, object value);
        object Deserialize(Type type, object value);
    }

    /// <summary>
    /// Strings, byte arrays, numbers and booleans are stored as they are, enumerations as their
    /// number, anything else as XML text.
    /// </summary>
    public class DefaultStoreFieldSerializer : IStoreFieldSerializer
    {
        public static readonly DefaultStoreFieldSerializer Instance = new DefaultStoreFieldSerializer();

        /// <summary>
        /// decimal is not a primitive type, so it is named here. DateTime, Guid and other structs
        /// are not plain and go through XML.
        /// </summary>
        private static bool IsPlain(Type type) =>
            type == typeof(string) || type == typeof(byte[]) || type.IsPrimitive || type == typeof(decimal);

        public object Serialize(Type type, object value)
        {
            // Null is stored as null for every type, before any other check.
            if (value == null) return null;
            // Enumerations become an int through Convert.ToInt32, whatever their underlying type.
            // A value beyond the int range throws OverflowException.
            if (type.IsEnum) return Convert.ToInt32(value);
            if (IsPlain(type)) return value;
            // A new XmlSerializer is built for each call, and the XML text is returned as a
            // string.
            var serializer = new XmlSerializer(type);
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, value);
                return writer.ToString();
            }
        }

        public object Deserialize(Type type, object value)
        {
            // A null or DBNull value gives the type's default: 0 or false for numbers and
            // booleans, the zero member for an enumeration, and null for reference types.
            if (value == null || value == DBNull.Value)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            // Enum.ToObject turns the stored number back into the member; for FailOptions, 1 reads
            // back as Fail.
            if (type.IsEnum) return Enum.ToObject(type, Convert.ToInt32(value));
            if (type == typeof(string) || type == typeof(byte[])) return value;
            // Numbers are converted with the invariant culture, so a stored string "1.5" reads as
            // 1.5 for a double on any machine.
            if (IsPlain(type)) return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
            var serializer = new XmlSerializer(type);
            // The stored value must be the XML string that Serialize wrote; any other object type
            // fails the cast with InvalidCastException.
            using (var reader = new StringReader((string)value))
            {
                return serializer.Deserialize(reader);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class StoreFieldAttribute : Attribute
    {
        public StoreFieldAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Always the shared DefaultStoreFieldSerializer, so no property can choose another.
        /// </summary>
        public IStoreFieldSerializer Serializer => DefaultStoreFieldSerializer.Instance;
    }

    #endregion
}
