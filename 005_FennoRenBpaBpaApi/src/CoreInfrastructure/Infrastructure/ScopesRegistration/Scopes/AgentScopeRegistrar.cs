/*
 * Registers the agent types directly on an Autofac ContainerBuilder. AgentsRepository and the
 * Agents type get Autofac's default per-dependency lifetime, so each resolution builds a new
 * object. AgentRegistrar is shared as one instance.
 */
using Autofac;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.Agents;
using FennoRen.Bpa.BpaApi.Scopes.Agents.DataRepository;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure.ScopesRegistration.Scopes
{
    internal class AgentScopeRegistrar : IScopeRegistrar
    {
        /// <inheritdoc />
        public void Register(ContainerBuilder registrar)
        {
            // Agent
            registrar.RegisterType<AgentsRepository>().AsImplementedInterfaces();
            registrar.RegisterType<FennoRen.Bpa.BpaApi.Scopes.Agents.Agents>().AsImplementedInterfaces();
            registrar.RegisterType<AgentRegistrar>().AsImplementedInterfaces().SingleInstance();
        }
    }
}
