/*
 * Converts OLE DB connections between XML documents and pairs of store entries: a connection entry
 * and a characteristic entry tied to it by the connection identifier. The constructor builds one
 * mapping table per entry kind, and All and Save run the same tables in opposite directions, so a
 * chunk added to a table is both read and written. All merges both entries into one parameters
 * object and keeps their raw chunk data. Save starts from that raw data and overlays the mapped
 * values.
 */
using System;
using System.Collections.Generic;
using SolutionLib;
using System.Xml.Linq;
using System.Xml.Serialization;
using FennoRen.Bpa.BpaApi.XmlAdaptersUtilities;
using FennoRen.Bpa.BpaApi.Common.Infrastructure;

namespace FennoRen.Bpa.BpaApi
{
  class OleDbRepository : ConnectionXmlRepositoryBase
    {
        /// <summary>
        /// Differs from the provider id passed to the base only in its last digit.
        /// </summary>
        private readonly Guid _characteristicConnectionEntryType =
            Guid.Parse("6441D52B-AA26-5689-A21F-A5ED9B62FAA0");

        /// <summary>
        /// Equal to the second id given to the base constructor; All searches for, and Save
        /// creates, characteristic entries of this type.
        /// </summary>
        private readonly Guid _characteristicEntryType =
            Guid.Parse("6441D52B-AA26-5689-A21F-A5ED9B62FAA1");
        /// <summary>
        /// Each ChunkMapping pairs a chunk name with a writer used by Save and a reader used by
        /// All.
        /// </summary>
        private readonly ChunkMappings<OleDbXmlModel.OleDbConnectionParameters> _connectionEntryMappings;
        private readonly ChunkMappings<OleDbXmlModel.OleDbConnectionParameters> _characteristicEntryMappings;

        public OleDbRepository(
            ConnectionXmlRepositoryBaseArgs args)
            : base("{6441D52B-AA26-5689-A21F-A5ED9B62FAA0}", "{6441D52B-AA26-5689-A21F-A5ED9B62FAA1}", args)
        {
            // Used both to encrypt the connection string in Save and to decrypt it in All, so the
            // two directions must share this value.
            var repositoryPassword = "OLEDB_REPOSITORY_PASSWORD_PLACEHOLDER";
            // The identifier is stored as "D"-format text (hex digits in 8-4-4-4-12 hyphenated
            // groups) and parsed back with Guid.Parse, which throws on malformed text.
            _connectionEntryMappings = new ChunkMappings<OleDbXmlModel.OleDbConnectionParameters>(
                new ChunkMapping<OleDbXmlModel.OleDbConnectionParameters>(
                    "CNNM",
                    (n, src, dst) => dst.AddTextChunk(n, src.Identifiers.DisplayName),
                    (n, src, dst) => dst.Identifiers.DisplayName = src.GetTextChunk(n),
                    "LKP1"),
                new ChunkMapping<OleDbXmlModel.OleDbConnectionParameters>(
                    "CNID",
                    (n, src, dst) =>
                        dst.AddTextChunk(n, src.Identifiers.InternalGlobalIdentifier.ToString("D")),
                    (n, src, dst) => dst.Identifiers.InternalGlobalIdentifier =
                        Guid.Parse(src.GetTextChunk(n)),
                    "LKP2"),
                new ChunkMapping<OleDbXmlModel.OleDbConnectionParameters>(
                    "CSTP",
                    (n, src, dst) => dst.AddDWORDChunk(n, src
                        .CurFlags),
                    (n, src, dst) => dst.CurFlags = src
                        .GetDWORDChunk(n)),
                new ChunkMapping<OleDbXmlModel.OleDbConnectionParameters>(
                    "CNOP",
                    (n, src, dst) => dst.AddDWORDChunk(n, src.Options),
                    (n, src, dst) => dst.Options = src.GetDWORDChunk(n)),
                new ChunkMapping<OleDbXmlModel.OleDbConnectionParameters>(
                    "CNSE",
                    (n, src, dst) => dst
                        .AddEncryptedTextChunk(n, repositoryPassword, src.ConnectionString),
                    (n, src, dst) => dst.ConnectionString =
                        src.GetEncryptedTextChunk(n, repositoryPassword))
            );
            // These five chunks live in the characteristic entry, not the connection entry;
            // UseDataLink is a DWORD and the other four are text.
            var dcsxChunkName = "DCSX";
            var pmsxChunkName = "PMSX";
            var ddinChunkName = "DDIN";
            var speChunkName = "PSEP";
            var udlkChunkName = "UDLK";

            _characteristicEntryMappings = new ChunkMappings<OleDbXmlModel.OleDbConnectionParameters>(
                new ChunkMapping<OleDbXmlModel.OleDbConnectionParameters>(
                    dcsxChunkName,
                    (n, src, dst) => dst.AddTextChunk(n, src.CallSyntax),
                    (n, src, dst) => dst.CallSyntax = src.GetTextChunk(n)),
                new ChunkMapping<OleDbXmlModel.OleDbConnectionParameters>(
                    speChunkName,
                    (n, src, dst) => dst.AddTextChunk(n, src.ParamName),
                    (n, src, dst) => dst.ParamName = src.GetTextChunk(n)),
                new ChunkMapping<OleDbXmlModel.OleDbConnectionParameters>(
                    ddinChunkName,
                    (n, src, dst) => dst.AddTextChunk(n, src.Driver),
                    (n, src, dst) => dst.Driver = src.GetTextChunk(n)),
                new ChunkMapping<OleDbXmlModel.OleDbConnectionParameters>(
                    pmsxChunkName,
                    (n, src, dst) => dst.AddTextChunk(n, src.ParamSyntax),
                    (n, src, dst) => dst.ParamSyntax = src.GetTextChunk(n)),
                new ChunkMapping<OleDbXmlModel.OleDbConnectionParameters>(
                    udlkChunkName,
                    (n, src, dst) => dst.AddDWORDChunk(n, src.UseDataLink),
                    (n, src, dst) => dst.UseDataLink = src.GetDWORDChunk(n))
            );
        }

