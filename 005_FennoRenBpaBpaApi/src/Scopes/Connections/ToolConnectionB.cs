/*
 * Declares delegates that package a connection with its provider GUID, name and repository as an
 * envelope, and build a global match from a header.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Connections
{

    internal delegate IToolConnectionEnvelope CreateConnectionDelegate(
        Guid providerGuid,
        string providerName,
        IToolConnection connection,
        IGlobalConnectionRepository connectionRepository);

    internal delegate IGlobalConnectionMatch GlobalConnectionMatchFactory(IToolConnectionHeader toolConnectionHeader);
}
