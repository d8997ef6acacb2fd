/*
 * Interface building tool connection objects from parts: an id from a key scope GUID with key
 * getter and setter, a header from the same plus display name getter and setter, and a connection
 * from a header, a configuration object and a function yielding the global repository.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Connections
{
    internal interface IToolConnectionObjectFactory
    {
        IToolConnection CreateConnection(
            IToolConnectionHeader connectionHeader,
            object configuration,
            Func<IGlobalConnectionRepository> toolConnectionStoreFactory);

        IToolConnectionHeader CreateHeader(
            Guid keyScope,
            Func<string> getKeyProvider, Action<string> setKeyProvider,
            Func<string> getDisplayNameProvider,
            Action<string> setDisplayNameProvider);

        IToolConnectionId CreateId(
            Guid keyScope,
            Func<string> keyProvider, Action<string> setKeyProvider);
    }
}
