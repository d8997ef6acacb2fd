using System;

namespace FennoRen.Bpa.BpaApi
{
    // ReSharper disable InconsistentNaming
    internal struct REPOSITORY_ROW_DATA_ELEMENT
    {
        /// <summary>
        /// dwSize is the byte count of the data at pbBuffer, and pbBuffer points to memory outside
        /// the managed heap.
        /// </summary>
        public Int32 dwSize;
        public Boolean bCompressed;
        public Boolean bEncrypted;
        public IntPtr pbBuffer;
   }
    // ReSharper restore InconsistentNaming
}
