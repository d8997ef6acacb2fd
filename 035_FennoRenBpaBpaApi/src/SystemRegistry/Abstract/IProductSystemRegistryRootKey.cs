/*
 * Exposes the product's registry root key as an ISystemRegistry32.
 */
namespace FennoRen.Bpa.BpaApi.SystemRegistry.Abstract
{
  using System.ComponentModel.Composition;

  internal interface IProductSystemRegistryRootKey
  {
    ISystemRegistry32 RootKey { get; }
  }
}
