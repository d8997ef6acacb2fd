/*
 * Translates connection ids, headers and entities between the tool-side model and the Ralvano-side
 * model, building each object through injected factory delegates. Keys and display names are not
 * copied. Each converted object gets lambdas that read the source, and where allowed write to it,
 * each time they run. Entity conversion sends key and display-name access through the supplied
 * header service to the configuration object. Ids and headers converted on their own get setters
 * that throw.
 */
using FennoRen.Bpa.BpaApi.Scopes.Connections;
using RALVANO.StrongTypes.BpaApi;

namespace FennoRen.Bpa.BpaApi.Scopes.Connections {
	internal class ConnectionDataConverter : IConnectionDataConversionService {
		private readonly RalvanoToolConnectionDetailsFactory _ralvanoConnectionDataDetailsFactory;
		private readonly ToolConnectionFactory _toolConnectionDataEntityFactory;
		private readonly RalvanoToolConnectionEntityFactory _ralvanoToolConnectionEntityFactory;
		private readonly ToolConnectionIdFactory _toolConnectionDataIdFactory;
		private readonly RalvanoToolConnectionIdFactory _ralvanoToolConnectionIdFactory;
		private readonly ToolConnectionHeaderFactory _toolConnectionDataHeaderFactory;
		private readonly RalvanoToolConnectionHeaderFactory _ralvanoToolConnectionHeaderFactory;
		private readonly IToolConnectionCollection _toolConnectionCollection;

		public ConnectionDataConverter(
			RalvanoToolConnectionDetailsFactory ralvanoConnectionDataDetailsFactory,
			ToolConnectionFactory toolConnectionDataEntityFactory,
			RalvanoToolConnectionEntityFactory ralvaNoRalvanoToolConnectionEntityFactory,
			ToolConnectionIdFactory toolConnectionDataIdFactory,
			RalvanoToolConnectionIdFactory ralvanoToolConnectionIdFactory,
			ToolConnectionHeaderFactory toolConnectionDataHeaderFactory,
			RalvanoToolConnectionHeaderFactory ralvanoToolConnectionHeaderFactory,
			IToolConnectionCollection toolConnectionCollection
			) {
			_ralvanoConnectionDataDetailsFactory = ralvanoConnectionDataDetailsFactory;
			_toolConnectionDataEntityFactory = toolConnectionDataEntityFactory;
			_ralvanoToolConnectionEntityFactory = ralvaNoRalvanoToolConnectionEntityFactory;
			_toolConnectionDataIdFactory = toolConnectionDataIdFactory;
			_ralvanoToolConnectionIdFactory = ralvanoToolConnectionIdFactory;
			_toolConnectionDataHeaderFactory = toolConnectionDataHeaderFactory;
			_ralvanoToolConnectionHeaderFactory = ralvanoToolConnectionHeaderFactory;
			_toolConnectionCollection = toolConnectionCollection;
		}

		/// <summary>
		/// The key getter reads the Ralvano id each time it runs. Any attempt to set the key throws
		/// InvalidOperationException, because the Ralvano id has nothing to forward a write to.
		/// </summary>
		public IToolConnectionId ToToolModel(IRalvanoToolConnectionId ralvanoConnectionId) {
			var result = _toolConnectionDataIdFactory(
				ralvanoConnectionId.KeyScope,
				() => ralvanoConnectionId.Key,
				(_) => throw new System.InvalidOperationException("Connection scope key is read-only")
            );
			return result;
		}

        /// <summary>
        /// The nested id is converted with the overload above, so the resulting key is read-only,
        /// and the display-name setter throws in the same way.
        /// </summary>
        public IToolConnectionHeader ToToolModel(IRalvanoToolConnectionHeader ralvanoConnectionHeader) {
			var result = _toolConnectionDataHeaderFactory(
				ToToolModel(ralvanoConnectionHeader.Id),
				() => ralvanoConnectionHeader.DisplayName,
				(_) => throw new System.InvalidOperationException("Connection display name is read-only")
            );
			return result;
		}

		/// <summary>
		/// Only getters are passed, because the Ralvano id and header factories take no setters.
		/// LocalKey is read from the tool id on each call.
		/// </summary>
		public IRalvanoToolConnectionHeader ToRalvanoModel(IToolConnectionHeader toolConnectionHeader) {
			var ralvanoConnectionId = _ralvanoToolConnectionIdFactory(
				toolConnectionHeader.Id.LocalKeyScope, 
				() => toolConnectionHeader.Id.LocalKey
			);
			return _ralvanoToolConnectionHeaderFactory(
				ralvanoConnectionId,
				() => toolConnectionHeader.DisplayName
			);
		}

        public IToolConnection ToToolModel(
			IRalvanoToolConnectionEntity entity, 
			IRalvanoToolConnectionHeaderService dataExtractor
		) {
			// Every lambda below captures this one configuration reference, so writes through the
			// returned connection reach entity.Details.Configuration through the header service.
			object xmlConfiguration = entity.Details.Configuration;

			var connectionDataId = _toolConnectionDataIdFactory(
				entity.Header.Id.KeyScope,
				() => dataExtractor.GetKeyFromConfiguration(xmlConfiguration),
				(string newKey) => dataExtractor.SetKeyInConfiguration(xmlConfiguration, newKey)
            );

			var connectionDataHeader = _toolConnectionDataHeaderFactory(
				connectionDataId,
				() => dataExtractor.GetDisplayNameFromConfiguration(xmlConfiguration),
				(string newDisplayName) => dataExtractor.SetDisplayNameInConfiguration(xmlConfiguration,newDisplayName)
            );
			
			var theStore = _toolConnectionCollection.GetGlobalConnectionRepositoryForTool(entity.Header.Id.KeyScope);
			(theStore as System.IDisposable)?.Dispose();

			// The repository is passed as a delegate, so each call looks up the global repository
			// for the entity's key scope again instead of holding one instance.
			var connectionDataEntity = _toolConnectionDataEntityFactory(
				connectionDataHeader,
				entity.Details.Configuration,
				() => _toolConnectionCollection.GetGlobalConnectionRepositoryForTool(entity.Header.Id.KeyScope)
			);

			return connectionDataEntity;
		}

        public IRalvanoToolConnectionEntity ToRalvanoModel(IToolConnection entity, IRalvanoToolConnectionHeaderService dataExtractor) {
			// Declared dynamic, so the header-service calls below are bound at run time against
			// the settings' actual type.
			dynamic xmlConfiguration = entity.Settings;

			var connectionHeader = _ralvanoToolConnectionIdFactory(
				entity.Header.Id.LocalKeyScope, 
				() => dataExtractor.GetKeyFromConfiguration(xmlConfiguration)
			);
			var ralvanoConnectionHeader = _ralvanoToolConnectionHeaderFactory(
				connectionHeader,
				() => dataExtractor.GetDisplayNameFromConfiguration(xmlConfiguration)
			);
			
			// The details wrap entity.Settings itself, the same object the key and display name
			// are read from.
			var connectionDetails = _ralvanoConnectionDataDetailsFactory(entity.Settings);

			return _ralvanoToolConnectionEntityFactory(
				ralvanoConnectionHeader,
				connectionDetails
			);
		}
	}
}
