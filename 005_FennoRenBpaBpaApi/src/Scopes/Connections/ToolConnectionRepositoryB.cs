/*
 * Declares an enumerable and an enumerator delegate with the same inputs: a function supplying the
 * source repository and a query selecting connection envelopes from it.
 */
using System;
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi.Scopes.Connections
{
    internal delegate IRepositoryEnumerable RepositoryEnumerableFactory(
        Func<IGlobalConnectionRepository> sourceRepositoryProvider,
        Func<IGlobalConnectionRepository, IEnumerable<IToolConnectionEnvelope>> query);

    internal delegate IRepositoryEnumerator RepositoryEnumeratorFactory(
        Func<IGlobalConnectionRepository> sourceRepositoryProvider,
        Func<IGlobalConnectionRepository, IEnumerable<IToolConnectionEnvelope>> query);
}
