/*
 * Resolves the product's fixed registry root path once, through the injected factory, and exposes
 * the resulting registry object as RootKey.
 */
using System;
using FennoRen.Bpa.BpaApi.SystemRegistry.Abstract;

namespace FennoRen.Bpa.BpaApi.SystemRegistry
{
    internal class ProductSystemRegistryRootKey : IProductSystemRegistryRootKey
    {
        const string PRODUCT_ROOT = @"SOFTWARE\Allador Software\TaskCentre\";
        public ProductSystemRegistryRootKey(Func<string, ISystemRegistry32> attachedSystemRegistry32Factory)
        {
            RootKey = attachedSystemRegistry32Factory(PRODUCT_ROOT);
        }

        public ISystemRegistry32 RootKey { get; }
    }
}
