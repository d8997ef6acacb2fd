/*
 * Delegate signature that wraps an IGlobalConnectionRepository in a scope guard, given a provider
 * class Guid.
 */
using System;
using FennoRen.Bpa.BpaApi.Scopes.Connections;

namespace FennoRen.Bpa.BpaApi
{
    internal delegate IGlobalConnectionRepositoryScopeGuard GlobalConnectionRepositoryScopeGuardFactory(Guid inProviderGlobalClassGuid, IGlobalConnectionRepository inner);
}
