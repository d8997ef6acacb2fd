/*
 * Role-filtered wrapper for the TKSX session, adding only a pass-through for attaching the
 * background full-product session.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal class TksxBpaSessionFilteredByServerRole : BpaSessionFilteredByServerRole<ITksxBpaSession>, ITksxBpaSession
{
    public TksxBpaSessionFilteredByServerRole(ITksxBpaSession inner, ICurrentUserProvider currentUserProvider) : base(inner, currentUserProvider)
    {
    }

    public override void Close()
    {
        _inner.Close();
    }

    public override void Flush()
    {
        _inner.Flush();
    }

    /// <summary>
    /// This is forwarded without any role check.
    /// </summary>
    public void SetBackgroundFullProductSession(IFullProductBpaSession fullProductBpaSession)
    {
        _inner.SetBackgroundFullProductSession(fullProductBpaSession);
    }
}
}
