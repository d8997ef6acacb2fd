/*
 * Stores and lists connection XML documents across several provider repositories, each keyed by
 * its provider id. Listing wraps every stored connection in a BpaConnection envelope whose type
 * attribute names the provider. Saving reverses this: it unwraps the envelope, checks the
 * connection's identifier and display name against what that provider's repository already holds,
 * and only then passes the bare connection to the repository. The repository dictionary is built
 * once in the constructor and shared by all later calls, so a provider that fails to load there
 * stays absent for the object's lifetime.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi
{
	internal class GlobalConnectionXmls : IGlobalConnectionXmls
    {
        private readonly Dictionary<Guid, IConnectionXmlRepository> _connectionXmlRepositories;
        private readonly Lazy<IEnumerable<IGlobalConnectionXmlProviderInfo>> _providerInfos;
        private readonly ConnectionXmlCollectionFactory _connectionXmlCollectionFactory;
        private readonly ConnectionsXmlSettings _connectionsXmlSettings;
        private readonly IdNotUniqueExceptionFactory _idNotUniqueExceptionFactory;
        private readonly NameNotUniqueExceptionFactory _nameNotUniqueExceptionFactory;

        public GlobalConnectionXmls(
            IEnumerable<Lazy<IConnectionXmlRepository>> connectionXmlRepositories,
            ConnectionXmlCollectionFactory connectionXmlCollectionFactory,
            ConnectionsXmlSettings connectionsXmlSettings,
            IdNotUniqueExceptionFactory idNotUniqueExceptionFactory,
            NameNotUniqueExceptionFactory nameNotUniqueExceptionFactory)
        {
	        _connectionsXmlSettings = connectionsXmlSettings;
            _connectionXmlCollectionFactory = connectionXmlCollectionFactory;
            // Reading c.Value inside the try creates each lazy repository; one whose creation or
            // DisplayName throws is traced and dropped instead of failing construction.
            // ToDictionary throws if two surviving repositories report the same ProviderId.
            _connectionXmlRepositories = connectionXmlRepositories.Where(c => {
	            try
	            {
		            Trace.TraceInformation(c.Value.DisplayName);
		            return true;
	            }
	            catch(Exception ex)
	            {
		            Trace.TraceError(ex.ToString());
	            }

	            return false;
            }).ToDictionary(r => r.Value.ProviderId, r => r.Value);

            // Select is deferred, so the Lazy holds a query, and each enumeration of
            // ConnectionXmlProviderInfos builds fresh info objects.
            _providerInfos = new Lazy<IEnumerable<IGlobalConnectionXmlProviderInfo>>(()
                => _connectionXmlRepositories.Select(c => new ConnectionXmlProviderInfo(c.Value)));
            _idNotUniqueExceptionFactory = idNotUniqueExceptionFactory;
            _nameNotUniqueExceptionFactory = nameNotUniqueExceptionFactory;
        }

        public IEnumerable<IGlobalConnectionXmlProviderInfo> ConnectionXmlProviderInfos => _providerInfos.Value;
        
        public IConnectionXmlCollection All()
        {
            // The cast picks the Guid[] overload, because a bare null would be ambiguous with the
            // string[] overload; ListAll reads null as no filter.
            return All((Guid[])null);
        }

        public IConnectionXmlCollection Empty()
        {
            return _connectionXmlCollectionFactory(Enumerable.Empty<XDocument>());
        }

        public IConnectionXmlCollection All(params string[] providerGlobalUids)
        {
            // Guid.Parse throws FormatException on any malformed string, and ToArray makes that
            // happen here rather than during later enumeration.
            return All(providerGlobalUids.Select(Guid.Parse).ToArray());
        }

        public IConnectionXmlCollection All(params Guid[] providerGlobalUids)
        {
            return _connectionXmlCollectionFactory(ListAll(providerGlobalUids));
        }

        public void SaveAll(IEnumerable<XDocument> xConnectionEnvelopes)
        {
            SaveAllWithErrorFiltering(xConnectionEnvelopes, null);
        }

        public void SaveAllWithErrorFiltering(IEnumerable<XDocument> xConnectionEnvelopes, Func<XDocument, Exception, SaveConnectionErrorAction> onError)
        {
            // Envelopes are saved in order, and earlier saves stay in place when a later one
            // fails. With a null onError the first failure is rethrown; otherwise only a Skip
            // answer continues, and any other answer rethrows with the original stack.
            foreach (var c in xConnectionEnvelopes)
            {
                try
                {
                    Save(c);
                }
                catch (Exception ex)
                {
                    if (onError != null)
                    {
                        if (onError(c, ex) != SaveConnectionErrorAction.Skip)
                            throw;
                    }
                    else
                        throw;
                }
            }
        }

        public void Save(XDocument xEnvelope)
        {
            UnwrapConnection(xEnvelope, out var provider, out var xConnection);

            // Only the first matching descendant is used, and both elements are required before
            // any repository is touched.
            var xId = xConnection.Descendants(_connectionsXmlSettings.InternalGlobalIdentifierElement).FirstOrDefault();
            if (xId == null)
                throw new ArgumentException($"{_connectionsXmlSettings.InternalGlobalIdentifierElement} is missing");
            var xName = xConnection.Descendants(_connectionsXmlSettings.DisplayNameElement).FirstOrDefault();
            if (xName == null)
                throw new ArgumentException($"{_connectionsXmlSettings.DisplayNameElement} is missing");

            var repo = _connectionXmlRepositories[provider];
            string exceptionScope() => $"Provider = {provider}/{repo.DisplayName}";

            // The new connection must differ from every stored connection of the same provider; a
            // stored document lacking either element makes First throw InvalidOperationException.
            foreach (var existingConnection in repo.All())
            {
                var xExistingId = existingConnection.Descendants(_connectionsXmlSettings.InternalGlobalIdentifierElement).First();
                var xExistingName = existingConnection.Descendants(_connectionsXmlSettings.DisplayNameElement).First();

                Exception newIdNotUnique() => _idNotUniqueExceptionFactory(xId.Value, $"{exceptionScope()}, Conflicted connection = {xExistingName?.Value}");

                if (xId.Value == xExistingId.Value)
                    throw newIdNotUnique();

                // This catches identifiers that differ as text but parse to the same Guid, such as
                // the upper and lower case forms of one value.
                if (Guid.TryParse(xId.Value, out var leftGuid) && Guid.TryParse(xExistingId.Value, out var rightGuid) && leftGuid == rightGuid)
                    throw newIdNotUnique();

                // Names are compared as exact ordinal strings, so two names that differ only in
                // case are both accepted.
                if (xName.Value == xExistingName.Value)
                    throw _nameNotUniqueExceptionFactory(xName.Value, exceptionScope(), NameNotUniqueExceptionObjectClass.ConnectionInstance);
            }

            _connectionXmlRepositories[provider].Save(xConnection);
        }

        private void UnwrapConnection(XDocument xEnvelope, out Guid provider, out XDocument xConnection)
        {
            // A missing type attribute gives NullReferenceException and a non-Guid value gives
            // FormatException. Only the first child element of the root is kept.
            provider = Guid.Parse(xEnvelope.Root.Attribute("type").Value);
            xConnection = new XDocument(xEnvelope.Root.Elements().First());
        }

        private XDocument WrapConnection(Guid provider, XDocument xConnection)
        {
            // This is the inverse of UnwrapConnection: the connection's root becomes the single
            // child, and the provider Guid becomes the type attribute.
            var xEnvelope =
                new XDocument(
                    new XElement(_connectionsXmlSettings.DefaultConnectionsXmlNamespace + "BpaConnection",
                        new XAttribute("type", provider), xConnection.Root
                    ));
            return xEnvelope;
        }

        private IEnumerable<XDocument> ListAll(params Guid[] providerGlobalUids)
        {
            // A repository is included when the filter holds either its ProviderId key or its
            // ProviderStepConfigId. Either way the envelope carries the key, so filtering by a
            // step config id still yields envelopes typed with the ProviderId.
            var filterLookup = providerGlobalUids?.ToLookup(f => f);
            foreach (var repo in _connectionXmlRepositories)
                if (filterLookup == null || filterLookup.Contains(repo.Key) || filterLookup.Contains(repo.Value.ProviderStepConfigId))
                    foreach (var xConnection in repo.Value.All())
                        yield return WrapConnection(repo.Key, xConnection);
        }
    }
}
