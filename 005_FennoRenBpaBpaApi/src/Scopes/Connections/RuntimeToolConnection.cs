/*
 * Decorates a connection header with a global-match result that is built on first request and kept
 * for the wrapper's lifetime.
 */
using System;
using FennoRen.Bpa.BpaApi.Data;

namespace FennoRen.Bpa.BpaApi.Scopes.Connections
{
    internal class RuntimeToolConnection : IRuntimeConnectionHeader
    {
        private readonly IToolConnectionHeader _inner;
        private readonly Lazy<IGlobalConnectionMatch> _globalConnectionMatch;

        public RuntimeToolConnection(IToolConnectionHeader inner, GlobalConnectionMatchFactory globalConnectionMatchFactory)
        {
            _inner = inner;
            // The factory receives this wrapper, not the inner header, and runs at most once.
            _globalConnectionMatch = new Lazy<IGlobalConnectionMatch>(() => globalConnectionMatchFactory(this));
        }

        public IToolConnectionId Id => _inner.Id;

        public string DisplayName
        {
            get => _inner.DisplayName;
            // Writes through to the inner header, so the new name is visible to every other holder
            // of that header.
            set => _inner.DisplayName = value;
        }

        public IGlobalConnectionMatch GlobalConnectionMatch => _globalConnectionMatch.Value;
    }
}
