/*
 * Converts connection records between an encrypted, binary-serialized list inside a provider's
 * global configuration entry and the XML documents used elsewhere in the API. All reads the entry
 * for the provider's global class and decrypts the Connections field. It then maps each usable
 * item's URL, GUID and name into an MsrsConnection, attaches a binary copy of the item, and yields
 * the result as XML. Save reverses this: it rebuilds the object from that binary copy, overwrites
 * URL, GUID and name from the XML, appends it to the stored list, re-encrypts the field and writes
 * the entry back. The tool path resolved in the constructor is used both for loading types and for
 * building field sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FennoRen.Bpa.BpaApi.Common.Domain;
using System.Xml.Linq;
using FennoRen.Bpa.BpaApi.Interfaces;
using FennoRen.Bpa.BpaApi.Common.Infrastructure;
using FennoRen.Bpa.BpaApi.InternalInterfaces;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections;
using Domain;
using static FennoRen.Bpa.BpaApi.MsrsXmlModel;

namespace FennoRen.Bpa.BpaApi
{
    class MsrsRepositoryRepository : ConnectionXmlRepositoryBase
    {
        static string CONNECTION_FIELD = "Connections";
        private static string ENCRYPTION_KEY = "ENCRYPTION_KEY_PLACEHOLDER";
        static Guid CONNECTION_ENTRY_GUID = Guid.Parse("{81FA92A4-45C8-36BC-9C06-8A787E636195}");


        const string GLOBAL_ID = "{B4BC9FC0-1313-3600-98A4-DBB10045324A}";
        const string CONFIG_ID = "{81FA92A4-45C8-36BC-9C06-8A787E636195}";

        private readonly IConfigStore _configStore;
        private readonly IEntryIdFactory _entryIdFactory;
        private readonly string _toolPath;
        private readonly string _toolDir;
        private readonly Guid _inProviderGlobalClassGuid;
        private readonly EntryFieldsSetFactory _fieldSetFactory;
        private readonly CreateTCBinderDelegate _createTCBinderDelegate;




        public MsrsRepositoryRepository(
            ConnectionXmlRepositoryBaseArgs args,
            EntryFieldsSetFactory fieldSetFactory,
            IConfigStore configStore,
            IEntryIdFactory entryIdFactory,
            IProviderTypeDetector providerTypeDetector,
            CreateTCBinderDelegate createTCBinderDelegate)
            : base(GLOBAL_ID, CONFIG_ID, args)
        {
            this._configStore = configStore;
            this._entryIdFactory = entryIdFactory;
            this._fieldSetFactory = fieldSetFactory;
            _inProviderGlobalClassGuid = Guid.Parse(GLOBAL_ID);
            // The tool path comes from the global-class GUID, and the tool directory is taken from
            // that path.
            this._toolPath = providerTypeDetector.GetManagedProviderPath(_inProviderGlobalClassGuid);
            this._toolDir = Path.GetDirectoryName(_toolPath);
            this._createTCBinderDelegate = createTCBinderDelegate;
        }

        /// <summary>
        /// This is a lazy iterator, so nothing is read until enumeration. It yields nothing when
        /// the global root entry or the Connections field is missing.
        /// </summary>
        public override IEnumerable<XDocument> All()
        {
            var xentries = GetGlobalRootByGlobalClassId(_inProviderGlobalClassGuid, false);

            if (xentries == null)
            {
                yield break;
            }

            var rootFieldSet = _fieldSetFactory(xentries.Data, _toolDir);



            var msrsTypes = Assembly.LoadFrom(_toolPath);



            dynamic tool = GetDynamicConfigRoot(rootFieldSet, false);
            if(tool == null)
            {
                yield break;
            }

            foreach (var source in tool)
            {
                // Items lacking an Identifier or SecuritySettings are left out of the output but
                // remain in storage.
                if (source.Identifier == null || source.SecuritySettings == null)
                {
                    continue;
                }

                MsrsConnectionParameters msrs = new MsrsConnectionParameters();
                msrs.ServerUrl = source.ServerUrl;
                // The cast only succeeds if the dynamic Guid value is boxed as a Guid at runtime.
                msrs.Identifiers.InternalGlobalIdentifier = (Guid)source.Identifier.Guid;
                msrs.Identifiers.DisplayName = source.Identifier.Name;

                var connection = new MsrsConnection()
                {
                    Parameters = msrs,
                    SourceObjects = new MsrsConnectionOrigin()
                };


                // The whole source object is serialized so that fields not mapped into the
                // parameters can be restored by Save.
                var bf = new BinaryFormatter();
                using (var stream = new MemoryStream())
                {

                    bf.Serialize(stream, source);
                    connection.SourceObjects.ConnectionBinary = stream.ToArray();
                }




                var xdoc = ToXml(connection);

                yield return xdoc;
            }

        }

        /// <summary>
        /// Returns null for a missing field only when throwOnMissing is false; otherwise the
        /// exception is rethrown with its stack intact.
        /// </summary>
        static dynamic GetDynamicConfigRoot(IEntryFieldsSet rootFieldsSet, bool throwOnMissing = true)
        {
            try
            {
                return rootFieldsSet.GetEncryptedField(CONNECTION_FIELD, ENCRYPTION_KEY);
            }
            catch (FieldNotFoundException)
            {
                if (throwOnMissing)
                {
                    throw;
                }

                return null;
            }
        }

        /// <summary>
        /// Unlike All, this requests the root entry with true.
        /// </summary>
        public override void Save(XDocument xConnection)
        {
            var connection = FromXml<MsrsConnection>(xConnection);
            var data = connection.SourceObjects.ConnectionBinary;

            var msrsTypes = Assembly.LoadFile(_toolPath);
            var bf = new BinaryFormatter();
            dynamic source;


            using (MemoryStream destination = new MemoryStream(data))
            {
                // Because of the `as` cast, a delegate result that is not a SerializationBinder
                // leaves the binder null.
                bf.Binder = _createTCBinderDelegate(_toolDir) as SerializationBinder;
                source = bf.Deserialize(destination);
            }

            MsrsConnectionParameters ctp = connection.Parameters;

            source.ServerUrl = ctp.ServerUrl;
            source.Identifier.Guid = ctp.Identifiers.InternalGlobalIdentifier;

            source.Identifier.Name = ctp.Identifiers.DisplayName;

            var xentries = GetGlobalRootByGlobalClassId(_inProviderGlobalClassGuid, true);
            var rootFieldSet = _fieldSetFactory(xentries.Data, _toolDir);
            dynamic existingCtps = GetDynamicField(rootFieldSet, false);

            // When no list is stored yet, a List of the tool's ReportConnection type is created so
            // the saved field holds concretely typed elements.
            if(existingCtps == null)
            {
                Type listType = typeof(List<>).MakeGenericType(msrsTypes.GetType("Tool.Shared.GlobalData.ReportConnection"));
                var reportConnections = (dynamic)Activator.CreateInstance(listType);
                existingCtps = reportConnections;
            }

            // The item is always appended and never matched by GUID, so saving the same connection
            // twice stores two entries.
            existingCtps.Add(source);

            // The field has to be re-encrypted into the field set before the entry's data is
            // saved, or the store would persist the old contents.
            rootFieldSet.SetEncryptedField(CONNECTION_FIELD, ENCRYPTION_KEY, existingCtps);
            ((INativeStore)BaseArgs.StoreMain).SaveEntry(xentries.Id, 0u, xentries.Data);
        }

        /// <summary>
        /// Performs the same lookup as GetDynamicConfigRoot, with the same null-or-rethrow
        /// behavior.
        /// </summary>
        static dynamic GetDynamicField(IEntryFieldsSet rootFieldsSet, bool throwOnMissing = true)
        {
            try
            {
                return rootFieldsSet.GetEncryptedField(CONNECTION_FIELD, ENCRYPTION_KEY);
            }
            catch (FieldNotFoundException)
            {
                if (throwOnMissing)
                {
                    throw;
                }

                return null;
            }
        }
    }
}
