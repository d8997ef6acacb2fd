/*
 * Adds the full-product interfaces to the role-filtered session, and refuses at construction any
 * inner session that lacks the internals interface, so the config store is passed through without
 * a role check.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
internal class FullBpaSessionFilteredByServerRole : BpaSessionFilteredByServerRole<IFullProductBpaSession>, IFullProductBpaSession, IFullProductBpaSessionInternals
{
    public FullBpaSessionFilteredByServerRole(IFullProductBpaSession inner, ICurrentUserProvider currentUserProvider) : base(inner, currentUserProvider)
    {
        if (!(inner is IFullProductBpaSessionInternals))
        {
            throw new ArgumentException("inner session does not implement IFullProductBpaSessionInternals");
        }
    }

    /// <summary>
    /// The constructor check means the cast normally succeeds; the null-conditional returns null
    /// rather than throwing if it does not.
    /// </summary>
    public IStoreMainDomain FullProductConfigStore => (_inner as IFullProductBpaSessionInternals)?.FullProductConfigStore;

    public override void Close()
    {
        _inner.Close();
    }

    public override void Flush()
    {
        _inner.Flush();
    }
}
}
