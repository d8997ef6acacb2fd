using System;
using System.Collections.Generic;

namespace RALVANO.StrongTypes
{
    /// <summary>
    /// Field access to the data of a store entry (step or global settings); fields are addressed by
    /// name or by chunk id, encrypted fields take the key they were written with.
    /// </summary>
    public interface IEntryData
    {
        void SetField(int fieldID, object value);
        void SetField(string fieldName, object value);
        void SetEncryptedField(int fieldID, string encKey, object value);
        void SetEncryptedField(string fieldName, string encKey, object value);
        object GetField(int fieldID);
        object GetField(string fieldName);
        object GetEncryptedField(int fieldID, string encKey);
        object GetEncryptedField(string fieldName, string encKey);
        void DeleteField(int fieldID);
        void DeleteField(string fieldName);
    }

    /// <summary>
    /// A store entry: its field data plus the entry operations (children, save, delete).
    /// </summary>
    public interface IStoreEntry : IEntryData, IDisposable
    {
        string Name { get; set; }
        string Description { get; set; }
        byte[] ToBinary();
        void FromBinary(byte[] fromBinary);
        IStoreEntry CreateEntry(Guid entryTypeGuid);
        void DeleteEntry();
        IStoreEntry FindFirstChildEntry(Guid entryTypeGuid);
        IStoreEntry FindNextChildEntry();
        void SaveEntry();
        void CopyFrom(IStoreEntry entry);
        IObjectMap GetObjectMapField();
        void SetObjectMapField(IObjectMap value);
    }

    /// <summary>
    /// An object of the task (step output, variable, ...) that a step can map as its source.
    /// </summary>
    public interface IMappableObject
    {
        /// <summary>The name of the step property (or variable) the object stands for.</summary>
        string ParameterName { get; }
        /// <summary>The kind of object.</summary>
        ObjectType Type { get; }
        /// <summary>The configuration of the step that exposes the object, or null.</summary>
        object ObjectConfig { get; }
        /// <summary>The name shown for the object: its step and property.</summary>
        string ParameterSourceDisplayName { get; }
    }

    /// <summary>
    /// The objects of the task a step editor can choose from.
    /// </summary>
    public interface IMappableObjects
    {
        IList<IMappableObject> GetObjects(ObjectType objectType);
        IList<IMappableObject> GetObjects(ObjectType objectType, Guid toolGuid);
    }

    /// <summary>
    /// Named sources selected by a step.
    /// </summary>
    public interface IObjectMap
    {
        void Add(string name, IMappableObject mappableObject);
        IMappableObject Item(string name);
        void Clear();
    }

    /// <summary>
    /// The objects a step exposes to the steps after it.
    /// </summary>
    public interface IExposedObjectsList
    {
        void AddObject(ObjectType objectType, string propertyName, string propertyDisplayName);
    }

    /// <summary>
    /// The properties of a custom exposed object.
    /// </summary>
    public interface IExposedPropertiesList
    {
        void AddProperty(string propertyName);
        string GetProperty(int index);
        int Count { get; }
    }

    /// <summary>
    /// Data shared between the tool instances of one host.
    /// </summary>
    public interface ISharedData
    {
    }

    /// <summary>
    /// Gives a tool's global settings editor access to the store entries of the steps.
    /// </summary>
    public interface IStepEntryAccessor
    {
    }

    /// <summary>
    /// A category a tool is listed in, with the tool's position in it and the category's position.
    /// </summary>
    public class ToolCategory
    {
        public ToolCategory(string name, int toolPosition, int categoryPosition)
        {
            Name = name;
            ToolPosition = toolPosition;
            CategoryPosition = categoryPosition;
        }

        public string Name { get; }
        public int ToolPosition { get; }
        public int CategoryPosition { get; }
    }

    /// <summary>
    /// Raised when an event tool's configuration is saved.
    /// </summary>
    public class SaveEventConfigArgs : EventArgs
    {
    }

    /// <summary>
    /// Run-time side of a step: set up with its entries and the host services, then run.
    /// </summary>
    public interface IRuntimeInitialise
    {
        void Initialise(IStoreEntry stepData, IStoreEntry globalData, IStatusUpdater statusUpdater, ILogger logger, IIterationCounter counter, IToolDebugger toolDebugger);
        void PostInitialise(INamespaceResolver namespaceResolver, IToolMemoryRuntime toolMemoryRuntime);
        void Run();
        bool ActiveMode { get; set; }
    }

    /// <summary>
    /// Properties of a running step that a script can read and write by name.
    /// </summary>
    public interface IResolveDynamicProperty
    {
        bool IsPropertySupported(string propertyName);
        object GetProperty(string propertyName);
        void SetProperty(string propertyName, object value);
    }

    /// <summary>
    /// Gives the VBScript a step exposes to the task script.
    /// </summary>
    public interface IExposeToolVBScript
    {
        string VBScript { get; }
    }

    public interface IStatusUpdater
    {
        void UpdateStepStatusProgress(StepStatus status, string progressText);
        void UpdateStepProgress(string progressText);
    }

    public interface ILogger
    {
        void LogEvent(LogEventType eventType, string message, int errorCode);
    }

    /// <summary>
    /// Counts of the items a step processed with and without success.
    /// </summary>
    public interface IIterationCounter
    {
        int SuccessCount { get; set; }
        int FailureCount { get; set; }
    }

    /// <summary>
    /// Resolves task variables and markers in the text of a step at run time.
    /// </summary>
    public interface INamespaceResolver
    {
        object ResolveMarker(string marker);
        string ExpandText(string text, bool expandAll);
        void DisposeResolvedObject(object resolvedObject);
    }

    /// <summary>
    /// The database connections of the host, shared with a step.
    /// </summary>
    public interface IDatabaseConnectionsManager
    {
    }

