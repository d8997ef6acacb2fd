/*
 * Yields one XML document for each stored connection under a fixed global configuration class. The
 * constructor resolves the managed provider path for that class GUID and keeps its directory,
 * which is passed to the field-set factory when records are read. All() finds the global root for
 * the GUID, builds a field set from its data and reads the encrypted connections field as an
 * enumerable. It then serializes a model for each element, lazily, as the caller enumerates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.ConnectionXmls.ConnectionXmlRepositories.ManagedItsdknBased.StandardRepositories
{
    internal class SapBusinessOneXmlToRecordsetRepository : ConnectionXmlRepositoryBase
    {
        private readonly Guid _inProviderGlobalClassGuid;
        private readonly string _toolDir;
        private readonly EntryFieldsSetFactory _fieldSetFactory;
        private const string GlobalId = "{0D4CB81D-40E3-3005-9CF9-74A4FED39F64}";
        private const string ConfigId = "{EDD11B2B-11C7-3B10-9FD5-D881173DBAA1}";
        private const string EncryptionKey = "<encryption-key>";
        private const string ConnectionsField = "SBOConnections";
        public SapBusinessOneXmlToRecordsetRepository(
            ConnectionXmlRepositoryBaseArgs args,
            EntryFieldsSetFactory fieldSetFactory,
            IProviderTypeDetector providerTypeDetector
            )
            :base(GlobalId, ConfigId, args)
        {
            _fieldSetFactory = fieldSetFactory;
            _inProviderGlobalClassGuid = new Guid(GlobalId);
            var providerPath =providerTypeDetector.GetManagedProviderPath(_inProviderGlobalClassGuid);
            // If the provider path is null, empty or whitespace, _toolDir stays null and the
            // factory receives null.
            if(!string.IsNullOrWhiteSpace(providerPath))
            {
                _toolDir = Path.GetDirectoryName(providerPath);
            }
        }

        public override IEnumerable<XDocument> All()
        {
            var globalClassRoot = GetGlobalRootByGlobalClassId(_inProviderGlobalClassGuid);
            // With no root for the class, the sequence ends with zero documents.
            if (globalClassRoot == null)
            {
                yield break;
            }
            var providersSet = _fieldSetFactory(globalClassRoot.Data, _toolDir);
            IEnumerable providersField;
            try
            {
                // Only FieldNotFoundException is caught; a decrypted value that is not enumerable
                // throws InvalidCastException from the cast.
                providersField = (IEnumerable)providersSet
                    .GetEncryptedField(ConnectionsField, EncryptionKey);
            }
            catch(FieldNotFoundException)
            {
                providersField = null;
            }
            // A missing field and a null field value both become an empty sequence, so nothing is
            // yielded.
            var sage50200CsConnections = providersField ?? Enumerable.Empty<object>();
            foreach (object connection in sage50200CsConnections)
            {
                var connectionModel = new SapCsXmlModel.SapCsConnection { };

                var xmlConnection = ToXml(connectionModel);
                yield return xmlConnection;
            }
        }
    }
}
