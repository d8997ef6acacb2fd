/*
 * A disposable session that can take a full product session as its background.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public interface ITksxBpaSession : IBpaSession, IDisposable
    {
        void SetBackgroundFullProductSession(IFullProductBpaSession fullProductBpaSession);
    }
}
