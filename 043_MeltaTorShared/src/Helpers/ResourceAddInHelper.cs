using System.Text;
using Allador.Utils;

namespace MeltaTor.Shared.Helpers
{
    /// <summary>
    /// Forwards string lookups to a ResourceHelper bound to component 34.
    /// </summary>
    public static class ResourceAddInHelper
    {

        /// <summary>
        /// Component ID under which this class's strings are looked up.
        /// </summary>
        public const uint CID = 34;

        #region IW_TCVISTATASKCENTRECONFIG  (34)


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
        /// Created once per type. Lookups still return empty or default text until
        /// ResourceHelper.Initialize has run.
        /// </summary>
        private static ResourceHelper _resource = new ResourceHelper(CID);
    }
}
