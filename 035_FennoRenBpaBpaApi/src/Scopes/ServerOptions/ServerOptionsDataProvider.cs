using System;

namespace FennoRen.Bpa.BpaApi.Scopes.ServerOptions
{
    /// <summary>
    /// Factory Delegate for creating new instances of <see cref="ServerOptionsDataProvider"/>.
    /// </summary>
    /// <param name="serverOptions">A set of object instances which contains the base settings for the server.</param>
    /// <returns>The created instance of <see cref="ServerOptionsDataProvider"/></returns>
    public delegate ServerOptionsDataProvider ServerOptionsDataProviderFactory(IEntryChunksSet serverOptions);
}
