/*
 * Path-addressed value store: reads one value or many, opens a sub-path as another IDsRegistry,
 * and sets or removes values by name, id or actual value.
 */
using System.Collections.Generic;

namespace BPAClientServices.Storage
{
    public interface IDsRegistry
    {
        object GetValueByPath(string path);
        IEnumerable<object> GetValuesByPath(string path);
        IDsRegistry OpenByPath(string path);
        void SetValueByID(int id, object value);
        void SetValue(string valueName, object value);
        void RemoveValue(string value);
        void RemoveByActualValue(string value);
    }
}
