#region

using Autofac;
using FennoRen.Bpa.BpaApi.Interfaces.Engines.Builder.ScopesRegistration;
using FennoRen.Bpa.BpaApi.Scopes.Steps;

#endregion

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure.ScopesRegistration
{
	/// <summary>
	///     Contains registration of services that used to perform operations over steps and collection of steps.
	/// </summary>
	internal class StepScopeRegistrar : IScopeRegistrar
	{
		/// <summary>
		/// Registers step services. Most are exposed under all their interfaces; SolutionStep is
		/// the exception.
		/// </summary>
		public void Register(ContainerBuilder registrar)
		{
			registrar.RegisterType<Step>()
				.AsImplementedInterfaces();

			// SolutionStep is resolvable only as ISolutionStep. Any other interface it implements
			// is not registered, so it is not found through this registration.
			registrar.RegisterType<SolutionStep>()
				.As<ISolutionStep>();

			registrar.RegisterType<StepCollection>()
				.AsImplementedInterfaces();

			registrar.RegisterType<StepLink>()
				.AsImplementedInterfaces();

			// One instance to minimize number of database queries.
			registrar.RegisterType<SpecializedStepLinkFactory>()
				.AsImplementedInterfaces()
				.SingleInstance();

			registrar.RegisterType<StepType>()
				.AsImplementedInterfaces();

			// Step types are held in one container-wide instance, so any caching inside it is
			// shared by every consumer.
			registrar.RegisterType<StepTypes>()
				.AsImplementedInterfaces()
				.SingleInstance();

			registrar.RegisterType<WellKnownStepTypes>()
				.AsImplementedInterfaces()
				.SingleInstance();

			registrar.RegisterType<ConfigStoreStepDataRepository>()
				.AsImplementedInterfaces();
		}
	}
}
