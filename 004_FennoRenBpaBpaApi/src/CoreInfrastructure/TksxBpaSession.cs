/*
 * File-backed session that adds to its base class's container teardown by closing or flushing the
 * TKSX store main. It also passes a full product session to the background-session holder.
 */
using Autofac;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.TcapiSessionProviders;
using FennoRen.Bpa.BpaApi.TksxStorage;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure
{
    internal class TksxBpaSession : BpaSessionBase, ITksxBpaSession
    {
        private bool _isClosed;

        public TksxBpaSession(IContainer container)
                                : base(container)
        {
        }

        public void SetBackgroundFullProductSession(IFullProductBpaSession fullProductBpaSession)
        {
            Resolve<IBackgroundFullProductSession>().SetBackgroundFullProductSession(fullProductBpaSession);
        }

        public override void Close()
        {
            // The flag stops the store from being closed twice or flushed after close, when it
            // would be resolved from a disposed container. base.Close still runs on every call.
            if (!_isClosed)
            {
                Resolve<ITksxStoreMain>().Close();
                _isClosed = true;
            }
            base.Close();
        }

        public override void Flush()
        {
            if (!_isClosed)
            {
                Resolve<ITksxStoreMain>().Flush();
            }
            base.Flush();
        }
    }
}
