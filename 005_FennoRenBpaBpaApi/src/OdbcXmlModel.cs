/*
 * Data contracts that describe one ODBC connection as XML under XML_NAMESPACE. The root contract,
 * named Connection, holds a Parameters part and a SourceObjects part. Parameters carries the
 * connection string, database and driver details, while SourceObjects keeps raw byte blobs, which
 * are written as base64. DriverInfo holds the driver capabilities, and its MarshalAs attributes
 * also give it a fixed native layout, so the same struct can be marshalled to and from unmanaged
 * memory and also serialized. The nested enums type several DriverInfo fields.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// A static container only: it holds the namespace constant and the nested contracts and is
    /// never instantiated.
    /// </summary>
    internal static class OdbcXmlModel
    {
        /// <summary>
        /// namespace usefull for external applications as blueprint creators, in their parsing definition of bpa repos and reordering of data object without breaking the application
        /// </summary>
        private const string XML_NAMESPACE = "http://fennoren.example/FennoRen.Bpa.BpaApi/ConnectionsXml/Core/OdbcConnection";

        /// <summary>
        /// As a root this writes an element named Connection in XML_NAMESPACE. With no Order set,
        /// members are written alphabetically, so Parameters comes before SourceObjects, and on
        /// read an element out of that order is skipped and its member stays at its default.
        /// </summary>
        [DataContract(Name = "Connection", Namespace = OdbcXmlModel.XML_NAMESPACE)]
        public class OdbcConnection
        {
            [DataMember]
            public OdbcConnectionParameters Parameters { get; set; }

            [DataMember]
            public OdbcConnectionOrigin SourceObjects { get; set; }
        }

        /// <summary>
        /// Both arrays are written as base64 text, with ConnectionCharactaristic first by
        /// alphabetical order. A missing element leaves its array null.
        /// </summary>
        [DataContract(Namespace = OdbcXmlModel.XML_NAMESPACE)]
        public class OdbcConnectionOrigin
        {
            [DataMember]
            public byte[] ConnectionEntry { get; set; }

            [DataMember]
            public byte[] ConnectionCharactaristic { get; set; }
        }

        /// <summary>
        /// Elements follow ordinal alphabetical order, not declaration order: ConnectionString,
        /// Database, DriveName, DriverInfo, Identifiers, ProductFullName. DriveName precedes
        /// DriverInfo because capital N sorts before lowercase r.
        /// </summary>
        [DataContract(Name = "Parameters", Namespace = OdbcXmlModel.XML_NAMESPACE)]
        public class OdbcConnectionParameters
        {
            [DataMember]
            public string ConnectionString { get; set; }

            [DataMember]
            public string DriveName { get; set; }

            [DataMember]
            public string Database { get; set; }

            [DataMember]
            public string ProductFullName { get; set; }

            /// <summary>
            /// DriverInfo is a struct, so this is never null; a missing element leaves every field
            /// at 0 or null.
            /// </summary>
            [DataMember]
            public DriverInfo DriverInfo { get; set; }

            /// <summary>
            /// The initializer only runs for objects made with new. DataContractSerializer builds
            /// instances without running constructors or initializers, so after reading XML that
            /// lacks Identifiers this property is null.
            /// </summary>
            [DataMember]
            public Identities Identifiers { get; set; } = new Identities();
        }

        //
        // Present Buffer Enum Values
        //
        [DataContract]
        internal enum PRESENTATION_ORDER
        {
            /// <summary>
            /// [DataContract] on an enum limits serialization to [EnumMember] values, which are
            /// written by name, so PO_SORTED appears as text rather than 1. Serializing any value
            /// that is not a listed member throws. These enums set no Namespace, so they take the
            /// default contract namespace built from the CLR namespace, not XML_NAMESPACE.
            /// </summary>
            [EnumMember]
            PO_NATURAL = 0x00000000,
        [EnumMember]
            PO_SORTED = 0x00000001
        } ;

        //
        // Catalog/Database location in SELECT
        //
        [DataContract]
        internal enum DI_CATALOG_LOCATION
        {
            [EnumMember]
            DI_CAT_START = 0x0000,
            [EnumMember]
            DI_CAT_END = 0x0001,
            [EnumMember]
            DI_CAT_UNKNOWN = 0x0002
        } ;



        //
        //  Isolation level
        //
        [DataContract]
        internal enum TXN_ISOLATION_OPT
        {
            /// <summary>
            /// Types DriverInfo.TxnOptions. Since XML stores names, renaming a member breaks
            /// reading XML that was already written with the old name.
            /// </summary>
            [EnumMember]
            TXN_ISOLATION_DEFAULT = 0x0000,
            [EnumMember]
            TXN_ISOLATION_READ_COMMITTED = 0x0001,
            [EnumMember]
            TXN_ISOLATION_READ_UNCOMMITTED = 0x0002,
            [EnumMember]
            TXN_ISOLATION_REPEATABLE_READ = 0x0003,
            [EnumMember]
            TXN_ISOLATION_SERIALIZABLE = 0x0004
        } ;

        //
        // Null Collation
        //
        [DataContract]
        internal enum DI_NULL_COLLATE
        {
            [EnumMember]
            DI_NULL_COLLATE_LOW = 0x00000000,
            [EnumMember]
            DI_NULL_COLLATE_HIGH = 0x00000001,
            [EnumMember]
            DI_NULL_COLLATE_END = 0x00000002,
            [EnumMember]
            DI_NULL_COLLATE_START = 0x00000003,
            [EnumMember]
            DI_NULL_COLLATE_UNKNOWN = 0x00000004
        } ;

        //
        // Where aggregates are allowed.
        //
        [DataContract]
        internal enum DI_GROUPING
        {
            [EnumMember]
            DI_GROUPING_NONE = 0x00000000,
            [EnumMember]
            DI_GROUPING_SEL_ONLY = 0x00000001,
            [EnumMember]
            DI_GROUPING_SEL_ANY = 0x00000002,
            [EnumMember]
            DI_GROUPING_ANY = 0x00000003
        } ;


        //
        //  Join Types
        //
        [DataContract]
        internal enum DI_JOIN_TYPE
        {
            /// <summary>
            /// Types DriverInfo.JoinTypes. There is no [Flags] attribute, so a combined value such
            /// as 3 is not a listed member and fails to serialize.
            /// </summary>
            [EnumMember]
            DI_JT_SQL89_EB = 0x00000000,
            [EnumMember]
            DI_JT_SQL89_TB = 0x00000001,
            [EnumMember]
            DI_JT_SQL92 = 0x00000002
        } ;


        /// <summary>
        /// Serves both marshalling and XML. With no StructLayout, the struct gets the default
        /// sequential layout, so native offsets follow field order, and each ByValTStr field is an
        /// inline character buffer whose SizeConst counts characters. Only [DataMember] fields
        /// reach the XML, so the three fields without it keep their native slot but are dropped on
        /// write and come back as 0 or null on read.
        /// </summary>
        [DataContract(Namespace = OdbcXmlModel.XML_NAMESPACE)]
        internal struct DriverInfo
        {


            //
            // Driver Specific
            //
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            [DataMember]
            public String DriverName;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            [DataMember]
            public String DBMS;

            /// <summary>
            /// U4 puts an unsigned 32-bit native value into a signed Int32, so a native 0xFFFFFFFF
            /// reads as -1 and is written to XML as -1.
            /// </summary>
            [MarshalAs(UnmanagedType.U4)]
            [DataMember]
            public Int32 CursorMask;

            /// <summary>
            /// ByValTStr keeps room for the terminating null, so a SizeConst of 32 holds at most 31
            /// characters, and longer strings are cut short when marshalled out.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            [DataMember]
            public String CurDateFunc;

            [MarshalAs(UnmanagedType.U4)]
            [DataMember]
            public Int32 SQLGenOpt;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 60)]
            [DataMember]
            public String TableTypes;

            /// <summary>
            /// Has its native slot but is not written to XML, so a value read back from XML has 0
            /// here.
            /// </summary>
            [MarshalAs(UnmanagedType.I4)]
            public Int32 dCurrency;

            /// <summary>
            /// Fourteen inline bytes in the native layout. The array is not serialized, so after
            /// reading XML it is null.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
            public byte[] RESERVED;

            [MarshalAs(UnmanagedType.I4)]
            [DataMember]
            public PRESENTATION_ORDER PresentationOrder;

            [MarshalAs(UnmanagedType.I4)]
            [DataMember]
            public TXN_ISOLATION_OPT TxnOptions;

            /// <summary>
            /// The buffer length comes from DefaultConstants, and changing that constant moves the
            /// native offset of every later field.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DefaultConstants.DI_CHAR128)]
            [DataMember]
            public String SpecialChars;

            [MarshalAs(UnmanagedType.I4)]
            public Int32 ReservedWords;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DefaultConstants.DI_CHAR64)]
            [DataMember]
            public String TableTerm;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DefaultConstants.DI_CHAR64)]
            [DataMember]
            public String SchemaTerm;

            [MarshalAs(UnmanagedType.I4)]
            [DataMember]
            public Int32 SchemasInSelect;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DefaultConstants.DI_CHAR64)]
            [DataMember]
            public String CatalogTerm;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DefaultConstants.DI_CHAR8)]
            [DataMember]
            public String CatalogSeparator;

            [MarshalAs(UnmanagedType.I4)]
            [DataMember]
            public Int32 CatalogsInSelect;

            /// <summary>
            /// There is no MarshalAs here: an enum marshals as its underlying int, the same four
            /// bytes as the I4 fields around it.
            /// </summary>
            [DataMember]
            public DI_CATALOG_LOCATION CatalogLocation;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DefaultConstants.DI_CHAR8)]
            [DataMember]
            public String LitIDPrefix;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DefaultConstants.DI_CHAR8)]
            [DataMember]
            public String LitIDSuffix;

            [MarshalAs(UnmanagedType.U4)]
            [DataMember]
            public Int32 MaxLenLiteral;

            [MarshalAs(UnmanagedType.I4)]
            [DataMember]
            public Int32 LeftJoins;

            [MarshalAs(UnmanagedType.I4)]
            [DataMember]
            public Int32 RightJoins;

            [MarshalAs(UnmanagedType.I4)]
            [DataMember]
            public Int32 NestedJoins;

            [MarshalAs(UnmanagedType.I4)]
            [DataMember]
            public Int32 OuterJoinsEqualOnly;

            [DataMember]
            public DI_JOIN_TYPE JoinTypes;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DefaultConstants.DI_CHAR8)]
            [DataMember]
            public String OuterJoinSymbol;

            [MarshalAs(UnmanagedType.I4)]
            [DataMember]
            public Int32 OrderByRequiredInSelect;

            [MarshalAs(UnmanagedType.I4)]
            [DataMember]
            public Int32 ExpressionsInOrderBy;

            [MarshalAs(UnmanagedType.U4)]
            [DataMember]
            public Int32 MaxOrderByColumns;

            [DataMember]
            public DI_NULL_COLLATE NullCollation;

            [MarshalAs(UnmanagedType.I4)]
            [DataMember]
            public Int32 NullConcat;

            [MarshalAs(UnmanagedType.U4)]
            [DataMember]
            public Int32 DefaultSample;

            [MarshalAs(UnmanagedType.I4)]
            [DataMember]
            public Int32 Asynch;

            [MarshalAs(UnmanagedType.I4)]
            [DataMember]
            public Int32 SubQueries;

            [MarshalAs(UnmanagedType.I4)]
            [DataMember]
            public Int32 ColumnAliasing;

            [MarshalAs(UnmanagedType.U4)]
            [DataMember]
            public Int32 MaxSelectColumns;

            [MarshalAs(UnmanagedType.U4)]
            [DataMember]
            public Int32 MaxGroupByColumns;

            [DataMember]
            public DI_GROUPING GroupSup;

            [MarshalAs(UnmanagedType.U4)]
            [DataMember]
            public Int32 MaxLenSQL;

            [MarshalAs(UnmanagedType.U4)]
            [DataMember]
            public Int32 MaxSelectTables;

            [MarshalAs(UnmanagedType.I4)]
            [DataMember]
            public Int32 AccessAllTables;

            [MarshalAs(UnmanagedType.I4)]
            [DataMember]
            public Int32 DAOSupport;

            [MarshalAs(UnmanagedType.I4)]
            [DataMember]
            public Int32 PassThrough;

            [MarshalAs(UnmanagedType.I4)]
            [DataMember]
            public Int32 UseSchemas;

            [MarshalAs(UnmanagedType.I4)]
            [DataMember]
            public Int32 UseCatalogs;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            [DataMember]
            public String DateFormat;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            [DataMember]
            public String AliasKeyWord;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            [DataMember]
            public String PassThruBoolTrue;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            [DataMember]
            public String PassThruBoolFalse;

            [MarshalAs(UnmanagedType.U4)]
            [DataMember]
            public Int32 Types;

            /// <summary>
            /// Native layout follows declaration order, so inserting, removing or reordering any
            /// field shifts the offsets of the fields after it. The XML order is alphabetical and
            /// does not change.
            /// </summary>
            [MarshalAs(UnmanagedType.U4)]
            [DataMember]
            public Int32 Functions;
        }
    }
}
