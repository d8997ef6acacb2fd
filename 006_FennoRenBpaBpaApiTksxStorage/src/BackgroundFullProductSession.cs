/*
 * Passes the config store held by a full product session to the shared store provider. Only
 * sessions that also implement IFullProductBpaSessionInternals expose that store. Any other
 * implementation, including null, is rejected with ArgumentException before the provider is
 * touched.
 */
using System;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal class BackgroundFullProductSession : IBackgroundFullProductSession
    {
        private readonly IFullProductConfigStoreProvider _fullProductConfigStoreProvider;

        public BackgroundFullProductSession(IFullProductConfigStoreProvider fullProductConfigStoreProvider)
        {
            _fullProductConfigStoreProvider = fullProductConfigStoreProvider;
        }

        public void SetBackgroundFullProductSession(IFullProductBpaSession fullProductBpaSession)
        {
            if (!(fullProductBpaSession is IFullProductBpaSessionInternals fullProductBpaSessionInternals))
            {
                throw new ArgumentException("fullProductBpaSession must be a well-known implementation of IFullProductBpaSession");
            }
            _fullProductConfigStoreProvider.SetFullProductConfigStore(fullProductBpaSessionInternals.FullProductConfigStore);
        }
    }
}
