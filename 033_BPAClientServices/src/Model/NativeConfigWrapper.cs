using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BPAClientServices.Interfaces.CompatibilityLayer;
using IWTYPESLib;

namespace BPAClientServices.Model
{
    /// <summary>
    /// The configuration object of a legacy (COM) tool step, created on first use, with the
    /// interfaces the step editor talks to (null when the tool does not implement one). Dispose
    /// releases the COM object.
    /// </summary>
    internal sealed class NativeConfigWrapper : IDisposable
    {
        private readonly Lazy<object> _config;

        public NativeConfigWrapper(Func<object> createConfig)
        {
            _config = new Lazy<object>(createConfig);
        }

        public object Config => _config.Value;

        /// <summary>
        /// The configuration object as a COM pointer, for interface queries.
        /// </summary>
        public IntPtr IUnknown => Marshal.GetIUnknownForObject(Config);

        public IAPConfig2 APConfig => Config as IAPConfig2;

        public IAPConfigLoc APConfigLoc => Config as IAPConfigLoc;

        public IEVPConfig EVPConfig => Config as IEVPConfig;

        public IEVPConfigLoc EVPConfigLoc => Config as IEVPConfigLoc;

        public IProviderDuplicate_Client ProviderDuplicate => Config as IProviderDuplicate_Client;

        public IThisObjectNodeSupport_Client ThisObjectNodeSupport => Config as IThisObjectNodeSupport_Client;

        /// <summary>
        /// Top nodes of the tool's object selector tree; each child provider is handed to
        /// <paramref name="init"/> before its node is built.
        /// </summary>
        public List<BrowserNode> GetBrowserNodes(Action<IObjectSelectorProvider_Client> init)
        {
            var nodes = new List<BrowserNode>();
            if (!(Config is IObjectSelectorProvider_Client root))
                return nodes;
            root.GetChildCount(out var count);
            for (uint i = 0; i < count; i++)
            {
                root.GetChildProvider(i, out var provider);
                if (provider == null)
                    continue;
                init?.Invoke(provider);
                provider.GetNodeName(out var name);
                nodes.Add(new BrowserNode(name, provider));
            }
            return nodes;
        }

        public void Dispose()
        {
            if (_config.IsValueCreated && _config.Value != null && Marshal.IsComObject(_config.Value))
                Marshal.ReleaseComObject(_config.Value);
        }
    }
}
