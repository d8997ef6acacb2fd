/*
 * Exposes the server's main license key metadata, fetched from the native OEM service for the
 * configured server and wrapped by the factory. The lookup waits until MainLicenseKey is first
 * read and is then cached by Lazy's default thread-safe mode, and a thrown exception is cached
 * too.
 */
using System;
using FennoRen.Bpa.BpaApi.Domain;
using FennoRen.Bpa.BpaApi.Internal;
using IWENTRYIDID = IWTYPESLib.IWENTRYID;

namespace FennoRen.Bpa.BpaApi
{
    internal class InternalServerMeta : IInternalServerMeta
    {
        private readonly Lazy<IServerLicenseMeta> mainLicenseKey;

        public InternalServerMeta(
            OemServiceNative oemServiceNative,
            ITcServerAddress tcServerAddress,
            ServerLicenseMetaFactory serverLicenseMetaFactory)
        {
            this.mainLicenseKey = new Lazy<IServerLicenseMeta>(() => serverLicenseMetaFactory(oemServiceNative.GetMainLicenseKey(tcServerAddress.Server)));
        }

        public IServerLicenseMeta MainLicenseKey => mainLicenseKey.Value;
    }
}
