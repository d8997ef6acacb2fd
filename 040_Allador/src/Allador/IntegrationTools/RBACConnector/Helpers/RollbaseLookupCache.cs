using System;
using System.Collections.Generic;
using System.Linq;

namespace Allador.IntegrationTools.RBACConnector.Helpers
{
    /// <summary>
    /// This cache is used to store the id - name associations from Rollbase.
    /// This is an optimization method that is used to skip unnecessary lookups into Rollbase.
    /// Name - ID mapping for a given entity is not expected to change, not during an integration run,
    /// nor during Transformation Server run.
    /// </summary>
    public class RollbaseLookupCache
    {
        private Dictionary<string, Dictionary<string, string>> _cache = new Dictionary<string, Dictionary<string, string>>();

       /// <summary>
       /// Retrieves lookup result from the cache. Returns null if no result found.
       /// </summary>
       /// <param name="objectName"></param>
       /// <param name="fieldName"></param>
       /// <param name="lookupValue"></param>
       /// <returns></returns>
        public string LookupCache(string objectName, string fieldName, string lookupValue)
        {
            var cacheKey = objectName + "-" + fieldName; //Object name + field name are used to identify the data cache. Ex: Account-name
            if (!_cache.ContainsKey(cacheKey))
                return null;

            if (!_cache[cacheKey].ContainsKey(lookupValue))
                return null;

            return _cache[cacheKey][lookupValue];
        }

        /// <summary>
        /// Store result of lookup retrieval in the relevant cache area.
        /// </summary>
        /// <param name="objectName"></param>
        /// <param name="fieldName"></param>
        /// <param name="lookupValue"></param>
        /// <param name="lookupResult"></param>
        public void UpdateCache(string objectName, string fieldName, string lookupValue, string lookupResult)
        {
            var cacheKey = objectName + "-" + fieldName; //Object name + field name are used to identify the data cache. Ex: Account-name
            if (!_cache.ContainsKey(cacheKey))
                _cache[cacheKey] = new Dictionary<string, string>();

            _cache[cacheKey][lookupValue] = lookupResult;
        }
    }
}
