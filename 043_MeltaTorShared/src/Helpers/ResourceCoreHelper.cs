using System.Text;
using System.Threading;
using Allador.Utils;

namespace MeltaTor.Shared.Helpers
{
    /// <summary>
    /// Forwards string lookups to a ResourceHelper bound to component 33. Several labels in
    /// ResourceSharedHelper depend on this component.
    /// </summary>
    public static class ResourceCoreHelper
    {
        /// <summary>
        /// Must match TC_CORE_CID in ResourceSharedHelper, which reaches the same string table
        /// directly.
        /// </summary>
        public const uint CID = 33;

        #region IW_IWTCCONFIG (33)


        /// <summary>
        /// Returns the string with resource ID <paramref name="resourceID"/> 
        /// from the string table of the component.
        /// </summary>
        /// <param name="resourceID">The resource id contained in the staring table.</param>
        /// <returns>The string.</returns>
        public static string GetString(uint resourceID)
        {
            return _resource.GetString(resourceID);
        }

        /// <summary>
        /// Returns the string with resource ID <paramref name="resourceID"/> from the
        /// string table of the component, formatted by interting the contents of
        /// each element of <paramref name="paramArray"/> into sequential
        /// placeholders of the form "%&lt;digit&gt;".
        /// </summary>
        /// <param name="resourceID">The resource id contained in the staring table.</param>
        /// <param name="paramArray">An array of parameters to be substituted in the string.</param>
        /// <returns>The formatted string.</returns>
        public static string GetString(uint resourceID, params object[] paramArray)
        {
            return _resource.GetString(resourceID, paramArray);
        }

        /// <summary>
        /// Returns the string with resource ID <paramref name="resourceID"/> from 
        /// the string table of the component, or if the string hasn't been 
        /// translated, the <paramref name="defaultValue"/>
        /// </summary>
        /// <param name="resourceID">The resource id contained in the staring table.</param>
        /// <param name="defaultValue">The string to be used if the string ID is not found.</param>
        /// <returns></returns>
        public static string GetStringDefault(uint resourceID, string defaultValue)
        {
            return _resource.GetStringDefault(resourceID, defaultValue);
        }

        /// <summary>
        /// Returns the string with resource ID <paramref name="resourceID"/> from 
        /// the string table of the component, or if the string hasn't been 
        /// translated, the <paramref name="defaultValue"/>, formatted by interting 
        /// the contents of each element of <paramref name="paramArray"/> into 
        /// sequential placeholders of the form "%&lt;digit&gt;".
        /// </summary>
        /// <param name="resourceID">The resource id contained in the staring table.</param>
        /// <param name="defaultValue">The string to be used if the string ID is not found.</param>
        /// <param name="paramArray">An array of parameters to be substituted in the string.</param>
        /// <returns>The formatted string.</returns>
        public static string GetStringDefault(uint resourceID, string defaultValue, params object[] paramArray)
        {
            return _resource.GetStringDefault(resourceID, defaultValue, paramArray);
        }
        #endregion

        /// <summary>
        /// Holds only the component ID; the language provider behind it is shared across all
        /// instances.
        /// </summary>
        private static ResourceHelper _resource = new ResourceHelper(CID);
    }

    /// <summary>
    /// Binds a component ID to the shared language provider, so callers pass only resource IDs.
    /// </summary>
    public class ResourceHelper
    {

        /// <summary>
        /// The language provider
        /// </summary>
        private static LanguageProvider _languageProvider = null;

        /// <summary>
        /// The ID of the component being worked on.
        /// </summary>
        private uint _componentID = 0;

        /// <summary>
        /// Creates a ResourceHelper for a specific componentID.
        /// </summary>
        /// <param name="componentID"></param>
        public ResourceHelper(uint componentID)
        {
            _componentID = componentID;
        }

        /// <summary>
        /// Init language provider
        /// </summary>
        public static void Initialize()
        {
            // The UI culture is captured once, here. Changing the thread culture later has no
            // effect on lookups until Initialize is called again.
            _languageProvider = new LanguageProvider(Thread.CurrentThread.CurrentUICulture);
        }

        /// <summary>
        /// Loads the current string table for the current culture file from any location for given component ID and
        /// returns the string with resource ID <paramref name="resourceID"/>
        /// from that string table.
        /// </summary>
        /// <param name="componentID">The component ID of the component to load string table from.</param>
        /// <param name="resourceID">The resource ID of the string to return.</param>
        public static string GetString(uint componentID, uint resourceID)
        {
            // Before Initialize, this returns an empty string rather than throwing.
            return (_languageProvider == null) ? "" : _languageProvider.GetString(componentID, resourceID);
        }

        /// <summary>
        /// Loads the current string table for the current culture file from any location for given component ID and
        /// returns the string with resource ID <paramref name="resourceID"/>
        /// from that string table, formatted by interting the contents of
        /// each element of <paramref name="paramArray"/> into sequential
        /// placeholders of the form "%&lt;digit&gt;"
        /// </summary>
        /// <param name="componentID">The component ID of the component to load string table from.</param>
        /// <param name="resourceID">The resource ID of the string to return.</param>
        /// <param name="paramArray">An array of parameters to be substituted in the string.</param>
        /// <returns>The formatted string.</returns>
        public static string GetString(uint componentID, uint resourceID, params object[] paramArray)
        {
            // Before Initialize, this returns an empty string and the parameters are ignored.
            return (_languageProvider == null) ? "" : _languageProvider.GetString(componentID, resourceID, paramArray);
        }


