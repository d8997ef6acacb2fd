/*
 * Translates column descriptions between the managed property object and the native column
 * structure, in both directions. The type mapping lives in one table of native codes, and the
 * reverse lookup is derived from it. The raw code is also carried in VariantType, so codes outside
 * the table survive a round trip.
 */
using System.Collections.Generic;
using System.Linq;
using FennoRen.Bpa.BpaApi.NativeStructures;

namespace FennoRen.Bpa.BpaApi
{
    internal class RepositoryPropertyVsColumnInfoConverter
    {
        private readonly Dictionary<ushort, RepositoryPropertyType> _vteColumnToType;
        private readonly Dictionary<RepositoryPropertyType, ushort> _typeToVteColumn;

        public RepositoryPropertyVsColumnInfoConverter()
        {
            _vteColumnToType = new Dictionary<ushort, RepositoryPropertyType>
            {
                {8, RepositoryPropertyType.String},
                {20, RepositoryPropertyType.Integer},
                {5, RepositoryPropertyType.DateTime},
                {7, RepositoryPropertyType.Boolean},
                {6, RepositoryPropertyType.Decimal},
                {8208, RepositoryPropertyType.Binary}
            };

            // ToDictionary throws on a repeated key, so each property type may appear only once in
            // the table above.
            _typeToVteColumn = _vteColumnToType.ToDictionary(
                v => v.Value,
                v => v.Key);
        }

        public void CopyFromNative(REPOSITORY_COLUMN_INFO columnInfo, IRepositoryProperty repositoryProperty)
        {
            repositoryProperty.Name = columnInfo.szColumnName;
            repositoryProperty.IsKey = columnInfo.bKey;
            repositoryProperty.IsStored = columnInfo.bStoredFlag;
            repositoryProperty.IsDisplay = columnInfo.bDisplay;
            repositoryProperty.IsEncrypted = columnInfo.bEncrypted;
            // The native compression value is read so a loaded property keeps its setting; an
            // unset value (a new column) stays Uncompressed.
            repositoryProperty.CompressionMode = columnInfo.Compression == 0
                ? CompressionMode.Uncompressed
                : (CompressionMode)columnInfo.Compression;
            repositoryProperty.Guid = columnInfo.guidColumn;

            // An unlisted code leaves Type as it was, and only VariantType records it. For
            // example, code 20 sets Type to Integer, while a code not in the table keeps the
            // previous Type.
            if (_vteColumnToType.TryGetValue(columnInfo.vteColumn, out var knownType))
            {
                repositoryProperty.Type = knownType;
            }
            repositoryProperty.VariantType = columnInfo.vteColumn;

        }

        public void CopyToNative(IRepositoryProperty repositoryProperty, ref REPOSITORY_COLUMN_INFO columnInfo)
        {
            columnInfo.szColumnName = repositoryProperty.Name;
            columnInfo.bKey = repositoryProperty.IsKey;
            columnInfo.bStoredFlag = repositoryProperty.IsStored;
            columnInfo.bDisplay = repositoryProperty.IsDisplay;
            columnInfo.bEncrypted = repositoryProperty.IsEncrypted;
            // This cast and the one on reading rely on the managed and native compression enums
            // sharing numeric values.
            columnInfo.Compression = (COMPRESSION_MODE)repositoryProperty.CompressionMode;
            columnInfo.guidColumn = repositoryProperty.Guid;

            // A listed Type takes priority over VariantType: setting Type to Integer writes 20
            // whatever VariantType holds. Only an unlisted Type falls back to the raw VariantType.
            if (_typeToVteColumn.TryGetValue(repositoryProperty.Type, out var vteColumn))
            {
                columnInfo.vteColumn = vteColumn;
            }
            else
            {
                columnInfo.vteColumn = (ushort)repositoryProperty.VariantType;
                
            }

        }
    }
}
