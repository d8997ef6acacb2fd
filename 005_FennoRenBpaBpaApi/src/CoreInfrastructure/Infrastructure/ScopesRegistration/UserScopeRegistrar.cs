/*
 * Registers user, permission and script-object components with an Autofac ContainerBuilder. It
 * also adds a hand-written CreateNativeUserWithDefaultValuesDelegate that calls a specific
 * NativeUser constructor and pulls that constructor's remaining dependencies from the container
 * each time the delegate runs.
 */
namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure.ScopesRegistration
{
  using Autofac;
  using FennoRen.Bpa.BpaApi.Data;
  using Interfaces.RegistrationData;
  using Startup.Runtime;

  internal class UserScopeRegistrar : IScopeRegistrar
  {
    public void Register(ContainerBuilder registrar)
    {
      // Exposed only as IUser, so User itself cannot be resolved by its class name.
      registrar.RegisterType<User>().As<IUser>();
      registrar.RegisterType<EveryoneUser>().As<IEveryoneUser>().SingleInstance();
      // AsSelf only: DefaultUser is resolvable by its concrete type and not through any interface.
      registrar.RegisterType<DefaultUser>().AsSelf();
      registrar.RegisterType<WindowsAccountValidator>().AsImplementedInterfaces().SingleInstance();
      registrar.RegisterType<AllowedActions>().AsImplementedInterfaces();
      registrar.RegisterType<ScriptAllowedObjects>().AsImplementedInterfaces();
      registrar.RegisterType<ScriptAllowedObject>().AsImplementedInterfaces();
      registrar.RegisterType<AllowedOperations>().AsImplementedInterfaces();
      registrar.RegisterType<ScriptObjects>().AsImplementedInterfaces();
      registrar.RegisterType<ActionProvidersEnumerator>().AsImplementedInterfaces();
      registrar.RegisterType<UserCollection>().AsImplementedInterfaces();
      registrar.RegisterType<NativeUser>().AsImplementedInterfaces();
      // A user with default values has no record bytes: the constructor without them is used
      // (the generated factory would take the record constructor with an empty byte array).
      registrar.Register<CreateNativeUserWithDefaultValuesDelegate>(c =>
      {
        // The c passed to a registration lambda may only be used during that resolve; the delegate
        // runs later, so it captures a separately resolved IComponentContext.
        var context = c.Resolve<IComponentContext>();
        // Each call resolves UserNamePolicy, which is shared, plus IPasswordEncryptor and
        // IOemInformation, combining them with the three caller-supplied arguments.
        return (entryId, convertionService, sidmaxFactory) => new NativeUser(entryId, convertionService, sidmaxFactory,
          context.Resolve<UserNamePolicy>(), context.Resolve<IPasswordEncryptor>(), context.Resolve<IOemInformation>());
      });
      registrar.RegisterType<ProviderLookup>().AsImplementedInterfaces();
      registrar.RegisterType<UserNamePolicy>().AsSelf().SingleInstance();
      registrar.RegisterType<PasswordEncrypter>().AsImplementedInterfaces().SingleInstance();
    }
  }
}