        /// <summary>
        /// Loads the current string table for the current culture file from any location for given component ID and
        /// returns the string with resource ID <paramref name="resourceID"/>
        /// from that string table. If the string has not been translated, it 
        /// returns the value of <paramref name="defaultValue"/>
        /// </summary>
        /// <param name="componentID">The component ID of the component to load string table from.</param>
        /// <param name="resourceID">The resource ID of the string to return.</param>
        /// <param name="defaultValue">The string to be returned if the required string has not been translated.</param>
        public static string GetStringDefault(uint componentID, uint resourceID, string defaultValue)
        {
            // Before Initialize, the default is returned as is. This lets the labels show their
            // bracketed fallback text.
            return (_languageProvider == null) ? defaultValue : _languageProvider.GetStringDefault(componentID, resourceID, defaultValue);
        }

        /// <summary>
        /// Loads the current string table for the current culture file from any location for given component ID and 
        /// returns the string with resource ID <paramref name="resourceID"/>
        /// from that string table. If the string has not been translated, it 
        /// returns the value of <paramref name="defaultValue"/>
        /// formatted by interting the contents of
        /// each element of <paramref name="paramArray"/> into sequential
        /// placeholders of the form "%&lt;digit&gt;".
        /// </summary>
        /// <param name="componentID">The component ID of the component to load string table from.</param>
        /// <param name="resourceID">The resource ID of the string to return.</param>
        /// <param name="defaultValue">The string to be returned if the required string has not been translated.</param>
        /// <param name="paramArray">An array of parameters to be substituted in the string.</param>
        public static string GetStringDefault(uint componentID, uint resourceID, string defaultValue, params object[] paramArray)
        {
            // Before Initialize, the default is returned unformatted and paramArray is not
            // substituted into it.
            return (_languageProvider == null) ? defaultValue : _languageProvider.GetStringDefault(componentID, resourceID, defaultValue, paramArray);
        }

        /// <summary>
        /// Search the _hashStringMap for a dynamic resources
        /// </summary>
        /// <param name="hashString">The hash string to be returned if the required string has not been translated.</param>
        public static string GetHashString(string hashString)
        {
            // Before Initialize, this returns an empty string, not the hash string passed in.
            return (_languageProvider == null) ? "" : _languageProvider.GetHashString(hashString);
        }
        /// <summary>
        /// return the path to the help folder
        /// </summary>
        public static string GetHelpFolderPath()
        {
            // Does not depend on Initialize, because it calls a static member of LanguageProvider.
            return LanguageProvider.GetHelpFolderPath();
        }

        /// <summary>
        /// Returns the string with resource ID <paramref name="resourceID"/> 
        /// from the string table of the component.
        /// </summary>
        /// <param name="resourceID">The resource id contained in the staring table.</param>
        /// <returns>The string.</returns>
        public string GetString(uint resourceID)
        {
            // Resolves against the component ID this instance was constructed with.
            return GetString(_componentID, resourceID);
        }

        /// <summary>
        /// Returns the string with resource ID <paramref name="resourceID"/> from the
        /// string table of the component, formatted by interting the contents of
        /// each element of <paramref name="paramArray"/> into sequential
        /// placeholders of the form "%&lt;digit&gt;".
        /// </summary>
        /// <param name="resourceID">The resource id contained in the staring table.</param>
        /// <param name="paramArray">An array of parameters to be substituted in the string.</param>
        /// <returns>The formatted string.</returns>
        public string GetString(uint resourceID, params object[] paramArray)
        {
            return GetString(_componentID, resourceID, paramArray);
        }

        /// <summary>
        /// Returns the string with resource ID <paramref name="resourceID"/> from 
        /// the string table of the component, or if the string hasn't been 
        /// translated, the <paramref name="defaultValue"/>
        /// </summary>
        /// <param name="resourceID">The resource id contained in the staring table.</param>
        /// <param name="defaultValue">The string to be used if the string ID is not found.</param>
        /// <returns></returns>
        public string GetStringDefault(uint resourceID, string defaultValue)
        {
            return GetStringDefault(_componentID, resourceID, defaultValue);
        }

        /// <summary>
        /// Returns the string with resource ID <paramref name="resourceID"/> from 
        /// the string table of the component, or if the string hasn't been 
        /// translated, the <paramref name="defaultValue"/>, formatted by interting 
        /// the contents of each element of <paramref name="paramArray"/> into 
        /// sequential placeholders of the form "%&lt;digit&gt;".
        /// </summary>
        /// <param name="resourceID">The resource id contained in the staring table.</param>
        /// <param name="defaultValue">The string to be used if the string ID is not found.</param>
        /// <param name="paramArray">An array of parameters to be substituted in the string.</param>
        /// <returns>The formatted string.</returns>
        public string GetStringDefault(uint resourceID, string defaultValue, params object[] paramArray)
        {
            return GetStringDefault(_componentID, resourceID, defaultValue, paramArray);
        }

    }
}
