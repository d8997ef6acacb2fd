/*
 * Enumerates a query's results while holding open the repository the query ran against, and
 * releases that repository when the enumerator is disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi.Scopes.Connections
{
    internal class RepositoryEnumerator : IRepositoryEnumerator
    {
        private readonly IGlobalConnectionRepository _sourceRepository;
        private readonly IEnumerator<IToolConnectionEnvelope> _enumerator;

        /// <summary>
        /// The repository is opened and the query runs here, before the first MoveNext, so a
        /// failing query throws from GetEnumerator itself.
        /// </summary>
        public RepositoryEnumerator(Func<IGlobalConnectionRepository> sourceRepositoryProvider, Func<IGlobalConnectionRepository, IEnumerable<IToolConnectionEnvelope>> query)
        {
            _sourceRepository = sourceRepositoryProvider();
            _enumerator = query(_sourceRepository).GetEnumerator();
        }

        public IToolConnectionEnvelope Current => _enumerator.Current;

        object IEnumerator.Current => Current;

        /// <summary>
        /// foreach calls this when the loop ends or breaks, which is when the repository is
        /// released.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)_sourceRepository).Dispose();
        }

        public bool MoveNext()
        {
            return _enumerator.MoveNext();
        }

        public void Reset()
        {
            _enumerator.Reset();
        }
    }
}
