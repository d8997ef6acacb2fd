/*
 * Maps InforCrm connections between XML documents and one encrypted Connections field on the
 * tool's global root entry, which holds a list of ToolConnection elements. All decrypts that list,
 * or starts from an empty Connections element when the field is missing, and emits one connection
 * document per element with the element's text carried as UTF-8 bytes. Save decodes those bytes,
 * overwrites the server, id and name children, and merges the element into the list by id. It then
 * re-encrypts the list, fills in WebServiceURL and UseExtendedLogging defaults when they are
 * absent, and saves the global root entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using FennoRen.Bpa.BpaApi.Interfaces;
using System.Reflection;
using System.Text;

namespace FennoRen.Bpa.BpaApi
{
	class InforCrmRepository : ConnectionXmlRepositoryBase
	{
		private static string CONNECTIONS_FIELD = "Connections";
		private static string WEBSERVICEURL_FIELD = "WebServiceURL";
		private static string ENCRYPTION_KEY = "<encryption-key>";
		private static Guid CONNECTION_ENTRY_GUID = new Guid("167B4691-5170-4EAD-AA2A-F3A2CF762240");

		private const string GLOBAL_ID = "{7886EA72-7F81-402A-9B09-7A6633E0D7EB}";
		private const string CONFIG_ID = "{764154BE-6F5D-4F3E-970A-0F7F1118EA85}";

		private readonly IConfigStore _configStore;
		private readonly IEntryIdFactory _entryIdFactory;
		private readonly EntryFieldsSetFactory _fieldSetFactory;
		private readonly string _toolPath;
		private readonly string _toolDir;
		private readonly Guid _inProviderGlobalClassGuid;

		public InforCrmRepository(ConnectionXmlRepositoryBaseArgs args, EntryFieldsSetFactory fieldSetFactory, IConfigStore configStore, IEntryIdFactory entryIdFactory, IProviderTypeDetector providerTypeDetector)
			: base(GLOBAL_ID, CONFIG_ID, args)
		{
			_configStore = configStore;
			_entryIdFactory = entryIdFactory;
			_fieldSetFactory = fieldSetFactory;

			_inProviderGlobalClassGuid = Guid.Parse(GLOBAL_ID);
			_toolPath = providerTypeDetector.GetManagedProviderPath(_inProviderGlobalClassGuid);

			// When the detector returns a blank path the tool directory stays null, and Save
			// likewise skips loading the assembly.
			if (!string.IsNullOrWhiteSpace(_toolPath))
			{
				_toolDir = System.IO.Path.GetDirectoryName(_toolPath);
			}
		}

		public override IEnumerable<XDocument> All()
		{
			// Because throwIfMissing is false, a tool whose global entry was never created yields
			// no connections instead of an exception.
			var globalRoot = GetGlobalRootByGlobalClassId(_inProviderGlobalClassGuid, throwIfMissing: false);

			if (globalRoot == null)
				yield break;

			var entries = BaseArgs.StoreMain
				.ListItemsByParent(globalRoot.Id, EntryScopeEnum.esPrivate, CONNECTION_ENTRY_GUID)
				.Select(e => e.Data)
				.ToList();

			var globalFieldsSet = _fieldSetFactory(globalRoot.Data, _toolDir);

			var connectionsXml = GetConnectionsXml(globalFieldsSet);

			var allConnections = XDocument.Parse(connectionsXml);

			var ns = allConnections.Root;

			// Each element needs SalesLogixServer, Id and Name children; a missing child gives a
			// null reference, and an Id that is not a GUID makes Guid.Parse throw.
			foreach (var setting in ns.Elements("ToolConnection"))
			{
				var conParams = new InforCrmXmlModel.InforCrmConnectionParameters
				{
					ServerName = setting.Element("SalesLogixServer").Value,
					Identifiers =
					{
						InternalGlobalIdentifier = Guid.Parse(setting.Element("Id").Value),
						DisplayName = setting.Element("Name").Value,
					},
				};

				var conn = new InforCrmXmlModel.InforCrmConnection
				{
					Parameters = conParams,
					SourceObjects = new InforCrmXmlModel.InforCrmConnectionOrigin()
				};
				// The whole element is kept as bytes, including children the model does not map,
				// so Save can write it back with only the edited values changed.
				conn.SourceObjects.ConnectionEntry = Encoding.UTF8.GetBytes(setting.ToString());

				XDocument xdoc = ToXml(conn);

				yield return xdoc;
			}
		}

		public override void Save(XDocument xConnection)
		{
			var xconnParams = FromXml<InforCrmXmlModel.InforCrmConnection>(xConnection);
			var entryDescriptor = GetGlobalRootByGlobalClassId(_inProviderGlobalClassGuid);

			if (!String.IsNullOrEmpty(_toolPath))
			{
				System.Reflection.Assembly.LoadFile(_toolPath);
			}

			var globalFieldsSet = _fieldSetFactory(entryDescriptor.Data, _toolDir);

			// A local helper, so the empty-value branch and the missing-field branch below set the
			// same default.
			void initializeWebServiceUrlField()
			{
				globalFieldsSet.SetField(WEBSERVICEURL_FIELD, "/");
			}

			string xaml = Encoding.UTF8.GetString(xconnParams.SourceObjects.ConnectionEntry);

			var conn = XDocument.Parse(xaml).Root;

			var parms = xconnParams.Parameters;

			conn.Element("SalesLogixServer").Value = parms.ServerName;
			// Format D writes the GUID as hyphenated hex groups of 8-4-4-4-12 digits, with no
			// braces.
			conn.Element("Id").Value = parms.Identifiers.InternalGlobalIdentifier.ToString("D");
			conn.Element("Name").Value = parms.Identifiers.DisplayName;

			var connectionsXml = GetConnectionsXml(globalFieldsSet);

			var database = XDocument.Parse(connectionsXml);

			var connections = database.Root;

			// The edited element replaces an existing connection with the same Id, or is appended
			// when no such connection exists.
			var existing = connections.Elements("ToolConnection")
				.FirstOrDefault(e => Guid.TryParse((string)e.Element("Id"), out var existingId) && existingId == parms.Identifiers.InternalGlobalIdentifier);
			// Ids are compared as parsed GUIDs, so differences in case or braces still match and
			// unparsable ids never do; only the first match is replaced.
			if (existing != null)
				existing.ReplaceWith(conn);
			else
				connections.Add(conn);

			// Formatting is disabled, so the list is stored without added indentation or line
			// breaks.
			var saveXml = database.ToString(SaveOptions.DisableFormatting);

			globalFieldsSet.SetEncryptedField(CONNECTIONS_FIELD, ENCRYPTION_KEY, saveXml);

			// model the config store after this legacy property
			try
			{
				// A WebServiceURL that is present but null or empty is handled like a missing one
				// and set to a single slash.
				if (string.IsNullOrEmpty(globalFieldsSet.GetField(WEBSERVICEURL_FIELD)?.ToString()))
				{
					initializeWebServiceUrlField();
				}
			}
			catch (FieldNotFoundException)
			{
				initializeWebServiceUrlField();
			}

			try
			{
				// This only checks that the field exists: an existing value is left as it is, and
				// only a missing field gets false.
				globalFieldsSet.GetField("UseExtendedLogging");
			}
			catch (FieldNotFoundException)
			{
				globalFieldsSet.SetField("UseExtendedLogging", false);
			}

			// The field edits above were made through a field set built from entryDescriptor.Data,
			// and that same data is what gets saved here.
			BaseArgs.StoreMain.SaveEntry(entryDescriptor.Id, 0, entryDescriptor.Data);
		}

		private static string GetConnectionsXml(IEntryFieldsSet globalFieldsSet)
		{
			// A missing field becomes the text of an empty Connections element, so a tool with no
			// saved list parses as an empty list.
			return GetConnectionsField(globalFieldsSet, false) ?? new XElement("Connections").ToString(SaveOptions.None);

		}

		private static string GetConnectionsField(IEntryFieldsSet globalFieldsSet, bool throwOnMissing = true)
		{
			try
			{
				var xml = (string)globalFieldsSet.GetEncryptedField(CONNECTIONS_FIELD, ENCRYPTION_KEY);
				return xml;
			}
			catch (FieldNotFoundException)
			{
				// throwOnMissing defaults to true, but GetConnectionsXml passes false, so a
				// missing field returns null instead of rethrowing.
				if (throwOnMissing)
					throw;

				return null; // else
			}
		}
	}
}
