/*
 * Maps file-management connections between the store and XML documents. All reads each private
 * connection entry under the tool's global root and decrypts its ConnectionData field. It wraps
 * the server, port, id and name, together with the entry's raw chunk bytes, into one serialized
 * connection document per entry. Save reverses this path: it rebuilds the chunk set from those raw
 * bytes, writes the edited parameters into the decrypted object and stores it as a new bag entry
 * under the provider root. The tool directory resolved at construction is passed to every
 * field-set factory call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using FennoRen.Bpa.BpaApi.Interfaces;

namespace FennoRen.Bpa.BpaApi
{
	class FileManagementRepository : ConnectionXmlRepositoryBase
	{
		private static string CONNECTION_FIELD = "ConnectionData";
		private static string ENCRYPTION_KEY = "<encryption-key>";
		private static Guid CONNECTION_ENTRY_GUID = new Guid("167B4691-5170-4EAD-AA2A-F3A2CF762240");

		private const string GLOBAL_ID = "{3A8BC096-6D26-4134-9C1D-12307E90639D}";
		private const string CONFIG_ID = "{A031340C-3F9D-4FBD-8E33-3813B376D60B}";

		private readonly IConfigStore _configStore;
		private readonly IEntryIdFactory _entryIdFactory;
		private readonly EntryFieldsSetFactory _fieldSetFactory;
		private readonly string _toolPath;
		private readonly string _toolDir;
		private readonly Guid _inProviderGlobalClassGuid;

		public FileManagementRepository(ConnectionXmlRepositoryBaseArgs args, EntryFieldsSetFactory fieldSetFactory, IConfigStore configStore, IEntryIdFactory entryIdFactory, IProviderTypeDetector providerTypeDetector)
			: base(GLOBAL_ID, CONFIG_ID, args)
		{
			_configStore = configStore;
			_entryIdFactory = entryIdFactory;
			_fieldSetFactory = fieldSetFactory;

			_inProviderGlobalClassGuid = Guid.Parse(GLOBAL_ID);
			_toolPath = providerTypeDetector.GetManagedProviderPath(_inProviderGlobalClassGuid);
			
			_toolDir = System.IO.Path.GetDirectoryName(_toolPath);
		}

		public override IEnumerable<XDocument> All()
		{
			var globalRoot = GetGlobalRootByGlobalClassId(_inProviderGlobalClassGuid);

			// A tool whose global settings were never saved has no connections.
			if (globalRoot == null)
				yield break;

			var entries = BaseArgs.StoreMain
				.ListItemsByParent(globalRoot.Id, EntryScopeEnum.esPrivate, CONNECTION_ENTRY_GUID)
				.Select(e => e.Data)
				.ToList();

			foreach (IEntryChunksSet entry in entries)
			{
				// access connection details
				var conFields = _fieldSetFactory(entry, _toolDir);

				// The decrypted value is dynamic, so Server, Port, Id and Name are resolved at run
				// time; Id must hold a GUID string or Guid.Parse throws.
				dynamic conData = conFields.GetEncryptedField(CONNECTION_FIELD, ENCRYPTION_KEY);

				// parse connection details into xml
				var conParams = new FileManagementXmlModel.FileManagementConnectionParameters
				{
					ServerName = conData.Server,
					Port = conData.Port,
					Identifiers =
					{
						InternalGlobalIdentifier = Guid.Parse(conData.Id),
						DisplayName = conData.Name,
					},
				};

				var conn = new FileManagementXmlModel.FileManagementConnection
				{
					Parameters = conParams,
					SourceObjects = new FileManagementXmlModel.FileManagementConnectionOrigin(),
				};

				// The untouched chunk bytes travel inside the XML so Save can rebuild the same
				// entry chunk set without knowing its layout.
				conn.SourceObjects.ConnectionEntry = entry.GetChunkData();

				XDocument xdoc = ToXml(conn);

				yield return xdoc;
			}
		}

		public override void Save(XDocument xConnection)
		{
			var xconnParams = FromXml<FileManagementXmlModel.FileManagementConnection>(xConnection);
			var parameters = xconnParams.Parameters;

			var entryChunkSet = new ManagedCData(xconnParams.SourceObjects.ConnectionEntry);

			// The tool assembly is loaded before the field is decrypted, so the decrypted
			// connection object can be handled through reflection, as the comment below describes.
			System.Reflection.Assembly.LoadFrom(_toolPath);

			var fieldsSet = _fieldSetFactory(entryChunkSet, _toolDir);

			// It is nearly imposible to serialize or instantiate types such as FileManagementConnectionData required by FileSystem SDK.
			// We used Reflection to workaround the problem.
			dynamic connData = fieldsSet.GetEncryptedField(CONNECTION_FIELD, ENCRYPTION_KEY);

			connData.Port = parameters.Port;
			// The id is written back as a string, the same form that All reads with Guid.Parse.
			connData.Id = parameters.Identifiers.InternalGlobalIdentifier.ToString();
			connData.Name = parameters.Identifiers.DisplayName;
			connData.Server = parameters.ServerName;

			fieldsSet.SetEncryptedField(CONNECTION_FIELD, ENCRYPTION_KEY, connData);

			var providerRootEntryId = GetProviderRootEntryId();

			// Each save creates a new bag entry id and stores the updated chunk set under the
			// provider root.
			var connEntryId = BaseArgs.StoreMain.CreateEntry(ENTRYTYPE_DOMAIN.edtBag, CONNECTION_ENTRY_GUID);

			BaseArgs.StoreMain.SaveEntry(connEntryId, providerRootEntryId, 0, entryChunkSet);
		}
	}
}
