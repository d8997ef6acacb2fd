/*
 * Exposes an IDsRegistry as a dynamic object, so values can be read and written as properties or
 * through a string indexer. For example, store.Port = 80 calls SetValue("Port", 80). SetStorage
 * can swap the backing storage after construction.
 */
using System;
using System.Dynamic;

namespace BPAClientServices.Storage
{
    public class DsRegistryDynamic : DynamicObject, IDsRegistryDynamic
    {
        private IDsRegistry _storage;

        public DsRegistryDynamic(IDsRegistry storage)
        {
            _storage = storage;
        }

        public void SetStorage(IDsRegistry storage)
        {
            _storage = storage;
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            return TryGetMember(binder.Name, out result);
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            if (_storage == null)
                return false;

            _storage.SetValue(binder.Name, value);
            return true;
        }

        public object this[string propName]
        {
            get
            {
                object result;
                TryGetMember(propName, out result);
                return result;
            }
            set
            {
                TrySetMember(propName, value);
            }
        }

        /// <summary>
        /// Any exception from the storage, including one caused by a null storage, makes this
        /// return false with a null result. The indexer ignores that flag and just returns null.
        /// </summary>
        protected bool TryGetMember(string name, out object result)
        {
            result = null;

            try
            {
                result = _storage.GetValueByPath(name);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        protected bool TrySetMember(string name, object value)
        {
            // Writes are dropped when no storage is set, and the indexer setter discards the false
            // result.
            if (_storage == null)
                return false;

            _storage.SetValue(name, value);
            return true;
        }
    }
}
