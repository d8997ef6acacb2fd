/*
 * Represents one entry in the list of objects a script may use, and converts it to and from the
 * fixed-size native struct _SCRIPT_ALLOWED_OBJECT through the conversion service. The constructor
 * decodes a byte array, and ToByteArray fills a new struct from the properties and encodes it.
 */
using System;
using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi
{
    internal class ScriptAllowedObject : IScriptAllowedObject
    {
        private readonly IByteConvertionService _convertionService;

        public ScriptAllowedObject(IByteConvertionService convertionService, byte[] scriptObjectData)
        {
            _convertionService = convertionService;
            // An empty array gives a blank entry with null strings, an empty Clsid and zero
            // reserved values; ScriptAllowedObjects.New relies on this.
            if (scriptObjectData.Length == 0) return;
            var data = _convertionService.ByteArrayToStructure<_SCRIPT_ALLOWED_OBJECT>(scriptObjectData);
            ProgID = data.szProgID;
            Description = data.szDescription;
            Clsid = data.clsid;
            Reserved1 = data.dwReserved1;
            Reserved2 = data.dwReserved2;
        }

        public string ProgID { get; set;}

        public string Description {get; set; }

        public Guid Clsid { get; set;}

        public uint Reserved1 { get; set;}

        public uint Reserved2 { get; set;}

        public byte[] ToByteArray()
        {
            var nativeObject = new _SCRIPT_ALLOWED_OBJECT();
            nativeObject.clsid = Clsid;
            nativeObject.szProgID = ProgID;
            nativeObject.szDescription = Description;
            nativeObject.dwReserved1 = Reserved1;
            nativeObject.dwReserved2 = Reserved2;
            var bytes = _convertionService.StructureToByteArray(nativeObject);
            return bytes;
        }

        /// <summary>
        /// Without a StructLayout attribute the struct is sequential with the Ansi character set,
        /// so Marshal.SizeOf gives 256 + 256 + 16 + 4 + 4 = 536 bytes; ScriptObjects slices stored
        /// records by this size.
        /// </summary>
        internal struct _SCRIPT_ALLOWED_OBJECT
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string szProgID;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string szDescription;

            [MarshalAs(UnmanagedType.Struct)] public Guid clsid;

            [MarshalAs(UnmanagedType.I4)] public uint dwReserved1;

            [MarshalAs(UnmanagedType.I4)] public uint dwReserved2;
        }
    }

}
