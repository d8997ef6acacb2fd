/*
 * Registers the folder, solution-folder, folder-permission and naming-policy types with the
 * policy-aware type registrar, so they can be resolved by their interfaces or, in a few cases, by
 * concrete class. Four registrations carry SingleInstance: FolderMode, FolderCreationService,
 * FoldersStructureService and SpecializedFolderPermissionsFactory. The rest have no lifetime call,
 * so they get whatever lifetime the registrar applies by default.
 */
using Autofac;
using FennoRen.Bpa.BpaApi;
using FennoRen.Bpa.BpaApi.Repositories;
using FennoRen.Bpa.BpaApi.Scopes.Solutions;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure.ScopesRegistration
{
    /// <summary>
    /// Implements only IAutoScopeRegistrar, so all its registrations go through
    /// TypeRegistrarWithPolicy and it has no ContainerBuilder overload.
    /// </summary>
    class FolderScopeRegistrar : IAutoScopeRegistrar
    {
        public void Register(TypeRegistrarWithPolicy registrar)
        {
            // RootFolder is exposed only as itself, so consumers must ask for the concrete class;
            // any interfaces it implements are not registered here.
            registrar.RegisterType<RootFolder>()
                .AsSelf();
            // FolderMode is marked SingleInstance, so every consumer that receives it shares one
            // instance.
            registrar.RegisterType<FolderMode>()
                .AsImplementedInterfaces()
                .SingleInstance();
            registrar.RegisterType<RegularFolder>()
                .AsImplementedInterfaces();
            registrar.RegisterType<SolutionRootFolder>()
                .AsImplementedInterfaces();
            registrar.RegisterType<SolutionProperties>()
                .AsImplementedInterfaces();
            registrar.RegisterType<SolutionSubFolder>()
                .AsImplementedInterfaces();
            // These three collection types, and the three naming policies at the end, each name
            // one service type instead of all implemented interfaces. Any other interface they
            // implement cannot be resolved through these registrations.
            registrar.RegisterType<FolderRegularFolders>()
                .As<IFolderRegularFolders>();
            registrar.RegisterType<FolderMixedFolders>()
                .As<IFolderMixedFolders>();
            registrar.RegisterType<FolderSolutionSubFolders>()
                .As<IFolderSolutionSubFolders>();
            registrar.RegisterType<ConfigStoreFolderDataRepository>()
                .AsImplementedInterfaces();
            registrar.RegisterType<FolderPermissions>()
                .AsImplementedInterfaces();
            registrar.RegisterType<FolderPermission>()
                .AsImplementedInterfaces();
            // One SingleInstance registration covers both the concrete class and its interfaces,
            // so requests by either route are served by that single registration.
            registrar.RegisterType<FolderCreationService>()
                .AsSelf()
                .AsImplementedInterfaces()
                .SingleInstance();
            registrar.RegisterType<FoldersStructureService>()
                .AsImplementedInterfaces()
                .SingleInstance();
            registrar.RegisterType<NewDefaultPermissionFactory>()
                .AsImplementedInterfaces();
            registrar.RegisterType<FolderPerimissionsChunksSet>()
                .AsImplementedInterfaces();
            registrar.RegisterType<PermissionDataRepository>()
                .AsImplementedInterfaces();
            registrar.RegisterType<SpecializedFolderPermissionsFactory>()
                .AsImplementedInterfaces()
                .SingleInstance();
            registrar.RegisterType<AllowedAllFolderPermissionMembersAccessPolicy>()
                .AsImplementedInterfaces();
            registrar.RegisterType<DisallowedAllFolderPermissionMembersAccessPolicy>()
                .AsImplementedInterfaces();
            registrar.RegisterType<FolderPermissionDependencies>()
                .AsImplementedInterfaces();
            registrar.RegisterType<SpecializedFolderPermissionFactory>()
                .AsImplementedInterfaces();
            registrar.RegisterType<FolderPermissionPolicyFactory>()
                .AsImplementedInterfaces();
            registrar.RegisterType<FolderOperationPolicy>()
                .AsImplementedInterfaces();
            registrar.RegisterType<FolderNamingPolicy>()
                .As<IFolderNamingPolicy>();
            registrar.RegisterType<ShortcutNamingPolicy>()
                .As<IShortcutNamingPolicy>();
            registrar.RegisterType<TaskNamingPolicy>()
                .As<ITaskNamingPolicy>();
        }
    }
}
