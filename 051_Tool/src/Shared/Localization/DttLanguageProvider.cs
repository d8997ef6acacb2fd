using Allador.Utils;

namespace Tool.Shared.Localization
{
    /// <summary>
    /// The tool's user interface strings, by component and string id, from the product's language
    /// provider; an id with no translation gives the default text passed in.
    /// </summary>
    public static class DttLanguageProvider
    {
        private static readonly LanguageProvider _languageProvider = new LanguageProvider();

        public static string GetString(uint componentId, uint stringId, string defaultValue)
        {
            return _languageProvider.GetStringDefault(componentId, stringId, defaultValue);
        }
    }
}
