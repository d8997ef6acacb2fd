/*
 * Declares a delegate that wraps a RALVANO global connection repository together with its store
 * entry and a native store pointer.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Connections
{
    internal delegate IToolBuiltInGlobalConnectionRepositoryWrapper ToolBuiltInGlobalConnectionRepositoryWrapperFactory(
        RALVANO.StrongTypes.BpaApi.IRalvanoToolGlobalConnectionRepository connectionDataRepository,
        RALVANO.StrongTypes.IStoreEntry storeEntry,
        IntPtr nativeStoreMain);
}
