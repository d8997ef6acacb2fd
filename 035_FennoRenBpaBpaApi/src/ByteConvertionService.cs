/*
 * Converts marshalled structures into raw bytes and back by copying through unmanaged memory sized
 * by Marshal.SizeOf. Lists are packed end to end with no count or header, so a reader must know
 * the element type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Converts native structures to and from the bytes stored in chunks.
    /// </summary>
    internal interface IByteConvertionService
    {
        byte[] StructureToByteArray<T>(T structure);
        T ByteArrayToStructure<T>(byte[] bytes);
        IEnumerable<T> ByteArrayToStructures<T>(byte[] bytes);
        byte[] StructuresToByteArray<T>(IEnumerable<T> structures);
    }

    /// <summary>
    /// Marshal-based conversion: one structure takes Marshal.SizeOf bytes, several follow each
    /// other without gaps.
    /// </summary>
    internal class ByteConvertionService : IByteConvertionService
    {
        public byte[] StructureToByteArray<T>(T structure)
        {
            var size = Marshal.SizeOf(typeof(T));
            var bytes = new byte[size];
            // The unmanaged buffer is freed in finally, so a throwing StructureToPtr does not leak
            // it.
            var ptr = Marshal.AllocHGlobal(size);
            try
            {
                // Start from zeros: fields the marshaller leaves unwritten (null strings) must read
                // back as empty, not as whatever the memory held.
                Marshal.Copy(bytes, 0, ptr, size);
                // Passing false is right here because the zeroed buffer holds no earlier structure
                // whose pointers would need freeing.
                Marshal.StructureToPtr(structure, ptr, false);
                Marshal.Copy(ptr, bytes, 0, size);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
            return bytes;
        }

        public T ByteArrayToStructure<T>(byte[] bytes)
        {
            return ToStructure<T>(bytes, 0);
        }

        public IEnumerable<T> ByteArrayToStructures<T>(byte[] bytes)
        {
            var size = Marshal.SizeOf(typeof(T));
            var result = new List<T>();
            if (bytes == null)
            {
                return result;
            }
            // Only whole structures are read. With a size of 8 and 20 bytes, offsets 0 and 8 are
            // read and the last 4 bytes are ignored; null or shorter input gives an empty list.
            for (var offset = 0; offset + size <= bytes.Length; offset += size)
            {
                result.Add(ToStructure<T>(bytes, offset));
            }
            return result;
        }

        public byte[] StructuresToByteArray<T>(IEnumerable<T> structures)
        {
            return structures.SelectMany(s => StructureToByteArray(s)).ToArray();
        }

        private static T ToStructure<T>(byte[] bytes, int offset)
        {
            var size = Marshal.SizeOf(typeof(T));
            // Throws when fewer than one structure's worth of bytes remain after the offset, so a
            // truncated chunk fails instead of reading past the array.
            if (bytes == null || bytes.Length - offset < size)
            {
                throw new ArgumentException($"{typeof(T).Name} needs {size} bytes", nameof(bytes));
            }
            var ptr = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.Copy(bytes, offset, ptr, size);
                // PtrToStructure builds a new managed value, so the buffer can be freed right
                // after this returns.
                return (T)Marshal.PtrToStructure(ptr, typeof(T));
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }
    }
}
