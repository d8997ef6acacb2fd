/*
 * Declares delegates that build RALVANO connection objects bottom-up: an id from a key scope and
 * key getter, a header from an id and display name getter, details from a configuration object,
 * and an entity from header and details; unlike the tool-side factories, these take getters only.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Connections
{
    using System;

    internal delegate RALVANO.StrongTypes.BpaApi.IRalvanoToolConnectionDetails RalvanoToolConnectionDetailsFactory(
        object configuration);

    internal delegate RALVANO.StrongTypes.BpaApi.IRalvanoToolConnectionEntity RalvanoToolConnectionEntityFactory(
        RALVANO.StrongTypes.BpaApi.IRalvanoToolConnectionHeader header,
        RALVANO.StrongTypes.BpaApi.IRalvanoToolConnectionDetails details);

    internal delegate RALVANO.StrongTypes.BpaApi.IRalvanoToolConnectionHeader RalvanoToolConnectionHeaderFactory(
        RALVANO.StrongTypes.BpaApi.IRalvanoToolConnectionId id,
        Func<string> displayNameProvider);

    internal delegate RALVANO.StrongTypes.BpaApi.IRalvanoToolConnectionId RalvanoToolConnectionIdFactory(
        Guid keyScope,
        Func<string> keyProvider);
}
