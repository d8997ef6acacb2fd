/*
 * Finds stored connections that resemble a given connection header and groups them by matching
 * display name, by matching local key, or by both. The search runs lazily on first access to any
 * of the three result properties, and that single result then serves all three. Candidates come
 * from the repository that the connection collection returns for the GUID the provider lookup
 * derives from the header's local key scope.
 */
using System;
using System.Collections.Generic;
using FennoRen.Bpa.BpaApi.Data;

namespace FennoRen.Bpa.BpaApi.Scopes.Connections
{
    internal class GlobalConnectionMatch : IGlobalConnectionMatch
    {
        private readonly IToolConnectionHeader _toolConnectionHeader;
        private readonly IProviderLookup _providerLookup;
        private readonly IToolConnectionCollection _toolConnection;
        private readonly Lazy<MatchInfo> _matchInfo;

        public GlobalConnectionMatch(IToolConnectionHeader toolConnectionHeader, IProviderLookup providerLookup,
            IToolConnectionCollection toolConnection)
        {
            _toolConnectionHeader = toolConnectionHeader;
            _providerLookup = providerLookup;
            _toolConnection = toolConnection;

            // Lazy created from a delegate alone uses thread-safe execution, so the repository is
            // queried once even if several threads read the results at the same time.
            _matchInfo = new Lazy<MatchInfo>(() => {

                var allActionProvidersGuid = providerLookup.DoGlobalGuidJob(toolConnectionHeader.Id.LocalKeyScope,
                    providerInfo => providerInfo.Global, () => Guid.Empty);

                var allToolProviders = providerLookup.DoConfigGuidJob(toolConnectionHeader.Id.LocalKeyScope, providerInfo => providerInfo.Config, () => Guid.Empty);

                var allRelevantConnections = _toolConnection.GetGlobalConnectionRepositoryForTool(allToolProviders).GetAll();

                var info = new MatchInfo();

                foreach (var connection in allRelevantConnections) {

                    // Counts the two criteria per connection: a connection with the same display
                    // name and the same local key lands in all three lists, while one with only
                    // the same name lands only in MatchedByName.
                    int matches = 0;

                    // String == compares ordinally and case-sensitively, so names that differ only
                    // by case do not match.
                    if (connection.Header.DisplayName == toolConnectionHeader.DisplayName) { 
                        info.MatchedByName.Add(connection);
                        matches++;
                    }

                    if (connection.Header.Id.LocalKey == toolConnectionHeader.Id.LocalKey)
                    {
                        info.MatchedById.Add(connection);
                        matches++;
                    }

                    if (matches == 2) {
                        info.MatchedByIdAndName.Add(connection);
                    }
                }

                return info;

            });

        }
        public IEnumerable<IToolConnection> MatchedByName => _matchInfo.Value.MatchedByName;
        public IEnumerable<IToolConnection> MatchedById => _matchInfo.Value.MatchedById;
        public IEnumerable<IToolConnection> MatchedByIdAndName => _matchInfo.Value.MatchedByIdAndName;

        private class MatchInfo
        {
            public List<IToolConnection> MatchedByName = new List<IToolConnection>();
            public List<IToolConnection> MatchedById = new List<IToolConnection>();
            public List<IToolConnection> MatchedByIdAndName = new List<IToolConnection>();
        }
    }
}