        /// <summary>
        /// Lazily yields one document per child of the provider root, reading that child's
        /// characteristic entry in the same iteration; nothing is read until the caller enumerates.
        /// </summary>
        public override IEnumerable<XDocument> All()
        {
            foreach (var provider in GetAllChildrenOfProviderRoot())
            {
                var persistenceParameters = new OleDbXmlModel.OleDbConnectionParameters();
                _connectionEntryMappings.CopyFromChunksSet(provider, persistenceParameters);
                // Info is read from the OBPI structure outside both mapping tables, and Save does
                // not write it itself.
                persistenceParameters.Info = provider.GetStructure<OleDbXmlModel.EnumInfo>("OBPI");


                // Found by the same identifier text that Save writes into the characteristic's
                // LKP1 chunk.
                var characteristic = LookupItemByString1(persistenceParameters.Identifiers
                    .InternalGlobalIdentifier.ToString("D"), EntryScopeEnum.ENTRYSCOPE_CHARACTERISTIC, _characteristicEntryType);

                var connection = new OleDbXmlModel.OleDbConnection
                {
                    Parameters = persistenceParameters,
                    SourceObjects = new OleDbXmlModel.OleDbConnectionOrigin()
                };

                // Both tables fill the same parameters object, so the XML carries the fields of
                // both entries together.
                _characteristicEntryMappings.CopyFromChunksSet(characteristic, persistenceParameters);
                connection.SourceObjects.ConnectionEntry = provider.GetChunkData();
                connection.SourceObjects.ConnectionCharactaristic = characteristic.GetChunkData();


                var xConnection = ToXml(connection);
                yield return xConnection;
            }
        }

        /// <summary>
        /// Throws ApplicationException when a characteristic with this identifier already exists;
        /// the check runs before either entry is created, so a rejected save adds nothing to the
        /// store.
        /// </summary>
        public override void Save(XDocument xConnection)
        {
            var connection = FromXml<OleDbXmlModel.OleDbConnection>(xConnection);
            // Both chunk sets start from the raw data carried in the XML, and the mapped fields
            // are then written over them.
            var connectionEntryChunkSet = new ManagedCData(connection.SourceObjects.ConnectionEntry);
            var characteristicChunkSet = new ManagedCData(connection.SourceObjects.ConnectionCharactaristic);
            var existingConnection =
                LookupItemByString1OrDefault(
                    connection.Parameters.Identifiers.InternalGlobalIdentifier.ToString("D"),
                    EntryScopeEnum.ENTRYSCOPE_CHARACTERISTIC, _characteristicEntryType);

            if (existingConnection != null) throw new ApplicationException("Connection already exists");

            _connectionEntryMappings.CopyToChunksSet(connection.Parameters, connectionEntryChunkSet);
            _characteristicEntryMappings.CopyToChunksSet(connection.Parameters, characteristicChunkSet);

            var providerRootId = GetProviderRootEntryId();

            IEntryId idConnection = BaseArgs.StoreMain.CreateEntry(ENTRYTYPE_DOMAIN.ENTRYTYPE_DATA_SOURCE, ProviderId);

            IEntryId idCharacteristic = BaseArgs.StoreMain.CreateEntry(ENTRYTYPE_DOMAIN.ENTRYTYPE_DATA_SOURCE, _characteristicEntryType);

            // Links the characteristic to its connection; All and the duplicate check above find
            // it by this text.
            characteristicChunkSet.AddTextChunk("LKP1", connection.Parameters.Identifiers.InternalGlobalIdentifier.ToString("D"));

            // Both entries are saved with the provider root as parent, the connection entry first.
            BaseArgs.StoreMain.SaveEntry(idConnection, providerRootId, 0, connectionEntryChunkSet);
            BaseArgs.StoreMain.SaveEntry(idCharacteristic, providerRootId, 0, characteristicChunkSet);
        }
    }
}
