/*
 * Runs before a tksx file is opened: if the file does not exist yet, it is created by writing the
 * default raw content; an existing file is left untouched.
 */
namespace FennoRen.Bpa.BpaApi.TksxStorage {
	internal class OpenTksxFilePolicy : IOpenTksxFilePolicy {
	    private readonly INewTksxDefaultRawContent _newTksxDefaultContent;

		public OpenTksxFilePolicy(
            INewTksxDefaultRawContent newTksxDefaultContent
			) {
		    _newTksxDefaultContent = newTksxDefaultContent;
		}

		public void ApplyPolicy(IRawTksxFile openingRawTksxFile) {
			if (IsInitializationRequired(openingRawTksxFile)) {
				_newTksxDefaultContent.SaveContent(openingRawTksxFile);
			}
		}

		/// <summary>
		/// Existence is the only test; an existing but empty or damaged file is not reinitialized.
		/// </summary>
		private static bool IsInitializationRequired(IRawTksxFile openingRawTksxFile) {
			return !openingRawTksxFile.Exists();
		}
	}
}
