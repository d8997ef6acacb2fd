/*
 * Converts SMTP connections between single chunked store entries and XML documents, following the
 * same pattern as the other connection repositories. The constructor's mapping table covers the
 * display name, identifier, server name and port. All reads that table into a parameters object
 * for each child of the provider root and keeps the raw chunk data. Save writes the table back
 * over that raw data and stores the result as a new entry.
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
    class SmtpRepository : ConnectionXmlRepositoryBase
    {
        private readonly ChunkMappings<SmtpXmlModel.SmtpConnectionParameters> _connectionEntryMappings;

        public SmtpRepository(
            ConnectionXmlRepositoryBaseArgs args)
            : base("{6441D52B-BABE-4A69-A21F-A5ED9B62FAAE}", "{6441D52B-BABE-4A69-A21F-A5ED9B62FAAC}", args)
        {
            // Unlike the OLE DB and SMS mappings, no chunk here is encrypted, so the server name
            // goes in as a plain text chunk; the port is a DWORD chunk.
            _connectionEntryMappings = new ChunkMappings<SmtpXmlModel.SmtpConnectionParameters>(
                new ChunkMapping<SmtpXmlModel.SmtpConnectionParameters>(
                    "CNNM",
                    (n, src, dst) => dst.AddTextChunk(n, src.Identifiers.DisplayName),
                    (n, src, dst) => dst.Identifiers.DisplayName = src.GetTextChunk(n)),
                new ChunkMapping<SmtpXmlModel.SmtpConnectionParameters>(
                    "CNID",
                    (n, src, dst) =>
                        dst.AddTextChunk(n, src.Identifiers.InternalGlobalIdentifier.ToString("D")),
                    (n, src, dst) => dst.Identifiers.InternalGlobalIdentifier =
                        Guid.Parse(src.GetTextChunk(n))),
                new ChunkMapping<SmtpXmlModel.SmtpConnectionParameters>(
                    "SRVN",
                    (n, src, dst) => dst
                        .AddTextChunk(n, src.ServerName),
                    (n, src, dst) => dst.ServerName =
                        src.GetTextChunk(n)),
                new ChunkMapping<SmtpXmlModel.SmtpConnectionParameters>(
                    "PORT",
                    (n, src, dst) => dst.AddDWORDChunk(n, src
                        .Port),
                    (n, src, dst) => dst.Port = src
                        .GetDWORDChunk(n))
            );
        }

        /// <summary>
        /// Each child entry is read only when the caller advances the enumeration, and one XML
        /// document is yielded per child.
        /// </summary>
        public override IEnumerable<XDocument> All()
        {
            foreach (var provider in GetAllChildrenOfProviderRoot())
            {
                var connectionParameters = new SmtpXmlModel.SmtpConnectionParameters();
                _connectionEntryMappings.CopyFromChunksSet(provider, connectionParameters);

                var connection = new SmtpXmlModel.SmtpConnection
                {
                    Parameters = connectionParameters,
                    SourceObjects = new SmtpXmlModel.SmtpConnectionOrigin()
                };
                // Raw chunk data is carried in the XML so Save can start its chunk set from it.
                connection.SourceObjects.ConnectionEntry = provider.GetChunkData();


                var xConnection = ToXml(connection);
                yield return xConnection;
            }
        }

        /// <summary>
        /// Creates a new entry on every call, typed by the provider id and parented to the provider
        /// root; no search is made for an existing connection with the same identifier.
        /// </summary>
        public override void Save(XDocument xConnection)
        {
            var connection = FromXml<SmtpXmlModel.SmtpConnection>(xConnection);
            var connectionEntryChunkSet = new ManagedCData(connection.SourceObjects.ConnectionEntry);

            _connectionEntryMappings.CopyToChunksSet(connection.Parameters, connectionEntryChunkSet);

            var providerRootId = GetProviderRootEntryId();

            IEntryId id = BaseArgs.StoreMain.CreateEntry(ENTRYTYPE_DOMAIN.ENTRYTYPE_DATA_SOURCE, ProviderId);
            
            BaseArgs.StoreMain.SaveEntry(id, providerRootId, 0, connectionEntryChunkSet);
        }
    }
}
