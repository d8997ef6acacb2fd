/*
 * Declares equality and hashing for native IWENTRYID_DOMAIN entry ids.
 */
using System.Collections.Generic;
using FennoRen.Bpa.BpaApi.Scopes.Data;

namespace FennoRen.Bpa.BpaApi
{
    internal interface INativeEntryIdComparer
    {
        bool Equals(IWENTRYID_DOMAIN x, IWENTRYID_DOMAIN y);
        /// <summary>
        /// Ids that Equals treats as equal must get equal hash codes.
        /// </summary>
        int GetHashCode(IWENTRYID_DOMAIN obj);
    }
}
