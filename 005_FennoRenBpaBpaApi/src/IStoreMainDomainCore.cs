/*
 * Store domain interface that also exposes its inner IStoreMain and a string token.
 */
using IWTYPESLib;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IStoreMainDomainCore : IStoreMainDomain, IObjectDirectContainer<IStoreMain>
    {
        string InnerObjectToken { get; }
   }
}
