/*
 * Unregisters an agent by converting its id to interop form and forwarding the call to the
 * session's client connector, cast to the interop registrar interface.
 */
using FennoRen.Bpa.BpaApi.Internal;
using FennoRen.Bpa.BpaApi.Scopes.Agents;
using INTEROP = IWTYPESLib;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.Agents
{
    internal class AgentRegistrar : IAgentRegistrar
    {
        public IInternalBpaSession Session { get; set; }

        /// <summary>
        /// Session must be set before any call; the cast throws if the connector lacks this
        /// interface.
        /// </summary>
        internal INTEROP.IEPARegistrar Registrar =>
            (INTEROP.IEPARegistrar)Session.InternalServices.ClientConnector;

        public void UnRegisterAgent(IWENTRYID_DOMAIN eidAgent, string pbstrEPAInstanceName, string pbstrComputerName)
        {
            Registrar.UnRegisterAgent(
                eidAgent.ToInterop(),
                out pbstrEPAInstanceName,
                out pbstrComputerName);
        }

    }
}
