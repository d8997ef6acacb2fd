/*
 * Converts SMS connections between single chunked store entries under the provider root and XML
 * documents. One mapping table, built in the constructor, is read by All and written by Save, and
 * covers the display name, the identifier and an encrypted server name. All keeps each entry's raw
 * chunk data in the XML. Save rebuilds a chunk set from that data, overlays the mapped values and
 * stores the result as a new entry.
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
    class SmsRepository : ConnectionXmlRepositoryBase
    {
        private readonly ChunkMappings<SmsXmlModel.SmsConnectionParameters> _connectionEntryMappings;

        public SmsRepository(
            ConnectionXmlRepositoryBaseArgs args)
            : base("{6441D52B-AA26-4689-A21F-A5ED9B62FA99}", "{6441D52B-AA26-4689-A21F-A5ED9B62FA97}", args)
        {
            // Used both to encrypt the server name in Save and to decrypt it in All, so the two
            // directions must share this value.
            var repositoryPassword = "SMS_REPOSITORY_PASSWORD_PLACEHOLDER";
            _connectionEntryMappings = new ChunkMappings<SmsXmlModel.SmsConnectionParameters>(
                new ChunkMapping<SmsXmlModel.SmsConnectionParameters>(
                    "CNNM",
                    (n, src, dst) => dst.AddTextChunk(n, src.Identifiers.DisplayName),
                    (n, src, dst) => dst.Identifiers.DisplayName = src.GetTextChunk(n)),
                new ChunkMapping<SmsXmlModel.SmsConnectionParameters>(
                    "CNID",
                    (n, src, dst) =>
                        dst.AddTextChunk(n, src.Identifiers.InternalGlobalIdentifier.ToString("D")),
                    (n, src, dst) => dst.Identifiers.InternalGlobalIdentifier =
                        Guid.Parse(src.GetTextChunk(n))),
                new ChunkMapping<SmsXmlModel.SmsConnectionParameters>(
                    "MGSV",
                    (n, src, dst) => dst
                        .AddEncryptedTextChunk(n, repositoryPassword, src.ServerName),
                    (n, src, dst) => dst.ServerName =
                        src.GetEncryptedTextChunk(n, repositoryPassword))
            );
        }

        /// <summary>
        /// Lazily yields one document per child of the provider root; nothing is read until the
        /// caller enumerates.
        /// </summary>
        public override IEnumerable<XDocument> All()
        {
            foreach (var provider in GetAllChildrenOfProviderRoot())
            {
                var parameters = new SmsXmlModel.SmsConnectionParameters();
                _connectionEntryMappings.CopyFromChunksSet(provider, parameters);

                var connection = new SmsXmlModel.SmsConnection
                {
                    Parameters = parameters,
                    SourceObjects = new SmsXmlModel.SmsConnectionOrigin()
                };
                connection.SourceObjects.ConnectionEntry = provider.GetChunkData();


                var xConnection = ToXml(connection);
                yield return xConnection;
            }
        }

        /// <summary>
        /// Always creates a new entry typed by the provider id; unlike the OLE DB repository, no
        /// lookup rejects a connection whose identifier already exists.
        /// </summary>
        public override void Save(XDocument xConnection)
        {
            var connection = FromXml<SmsXmlModel.SmsConnection>(xConnection);
            var connectionEntryChunkSet = new ManagedCData(connection.SourceObjects.ConnectionEntry);

            // Mapped fields overwrite the matching chunks in the set built from the XML's raw
            // data.
            _connectionEntryMappings.CopyToChunksSet(connection.Parameters, connectionEntryChunkSet);

            var providerRootId = GetProviderRootEntryId();
            
            IEntryId id = BaseArgs.StoreMain.CreateEntry(ENTRYTYPE_DOMAIN.ENTRYTYPE_DATA_SOURCE, ProviderId);
            
            BaseArgs.StoreMain.SaveEntry(id, providerRootId, 0, connectionEntryChunkSet);
        }
    }
}
