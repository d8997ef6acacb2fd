#region

using Autofac;
using FennoRen.Bpa.BpaApi.Interfaces.Engines.Builder.ScopesRegistration;
using FennoRen.Bpa.BpaApi.Scopes.Shortcuts;

#endregion

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure.ScopesRegistration
{
	/// <summary>
	///     Contains registration of services that used to perform operations over shortcuts and collections of shortcuts.
	/// </summary>
	internal class ShortcutScopeRegistrar : IScopeRegistrar
	{
		/// <summary>
		/// Registers all shortcut and shortcut-group services. Everything without SingleInstance
		/// gets a new instance per resolution, so these types carry no shared state between
		/// callers.
		/// </summary>
		public void Register(ContainerBuilder registrar)
		{
			// collection of shortcuts
			registrar.RegisterType<ShortcutGroups>()
				.AsImplementedInterfaces();

			// ShortcutGroup instances factory
			registrar.RegisterType<ShortcutGroup>()
				.AsImplementedInterfaces();

			// ShortcutGroup data repository
			registrar.RegisterType<ShortcutGroupDataRepository>()
				.AsImplementedInterfaces();

			registrar.RegisterType<ShortcutGroupChunksSet>()
				.AsImplementedInterfaces();

			// Shortcut factory
			registrar.RegisterType<Shortcut>()
				.AsImplementedInterfaces();

			// Shortcut data repository
			registrar.RegisterType<ShortcutDataRepository>()
				.AsImplementedInterfaces();

			registrar.RegisterType<ShortcutChunksSet>()
				.AsImplementedInterfaces();

			// One shared instance serves every shortcut creation, so this factory must not hold
			// per-request state.
			registrar.RegisterType<NewShortcutDefaultDataFactory>()
				.AsImplementedInterfaces()
				.SingleInstance();

			registrar.RegisterType<ShortcutCreationService>()
				.AsImplementedInterfaces();

			// One shared instance, like the shortcut defaults factory, so it must not keep state
			// tied to one group or user.
			registrar.RegisterType<NewShortcutGroupDefaultDataFactory>()
				.AsImplementedInterfaces()
				.SingleInstance();

			registrar.RegisterType<ShortcutGroupCreationService>()
				.AsImplementedInterfaces();
		}
	}
}
