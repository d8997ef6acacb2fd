/*
 * Delegate that builds a ToolModuleDescriptor from a provider's registry data.
 */
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Model
{
    public delegate ToolModuleDescriptor ToolModuleDescriptorFactory(ProviderRegistryData providerRegistryData);
}
