/*
 * Data contracts that describe one OLE DB connection as XML under XML_NAMESPACE. The root, named
 * Connection, has a Parameters part and a SourceObjects part made of base64 byte blobs. EnumInfo
 * inside Parameters is a Unicode sequential struct, so it also has a fixed native layout for
 * marshalling.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace FennoRen.Bpa.BpaApi
{
    internal static class OleDbXmlModel
    {
        /// <summary>
        /// namespace usefull for external applications as blueprint creators, in their parsing definition of bpa repos and reordering of data object without breaking the application
        /// </summary>
        private const string XML_NAMESPACE = "http://fennoren.example/FennoRen.Bpa.BpaApi/ConnectionsXml/Core/OleDbConnection";

        [DataContract(Name = "Connection", Namespace = OleDbXmlModel.XML_NAMESPACE)]
        public class OleDbConnection
        {
            [DataMember]
            public OleDbConnectionParameters Parameters { get; set; }

            [DataMember]
            public OleDbConnectionOrigin SourceObjects { get; set; }
        }

        [DataContract(Namespace = OleDbXmlModel.XML_NAMESPACE)]
        public class OleDbConnectionOrigin
        {
            [DataMember]
            public byte[] ConnectionEntry { get; set; }

            [DataMember]
            public byte[] ConnectionCharactaristic { get; set; }

        }

        /// <summary>
        /// Elements are written in ordinal alphabetical order: CallSyntax, ConnectionString,
        /// CurFlags, Driver, ForceDataLink, Identifiers, Info, Options, ParamName, ParamSyntax,
        /// UseDataLink. Identifiers is null after reading XML that lacks it, because initializers
        /// do not run on deserialization.
        /// </summary>
        [DataContract(Name = "Parameters", Namespace = OleDbXmlModel.XML_NAMESPACE)]
        public class OleDbConnectionParameters
        {
            [DataMember]
            public int CurFlags { get; set; }

            [DataMember]
            public string ConnectionString { get; set; }

            [DataMember]
            public int Options { get; set; }

            [DataMember]
            public EnumInfo Info { get; set; }

            [DataMember]
            public string CallSyntax { get; set; }

            [DataMember]
            public string ParamName { get; set; }

            [DataMember]
            public string Driver { get; set; }

            [DataMember]
            public string ParamSyntax { get; set; }

            [DataMember]
            public int UseDataLink { get; set; }

            [DataMember]
            public int ForceDataLink { get; set; }

            [DataMember]
            public Identities Identifiers { get; set; } = new Identities();
        }

        /// <summary>
        /// With Unicode strings each 0x100 buffer is 256 two-byte chars, or 512 bytes. That puts
        /// Name at 0, ParserName at 512, Description at 1024, Type at 1536, IsParent (a two-byte
        /// VARIANT_BOOL) at 1538 and SourceCLSID at 1540, for 2052 bytes.
        /// </summary>
        [DataContract(Namespace = OleDbXmlModel.XML_NAMESPACE)]
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct EnumInfo
        {

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 0x100)]
            [DataMember]
            public string Name;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 0x100)]
            [DataMember]
            public string ParserName;

            /// <summary>
            /// With no [DataMember], Description is marshalled but never written to XML.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 0x100)]
            public string Description;

            [MarshalAs(UnmanagedType.U2)]
            [DataMember]
            public ushort Type;

            [MarshalAs(UnmanagedType.VariantBool)]
            [DataMember]
            public bool IsParent;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 0x100)]
            [DataMember]
            public string SourceCLSID;

        }

    }
}
