/*
 * Keeps a repository schema's columns as one packed byte array of native column structures and
 * presents them as property objects. Enumeration decodes the array every time and builds new
 * property objects from it. Add converts a property to a native structure and appends its bytes.
 * The schema writes this array to storage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using FennoRen.Bpa.BpaApi.NativeStructures;

namespace FennoRen.Bpa.BpaApi
{
    internal class RepositoryProperties : IRepositoryPropertiesInternal
    {
        private readonly RepositoryPropertyFactory _repositoryPropertyFactory;
        private byte[] _nativeColumnBytes;
        private readonly RepositoryPropertyVsColumnInfoConverter _repositoryPropertyVsColumnInfoConverter;

        public RepositoryProperties(byte[] nativeColumnBytes, RepositoryPropertyFactory repositoryPropertyFactory, RepositoryPropertyVsColumnInfoConverter repositoryPropertyVsColumnInfoConverter)
        {
            this._nativeColumnBytes = nativeColumnBytes;
            _repositoryPropertyFactory = repositoryPropertyFactory;
            _repositoryPropertyVsColumnInfoConverter = repositoryPropertyVsColumnInfoConverter;
        }

        public byte[] NativeColumnBytes => _nativeColumnBytes;

        public void Add(IRepositoryProperty property)
        {
            var newNativeColumn = new REPOSITORY_COLUMN_INFO();
            _repositoryPropertyVsColumnInfoConverter.CopyToNative(property, ref newNativeColumn);
            // Concat builds a new array, so arrays already returned by NativeColumnBytes keep the
            // old contents. Properties handed out by enumeration are separate objects, and editing
            // them does not change the bytes.
            var res = _nativeColumnBytes.Concat(ToByteArray(newNativeColumn)).ToArray();
            _nativeColumnBytes = res;
        }

        public IEnumerator<IRepositoryProperty> GetEnumerator()
        {
            var columns = UnwrapArrayOfStructures<REPOSITORY_COLUMN_INFO>(_nativeColumnBytes);
            var props = columns.Select(i => _repositoryPropertyFactory(i)).GetEnumerator();
            return props;
        }

        public IRepositoryProperty New()
        {
            // The new property is built from a zeroed structure. It is not part of the collection
            // until it is passed to Add.
            return _repositoryPropertyFactory(new REPOSITORY_COLUMN_INFO());
        }

        public void Remove(IRepositoryProperty property)
        {
            throw new NotImplementedException();
        }

        public void Save()
        {
            throw new NotImplementedException();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        IEnumerable<T> UnwrapArrayOfStructures<T>(byte[] binaries)
        {
            var itemSize = Marshal.SizeOf(typeof(T));
            // Integer division drops a trailing partial structure. With a 100-byte structure, 250
            // bytes yield two items and the last 50 bytes are ignored. An empty array yields none.
            for (int i = 0; i < (binaries.Length / itemSize); i++)
            {
                var pointer = Marshal.AllocHGlobal(itemSize);
                try
                {
                    Marshal.Copy(binaries, i * itemSize, pointer, itemSize);
                    var tempItem = (T)Marshal.PtrToStructure(pointer, typeof(T));
                    // PtrToStructure has already copied the data out. The finally block frees the
                    // buffer when the caller moves on to the next item or stops iterating.
                    yield return tempItem;
                }
                finally
                {
                    Marshal.FreeHGlobal(pointer);
                }

            }
        }

        private byte[] ToByteArray<T>(T structure) where T : struct
        {
            var size = Marshal.SizeOf(typeof(T));
            var ptr = Marshal.AllocHGlobal(size);
            var array = new byte[size];
            try
            {
                Marshal.StructureToPtr(structure, ptr, true);
                Marshal.Copy(ptr, array, 0, size);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
            return array;
        }
    }
}
