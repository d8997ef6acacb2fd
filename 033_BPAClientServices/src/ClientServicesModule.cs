/*
 * Registers the client-side services, models, containers and helpers with an Autofac container
 * builder, so they can be resolved by interface or by concrete class. Autofac calls Load when the
 * module is added to a builder, and nothing here runs at resolve time. Registrations that end in
 * SingleInstance give one shared instance per container, such as the icon stores, the
 * authentication service, the license caches and some factories. All other registrations use
 * Autofac's default and give a new instance on each resolve. As exposes only the named interface,
 * while AsSelf exposes only the concrete class.
 */
using Autofac;
using BPAClientControl.Services;
using BPAClientServices.Interfaces;
using BPAClientServices.Model;
using BPAClientServices.Model.Containers;
using BPAClientServices.Storage;
using BPAClientServices.ViewModelBase.Services;
using BPAClientServices.Wrappers;
using System.ServiceModel.Description;
using BPAClientServices.Communications.Encryptions;

namespace BPAClientServices
{
    /// <summary>
    /// An Autofac module: the host adds these registrations by registering the module with its
    /// ContainerBuilder, and Autofac calls Load for it.
    /// </summary>
    public class ClientServicesModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // ClientCredentials is created per dependency. The single ClientCredentialsWrapper
            // below receives one instance when it is first resolved and keeps it for the
            // container's life, so every user of the wrapper shares the same credential objects.
            builder.RegisterType<ClientCredentials>()
                .AsSelf();

            builder.RegisterType<ClientCredentialsWrapper>()
                .As<IClientCredentialsWrapper>()
                .SingleInstance();

            builder.RegisterType<ClientCache>()
                .AsSelf();

            // The three icon stores are singletons, so an icon put into one by any consumer is
            // visible to every other consumer. Global and config provider icons stay in separate
            // stores, even though both derive from ProvidersIcons.
            builder.RegisterType<GlobalProvidersIcons>()
                .As<IGlobalProvidersIcons>()
                .SingleInstance();

            builder.RegisterType<ConfigProvidersIcons>()
                .As<IConfigProvidersIcons>()
                .SingleInstance();

            builder.RegisterType<CategoriesIcons>()
                .As<ICategoriesIcons>()
                .SingleInstance();

            builder.RegisterType<EventLogEntries>()
               .As<IEventLogEntries>();

            builder.RegisterType<ApiFactory>()
                .AsSelf();

            builder.RegisterType<TaskTerminator>()
                .As<ViewModelBase.Services.ITaskTerminator>();

            // One authentication service is shared across the container, so its state is the same
            // wherever IAuthenticationService is injected.
            builder.RegisterType<Communications.DirectAPI.AuthService>()
                .As<IAuthenticationService>()
                .SingleInstance();

            builder.RegisterType<OemService>()
                .As<ViewModelBase.Services.IOEMService>()
                .SingleInstance();

            builder.RegisterType<LoginService>()
                .As<ILoginService>();
            builder.RegisterType<PermittedLogonTypes>()
                .As<IPermittedLogonTypes>();
            builder.RegisterType<RegistryProviders>()
                .As<IRegistryProviders>()
                .SingleInstance();

            builder.RegisterType<ToolConnectionsFactory>()
                .As<IToolConnectionsFactory>()
                .SingleInstance();

            // This is a separate registration from the interface registration above. Resolving
            // ToolConnectionsFactory directly therefore yields its own shared instance, distinct
            // from any instance obtained through IToolConnectionsFactory.
            builder.RegisterType<ToolConnectionsFactory>()
                .AsSelf()
                .SingleInstance();

            builder.RegisterType<FolderUtils>()
                .As<IFolderUtils>();

            builder.RegisterType<ImportedItemsValueExtractor>()
                .As<IImportedItemsValueExtractor>();

            builder.RegisterType<ExportedItemsFactory>()
                .As<IExportedItemsFactory>();

            builder.RegisterType<ToolConnectionsFactory>()
               .As<IToolConnectionsFactory>();

            builder.RegisterType<ToolLicenses>()
                .As<IToolLicenses>()
                .SingleInstance();

            builder.RegisterType<ToolLicense>()
                .AsSelf();
            builder.RegisterType<ChangePasswordModel>()
                .As<IChangePasswordModel>();
            builder.RegisterType<DsRegistryDynamic>()
                .As<IDsRegistryDynamic>();
            builder.RegisterType<DataEncryption>()
                .As<IDataEncryption>();
            builder.RegisterType<PasswordEncryption>()
                .As<IPasswordEncryption>();
            builder.RegisterType<LoginCredentialsCache>()
                .As<ILoginCredentialsCache>();
            builder.RegisterType<CredentialsEncryption>()
                .As<ICredentialsEncryption>();
            builder.RegisterType<ContainerSystemUsers>()
               .AsSelf();
            builder.RegisterType<ContainerShortcuts>()
                .AsSelf();
            builder.RegisterType<ContainerTaskVariables>()
                .As<IContainerTaskVariables>();
            builder.RegisterType<ContainerTaskFormulas>()
                .As<IContainerTaskFormulas>();
            builder.RegisterType<ContainerTaskFunctions>()
                .As<IContainerTaskFunctions>();
            builder.RegisterType<ContainerTask>()
                .AsSelf();
            builder.RegisterType<ContainerGlobalFormulas>()
                .AsSelf();
            builder.RegisterType<ContainerGlobalFunctions>()
                .AsSelf();
            builder.RegisterType<ContainerGlobalVariables>()
                .AsSelf();
            builder.RegisterType<ToolModulesDescriptors>()
                .As<IToolModulesDescriptors>();
            builder.RegisterType<ToolModule>()
                .AsSelf();
            builder.RegisterType<BPAToolModuleDescriptorDecision>()
                .AsSelf()
                .SingleInstance();
            builder.RegisterType<BpaToolModuleGlobal>()
                .AsSelf();
            builder.RegisterType<ToolStepDecision>()
                .AsSelf();
            builder.RegisterType<LegacyToolStepConfig>()
                .AsSelf();
            builder.RegisterType<LegacyToolStepConfigFactory>()
                .AsSelf()
                .SingleInstance();
            builder.RegisterType<SystemUser>()
                .AsSelf();
            // Each resolve creates a new ToolLicenseInfo, and its constructor activates a COM
            // object. The constructor also needs a Guid, so instances are built through a factory
            // that passes one, as ToolLicenseInfos does.
            builder.RegisterType<ToolLicenseInfo>()
                .AsSelf();
            builder.RegisterType<ToolModuleDescriptor>()
                .AsSelf();
            // A single instance, so its per-CLSID cache lives as long as the container. A CLSID
            // already in the cache is served without creating another COM object.
            builder.RegisterType<ToolLicenseInfos>()
                .AsSelf().SingleInstance();
        }
    }
}
