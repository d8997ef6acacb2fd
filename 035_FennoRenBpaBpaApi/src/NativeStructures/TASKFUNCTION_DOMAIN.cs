/*
 * Mirrors a native task-function record with sequential layout for marshalling. Name, description
 * and function body sit inline as fixed buffers of 256, 1024 and 65536 characters. They are
 * followed by an instance GUID, a parameter count field, 64 inline parameter slots and reserved
 * words. Name, Description and Body give INativeSubroutineDomain access to the text fields.
 */
using FennoRen.Bpa.BpaApi.Domain;
using System;
using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi.NativeStructures
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct TASKFUNCTION_DOMAIN : INativeSubroutineDomain
    {
        public uint cbStruct;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string szName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public string szDescription;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 65536)]
        public string szFunctionData;

        public Guid guidInstance;

        public uint dwParameters;

        /// <summary>
        /// ByValArray places all 64 parameter records inline in the native layout rather than
        /// behind a pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64, ArraySubType = UnmanagedType.Struct)]
        public FUNCTIONPARAMETER_DOMAIN[] rgParameters;

        public uint dwReserved1;
        public uint dwReserved2;
        public uint dwReserved3;
        public uint dwReserved4;

        public string Name
        {
            get => szName;
            set => szName = value;
        }

        public string Description
        {
            get => szDescription;
            set => szDescription = value;
        }

        public string Body
        {
            get => szFunctionData;
            set => szFunctionData = value;
        }
    }
}
