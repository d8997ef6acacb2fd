/*
 * Exposes two installation paths, OEMExePath and InsDefPath, by reading string values of those
 * names from the product's registry root key. Both properties are expression-bodied, so the
 * registry is queried again on every read and nothing is cached.
 */
using FennoRen.Bpa.BpaApi.SystemRegistry.Abstract;

namespace FennoRen.Bpa.BpaApi.Domain
{
    internal class ProductInstallationPaths : IProductInstallationPaths
    {
        private readonly FennoRen.Bpa.BpaApi.SystemRegistry.Abstract.IProductSystemRegistryRootKey productSystemRegistryRootKey;

        public string OEMExePath => productSystemRegistryRootKey.RootKey.GetStringValue("", "OEMExePath");

        public string InsDefPath => productSystemRegistryRootKey.RootKey.GetStringValue("", "InsDefPath");

        public ProductInstallationPaths(FennoRen.Bpa.BpaApi.SystemRegistry.Abstract.IProductSystemRegistryRootKey productSystemRegistryRootKey)
        {
            this.productSystemRegistryRootKey = productSystemRegistryRootKey;
        }
    }
}
