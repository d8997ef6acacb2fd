/*
 * Stores string values by key, gives a default when a key is read without a value, and lists the
 * keys.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IKeyedDataXmlStorage : IKeyedData
    {
        string Get(string key, string defaultValue);
        void Delete(string key);
        void Set(string key, string value);
        IEnumerable<string> GetKeys();
    }
}
