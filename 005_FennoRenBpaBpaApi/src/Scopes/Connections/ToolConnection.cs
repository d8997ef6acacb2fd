/*
 * Pairs a connection header with its settings object and persists it through a store created on
 * demand. Each Add, Update, Delete and Exists call opens a new store, performs one operation and
 * disposes the store. Add and Update hand over the whole connection, whereas Delete and Exists use
 * only the header's Id.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Connections
{
    internal class ToolConnection : IToolConnection
    {
        private readonly Func<IGlobalConnectionRepository> _toolConnectionStoreFactory;
        private readonly IObjectStringification _objectStringification;

        public ToolConnection(IToolConnectionHeader connectionHeader, object settings, Func<IGlobalConnectionRepository> toolConnectionStoreFactory, IObjectStringification objectStringification)
        {
            Header = connectionHeader;
            Settings = settings;
            _objectStringification = objectStringification;
            _toolConnectionStoreFactory = toolConnectionStoreFactory;
        }

        public IToolConnectionHeader Header { get; }
        public object Settings { get; }

        public void Add()
        {
            using (var connectionStore = _toolConnectionStoreFactory())
            {
                connectionStore.Add(this);
            }
        }

        public void Update()
        {
            using (var connectionStore = _toolConnectionStoreFactory())
            {
                connectionStore.Update(this);
            }
        }

        public void Delete()
        {
            using (var connectionStore = _toolConnectionStoreFactory()) { 
                connectionStore.Delete(Header.Id);
            }
        }

        public bool Exists()
        {
            using (var connectionStore = _toolConnectionStoreFactory())
            {
                return connectionStore.Exists(Header.Id);
            }
        }

        public override string ToString()
        {
            // The dynamic cast moves overload resolution of Stringify to run time, so the overload
            // is chosen by the settings' actual type instead of object.
            return $"{Header}:{_objectStringification.Stringify((dynamic)Settings)}";
        }

        /// <summary>
        /// Format and provider are ignored; every format yields the same text as ToString().
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            return ToString();
        }
    }
}
