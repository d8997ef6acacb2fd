/*
 * Registers the Autofac components for global and task formulas and functions. The global
 * collections are registered under names so that decorators can wrap them, and unnamed resolves of
 * those interfaces get the server-role filtering wrapper around the named inner instance. Creating
 * a single global formula or function goes through a factory lambda that checks the current user's
 * administrator flag on every resolve and then delegates to a named registration. The creation
 * services are open generics, and the stateless helpers and providers are shared singletons.
 */
#region

using System.Security;
using Autofac;
using Autofac.Core;
using FennoRen.Bpa.BpaApi.Interfaces.Engines.Builder.ScopesRegistration;
using FennoRen.Bpa.BpaApi.Scopes.Subroutines;

#endregion

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure.ScopesRegistration
{
	/// <summary>
	///     Contains registration of services that used to perform operations over formulas, functions
	///     and collections of formulas and functions.
	/// </summary>
	internal class SubroutineRegistrar : IScopeRegistrar
	{
		public void Register(ContainerBuilder registrar)
		{
			registrar.RegisterType<FunctionCommon>()
				.AsImplementedInterfaces();

			// The names are the keys that the decorators below look up, so they must match the
			// fromKey strings exactly.
			registrar.RegisterType<GlobalFormulas>().Named<IGlobalFormulas>("globalFormulas");
			registrar.RegisterType<GlobalFunctions>().Named<IGlobalFunctions>("globalFunctions");
			// The filtering wrappers are exposed only as their concrete types, because the
			// decorator lambdas resolve them directly.
			registrar.RegisterType<GlobalFunctionsFilteredByServerRole>().AsSelf();
			registrar.RegisterType<GlobalFormulasFilteredByServerRole>().AsSelf();

			// The NamedParameter binds the undecorated collection to a constructor argument called
			// "inner", so renaming that argument breaks resolution at runtime.
			registrar.RegisterDecorator<IGlobalFunctions>(
				(c, inner) => c.Resolve<GlobalFunctionsFilteredByServerRole>(
					new NamedParameter("inner", inner)), "globalFunctions");

			registrar.RegisterDecorator<IGlobalFormulas>(
				(c, inner) => c.Resolve<GlobalFormulasFilteredByServerRole>(
					new NamedParameter("inner", inner)), "globalFormulas");

			registrar.RegisterType<GlobalFormula>().Named<IGlobalFormula>("globalFormula");

			// Resolving IGlobalFormula runs this check each time. A user without the flag gets a
			// SecurityException and no instance is built.
			registrar.Register<IGlobalFormula>((c, p) =>
			{
				var currentUserProvider = c.Resolve<ICurrentUserProvider>();
				if (!currentUserProvider.GetCurrentUser().NativeUser.IsFormulaAdministrator)
				{
					throw new SecurityException("FormulaAdministrator role required to create a global formula intance");
				}

				// The caller's parameters p are forwarded so that constructor arguments supplied
				// at resolve time still reach GlobalFormula.
				var globalFormula = c.ResolveNamed<IGlobalFormula>("globalFormula", p);
				return globalFormula;
			}).As<IGlobalFormula>();

			registrar.RegisterType<GlobalFunction>().Named<IGlobalFunction>("globalFunction");

			// This guards IGlobalFunction in the same way, except that it tests the function
			// administrator flag.
			registrar.Register<IGlobalFunction>((c, p) =>
			{
				var currentUserProvider = c.Resolve<ICurrentUserProvider>();
				if (!currentUserProvider.GetCurrentUser().NativeUser.IsFunctionAdministrator)
				{
					throw new SecurityException("FunctionAdministrator role required to create a global formula intance");
				}

				var globalFunction = c.ResolveNamed<IGlobalFunction>("globalFunction", p);
				return globalFunction;
			}).As<IGlobalFunction>();

			registrar.RegisterType<FunctionsDataRepository>()
				.AsImplementedInterfaces();

			registrar.RegisterType<GlobalFormulasDataRepository>()
				.AsImplementedInterfaces();

			registrar.RegisterType<GlobalFunctionChunksSet>()
				.AsImplementedInterfaces();

			registrar.RegisterType<FormulaChunksSet>()
				.AsImplementedInterfaces();

			// These providers are singletons, so one instance serves the whole container.
			registrar.RegisterType<FunctionsCreationServiceProvider>()
				.AsImplementedInterfaces()
				.SingleInstance();

			registrar.RegisterType<GlobalFormulasCreationServiceProvider>()
				.AsImplementedInterfaces()
				.SingleInstance();

			// Open generic registrations are closed on demand. For example, requesting
			// IGlobalSubroutineCreationService<A,B> builds SubroutineCreationService<A,B>.
			registrar.RegisterGeneric(typeof(SubroutineCreationService<,>)).As(typeof(IGlobalSubroutineCreationService<,>));

			registrar.RegisterGeneric(typeof(TaskSubroutineCreationService<,>)).As(typeof(ITaskSubroutineCreationService<,>));

			registrar.RegisterType<NewFunctionDefaultDataFactory>()
				.AsImplementedInterfaces();

			registrar.RegisterType<NewFormulaDefaultDataFactory>()
				.AsImplementedInterfaces();

			registrar.RegisterType<FunctionParameter>()
				.AsImplementedInterfaces();

			registrar.RegisterType<ParameterCollection>()
				.AsImplementedInterfaces();

			registrar.RegisterType<FunctionParameters>()
				.AsImplementedInterfaces();

			registrar.RegisterType<TaskFormulasDataRepository>()
				.AsImplementedInterfaces();

			registrar.RegisterType<TaskFormulaItemsRepository>()
				.AsImplementedInterfaces();

			registrar.RegisterType<TaskFormulas>()
				.AsImplementedInterfaces();

			registrar.RegisterType<TaskFormula>()
				.AsImplementedInterfaces();

			registrar.RegisterType<TaskSubroutineEventAggregator>()
				.AsImplementedInterfaces();

			registrar.RegisterType<SpecializedTaskFormulasFactory>()
				.AsImplementedInterfaces();

			registrar.RegisterType<TaskFunctionsDataRepository>()
				.AsImplementedInterfaces();

			registrar.RegisterType<TaskFunctionItemsRepository>()
				.AsImplementedInterfaces();

			// The validator is registered only as itself, so consumers must depend on the concrete
			// class, and they all share one instance.
			registrar.RegisterType<SubroutineNameValidator>()
				.AsSelf()
				.SingleInstance();

			registrar.RegisterType<TaskFunctions>()
				.AsImplementedInterfaces();

			registrar.RegisterType<TaskFunction>()
				.AsImplementedInterfaces();

			registrar.RegisterType<TaskSubroutineEventAggregator>()
				.AsImplementedInterfaces();

			registrar.RegisterType<SpecializedTaskFunctionsFactory>()
				.AsImplementedInterfaces();

			registrar.RegisterType<FunctionBody>()
				.AsImplementedInterfaces();

			// The VBS validator is a singleton shared by every consumer.
			registrar.RegisterType<VbsValidator>()
				.AsImplementedInterfaces()
				.SingleInstance();
		}
	}
}
