/*
 * Opens the tksx file at the configured path in a fixed order: build the raw file, apply the open
 * policy, then wrap the raw file in the modular tksx file.
 */
namespace FennoRen.Bpa.BpaApi.TksxStorage {
    internal class SpecializedTksxFileFactory : ISpecializedTksxFileFactory {
        private readonly ITksxSettings _tksxSettings;
        private readonly RawTksxFileFactory _rawTksxFile;
        private readonly ISpecializedModularizedTksxFileFactory _tksxFileFactory;
        private readonly IOpenTksxFilePolicy _openTksxFilePolicy;

        public SpecializedTksxFileFactory(
			ITksxSettings tksxSettings,
			IOpenTksxFilePolicy openTksxFilePolicy,
            RawTksxFileFactory rawTksxFileFactory,
            ISpecializedModularizedTksxFileFactory tksxFileFactory
        ) {
            _rawTksxFile = rawTksxFileFactory;
            _tksxFileFactory = tksxFileFactory;
			_openTksxFilePolicy = openTksxFilePolicy;
			_tksxSettings = tksxSettings;
		}

        public ITksxFile OpenWithDefaultSettings() {
            var rawTksxFile = _rawTksxFile(_tksxSettings.TksxPath);
			// The policy must run before the wrapper is created, because it writes default content
			// when the file is missing and the wrapper is given a file that may otherwise not
			// exist.
			_openTksxFilePolicy.ApplyPolicy(rawTksxFile);
            var tksxFile = _tksxFileFactory.CreateTksxFile(rawTksxFile);

            return tksxFile;
        }
    }
}