    public interface ISharedDatabaseConnections
    {
        void SetConnectionsManager(IDatabaseConnectionsManager connectionsManager);
    }

    public interface ILicenseInformation
    {
        string GetLicenseDetails(bool shortVersion, LicenseKeyUserInformation licenseKeyInformation);
        string GetLicenseKeyTypeCode();
    }

    public interface IBPAToolConfig
    {
        string GetBPAVectorIcon(IconType Type);
    }

    public interface IBPAToolGlobal
    {
        string GetBPAVectorIcon(IconType Type);
        string GetCategoryIcon(string category);
    }

    /// <summary>
    /// Data types of the columns of a recordset schema; the second names are the ones other
    /// tools use for the same types.
    /// </summary>
    public enum ColumnDataType
    {
        Ascii = 0,
        Integer = 1,
        Date = 2,
        Time = 3,
        DateTime = 4,
        Binary = 5,
        Base32 = 6,
        Numeric = 7,
        CustomData = 8,
        varchar = Ascii,
        int_ = Integer,
        decimal_ = Numeric,
        ColumnString = Ascii,
        ColumnInteger = Integer,
        ColumnDate = Date,
        ColumnTime = Time,
        ColumnBlob = Binary,
        ColumnNumeric = Numeric,
        ColumnCustomData = CustomData,
    }

    /// <summary>
    /// Name, type and size of a column a step exposes.
    /// </summary>
    public class ColumnDescriptor
    {
        public ColumnDescriptor(string name, ColumnDataType dataType, int size)
        {
            Name = name;
            DataType = dataType;
            Size = size;
        }

        public string Name { get; }
        /// <summary>The name under which 027, 028 and 051 read it.</summary>
        public string ColumnName => Name;
        public ColumnDataType DataType { get; }
        public int Size { get; }
    }

    /// <summary>
    /// The value types of a recordset column at run time.
    /// </summary>
    public enum ColumnType
    {
        Char,
        ByteUnsigned,
        SingleInteger,
        LongInteger,
        LongUnsigned,
        SingleReal,
        DoubleReal,
        DoublePrecisionReal,
        Currency,
        Decimal,
        DateTime,
        // The .NET value kinds 051 names.
        CustomData,
        BigInteger,
        ByteArray,
        Byte,
        SByte,
        Blob,
        DBNull,
        Date,
        Error,
        Single,
        Object,
        SqlXml,
        String,
        TimeSpan,
        UInt16,
        UInt32,
        UInt64,
        Boolean,
        DateTimeOffset,
        Null,
    }

    public interface IColumn
    {
        int Index { get; }
        ColumnType DataType { get; }
        object Value { get; }
        string Name { get; }
        int Size { get; }
    }

    /// <summary>
    /// A forward-only recordset; MoveFirst and MoveNext throw EndOfRecordsetException past the end.
    /// </summary>
    public interface IRecordset
    {
        IList<IColumn> Columns { get; }
        void MoveFirst();
        void MoveNext();
        IColumn GetColumn(string columnName);
    }

    public interface IRecordsetAdv
    {
        int RowCount { get; }
    }

    public interface IRecordsetInformation
    {
        IList<ColumnDescriptor> ColumnSchema { get; }
    }

    public interface IRecordsetInformationAccessor
    {
        IRecordsetInformation GetRecordsetInformation();
    }

    /// <summary>
    /// Format and content type of the documents a formatter step produces.
    /// </summary>
    public interface IDocumentInformation
    {
        string Format { get; }
        string ContentType { get; }
    }

    /// <summary>
    /// A step output that formats documents from the rows of a recordset.
    /// </summary>
    public interface IDocumentFormatter
    {
        void InitialiseDocumentFormatter(IDocumentFormatterEvents documentFormatterEvents);
        IRecordset GetRecordset();
        void AppendDocumentPartFromRow();
        void EndDocumentFormat();
        string GetContentType(int paramInstanceID);
    }

    public interface IDocumentFormatterEvents
    {
        void NotifyDocumentFinished(string contentType, string fileExtension, System.IO.Stream document, IList<Attachment> attachments);
    }

    /// <summary>
    /// A file attached to a formatted document.
    /// </summary>
    public class Attachment
    {
        public Attachment(string name, byte[] data, int size, string mimeContentType = null)
        {
            Name = name;
            Data = data;
            Size = size;
            MimeContentType = mimeContentType;
        }

        /// <summary>
        /// Takes the attachment from a stream, read from its current position to its end.
        /// </summary>
        public Attachment(string name, System.IO.Stream data, int size, string mimeContentType = null)
            : this(name, ReadAll(data), size, mimeContentType)
        {
        }

        private static byte[] ReadAll(System.IO.Stream data)
        {
            using (var copy = new System.IO.MemoryStream())
            {
                data.CopyTo(copy);
                return copy.ToArray();
            }
        }

        public string Name { get; }
        public byte[] Data { get; }
        public int Size { get; }
        public string MimeContentType { get; }
    }

    /// <summary>
    /// Thrown when a tool is asked for a property it does not have.
    /// </summary>
    public class PropertyNotFoundException : Exception
    {
        public PropertyNotFoundException() { }
        public PropertyNotFoundException(string message) : base(message) { }
    }

    /// <summary>
    /// Thrown when a field is read that the entry does not hold.
    /// </summary>
    public class FieldNotFoundException : Exception
    {
        public FieldNotFoundException() { }
        public FieldNotFoundException(string message) : base(message) { }
    }

    /// <summary>
    /// Thrown when a recordset is moved past its last row.
    /// </summary>
    public class EndOfRecordsetException : Exception
    {
        public EndOfRecordsetException() { }
        public EndOfRecordsetException(string message) : base(message) { }
    }
}
