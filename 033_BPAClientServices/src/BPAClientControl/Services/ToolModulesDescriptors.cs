/*
 * Produces tool module descriptors for a registry path by passing each entry enumerated by the
 * registry providers to the descriptor factory.
 */
using System.Collections.Generic;
using BPAClientServices;
using BPAClientServices.Model;

namespace BPAClientControl.Services
{
    public class ToolModulesDescriptors : IToolModulesDescriptors
    {
        readonly IRegistryProviders _registryProviders;
        readonly ToolModuleDescriptorFactory _toolModuleDescriptorFactory;

        public ToolModulesDescriptors(
            IRegistryProviders registryProviders,
            ToolModuleDescriptorFactory toolModuleDescriptorFactory)
        {
            _registryProviders = registryProviders;
            _toolModuleDescriptorFactory = toolModuleDescriptorFactory;
        }

        /// <summary>
        /// As an iterator, this does not read the registry until the caller enumerates the result,
        /// and each new enumeration reads it again.
        /// </summary>
        public IEnumerable<ToolModuleDescriptor> Get(string path)
        {
            var registryData = _registryProviders.Enumerate(path);
            foreach (var registry in registryData) {
                yield return _toolModuleDescriptorFactory(registry);
            }
        }
    }
}
