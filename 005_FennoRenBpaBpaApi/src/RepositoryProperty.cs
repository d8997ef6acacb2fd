/*
 * A settable view of one repository column, filled from a native column structure by the shared
 * converter when it is constructed. IsCompressed has no storage of its own; it is derived from
 * CompressionMode.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal class RepositoryProperty : IRepositoryProperty
    {
        public RepositoryProperty(REPOSITORY_COLUMN_INFO columnInfo, RepositoryPropertyVsColumnInfoConverter repositoryPropertyVsColumnInfoConverter)
        {           
            repositoryPropertyVsColumnInfoConverter.CopyFromNative(columnInfo, this);
        }

        public string Name { get; set; }
        public Guid Guid { get; set; }
        public RepositoryPropertyType Type { get; set; }
        public int VariantType { get; set; }
        public bool IsKey { get; set; }
        public bool IsStored { get; set; }
        public bool IsDisplay { get; set; }
        public bool IsEncrypted { get; set; }
        public bool IsCompressed => CompressionMode != CompressionMode.Uncompressed;
        public CompressionMode CompressionMode { get; set; }
    }
}
