/*
 * Mirrors a native task-formula record field by field so it can be marshalled. Name, description
 * and formula text sit inline as fixed buffers of 256, 1024 and 2048 characters, followed by an
 * instance GUID and reserved fields. Name, Description and Body give shared
 * INativeSubroutineDomain access to the three text fields.
 */
using FennoRen.Bpa.BpaApi.Domain;
using System;
using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi.NativeStructures
{
    internal struct TASKFORMULA : INativeSubroutineDomain
    {
        public uint cbStruct;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string szName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public string szDescription;

        /// <summary>
        /// ByValTStr keeps the formula text inside the struct; longer values are truncated to leave
        /// room for the terminating null.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2048)]
        public string szFormulaData;

        public Guid guidInstance;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)]
        public string szReserved;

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
            get => szFormulaData;
            set => szFormulaData = value;
        }
    }

}
