/*
 * Adapts the delegate-based Ralvano id and header factories to the
 * IRalvanoToolConnectionHeaderFactory interface.
 */
using System;
using FennoRen.Bpa.BpaApi.Scopes.Connections;
using RALVANO.StrongTypes.BpaApi;

namespace FennoRen.Bpa.BpaApi
{
    class SpecializedRalvanoToolConnectionHeaderFactory : IRalvanoToolConnectionHeaderFactory
    {
        private readonly RalvanoToolConnectionHeaderFactory _headerFactory;
        private readonly RalvanoToolConnectionIdFactory _idFactory;

        public SpecializedRalvanoToolConnectionHeaderFactory(RalvanoToolConnectionHeaderFactory headerFactory,
            RalvanoToolConnectionIdFactory idFactory)
        {
            _headerFactory = headerFactory;
            _idFactory = idFactory;
        }

        public IRalvanoToolConnectionHeader CreateHeader(Guid scope, string localKey, string displayName)
        {
            // Builds the id from the scope and a lambda returning localKey, then builds the header
            // from that id and a lambda returning displayName. The lambdas capture the arguments.
            return _headerFactory(_idFactory(scope, () => localKey), () => displayName);
        }
    }
}
