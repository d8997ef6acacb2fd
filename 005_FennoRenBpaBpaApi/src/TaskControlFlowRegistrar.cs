/*
 * Registers the task control-flow types in an Autofac container builder so they can be resolved
 * through their interfaces.
 */
using Autofac;

using FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure.ScopesRegistration;

namespace FennoRen.Bpa.BpaApi
{
    public class TaskControlFlowRegistrar : IScopeRegistrar
    {
        public void Register(ContainerBuilder registrar)
        {
            registrar.RegisterType<TaskControlFlow>().AsImplementedInterfaces();

            registrar.RegisterType<StepsGraph>().AsImplementedInterfaces();

            // Single instance: every resolve of IDestroyedLinkTargetData within the container
            // shares one object, while the other types get a new object on each resolve.
            registrar.RegisterType<DestroyedLinkTargetData>().As<IDestroyedLinkTargetData>().SingleInstance();

            registrar.RegisterType<LinkTargetData>().AsImplementedInterfaces();

            registrar.RegisterType<LinkTarget>().AsImplementedInterfaces();

            registrar.RegisterType<AvailableSteps>().AsImplementedInterfaces();

            registrar.RegisterType<UniqueNamesList>().AsImplementedInterfaces();

            registrar.RegisterType<ControlFlowValidator>().AsImplementedInterfaces();
        }
    }
}
