/*
 * Declares the tool-side connection delegates: an id from a scope with key getter and setter, a
 * header from an id with display name getter and setter, and a connection from header, settings
 * and repository function.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Connections
{
    internal delegate IToolConnection ToolConnectionFactory(
        IToolConnectionHeader connectionHeader,
        object settings,
        Func<IGlobalConnectionRepository> toolConnectionStoreFactory);

    internal delegate IToolConnectionHeader ToolConnectionHeaderFactory(
        IToolConnectionId id, Func<string> getDisplayNameProvider, Action<string> setDisplayNameProvider);

    internal delegate IToolConnectionId ToolConnectionIdFactory(
        Guid scope,
        Func<string> getKeyProvider, Action<string> setKeyProvider);
}
