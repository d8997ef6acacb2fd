/*
 * Mirrors a native task-variable record for marshalling. It holds the name, description and value
 * as fixed inline buffers, plus category, type, flags, a persisted flag, instance and
 * structure-type GUIDs, options and reserved fields. Only Name is exposed through
 * INativeVariableDomain.
 */
using FennoRen.Bpa.BpaApi.Domain;
using System;
using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi.NativeStructures.Variables
{
    internal struct TASKVARIABLE_DOMAIN : INativeVariableDomain
    {
        public uint cbStruct;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string szName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public string szDescription;

        public TASKVARIABLECATEGORY_DOMAIN category;

        public TASKVARIABLETYPE_DOMAIN type;

        public TASKPARAMFLAGS_DOMAIN flags;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public string szValue;

        /// <summary>
        /// A bool field marshals as a 4-byte Win32 BOOL by default, which keeps the following
        /// fields at their native offsets.
        /// </summary>
        public bool bPersisted;

        public Guid guidInstance;

        public Guid guidStructVarType;

        public TASKVARIABLEOPTIONS_DOMAIN Options;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
        public string szReserved;

        public uint dwReserved2;
        public uint dwReserved3;
        public uint dwReserved4;

        public string Name
        {
            get => szName;
            set => szName = value;
        }
    }
}
