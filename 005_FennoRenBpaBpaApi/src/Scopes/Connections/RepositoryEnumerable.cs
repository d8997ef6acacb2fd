/*
 * Wraps a repository factory and a query as a re-enumerable sequence whose repository is obtained
 * for each enumeration rather than when the sequence is created.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi.Scopes.Connections
{
    internal class RepositoryEnumerable : IRepositoryEnumerable
    {
        private Func<IGlobalConnectionRepository, IEnumerable<IToolConnectionEnvelope>> _query;
        private Func<IGlobalConnectionRepository> _sourceRepositoryProvider;
        private readonly RepositoryEnumeratorFactory _repositoryEnumeratorFactory;

        public RepositoryEnumerable(
            Func<IGlobalConnectionRepository> sourceRepositoryProvider,
            Func<IGlobalConnectionRepository, IEnumerable<IToolConnectionEnvelope>> query,
            RepositoryEnumeratorFactory repositoryEnumeratorFactory
        )
        {
            _sourceRepositoryProvider = sourceRepositoryProvider;
            _query = query;
            _repositoryEnumeratorFactory = repositoryEnumeratorFactory;
        }

        /// <summary>
        /// Each call hands both delegates to the enumerator factory, so every foreach gets its own
        /// enumerator and its own repository, and it sees the repository contents at that moment.
        /// </summary>
        public IEnumerator<IToolConnectionEnvelope> GetEnumerator()
        {
            return _repositoryEnumeratorFactory(_sourceRepositoryProvider, _query);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
