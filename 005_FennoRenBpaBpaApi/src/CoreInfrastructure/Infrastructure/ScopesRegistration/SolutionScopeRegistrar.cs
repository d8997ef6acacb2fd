/*
 * Registers the import/export types for task sets through the policy-aware registrar; none of
 * these registrations carries a lifetime call. The native importer and exporter are exposed only
 * as their concrete classes, and the params builder as both class and interfaces. All other types
 * are exposed through their implemented interfaces. The ContainerBuilder overload is empty, so
 * this registrar adds nothing to the raw container.
 */
using Autofac;
using FennoRen.Bpa.BpaApi;
using FennoRen.Bpa.BpaApi.CoreInfrastructure;
using FennoRen.Bpa.BpaApi.Scopes.ImportExport;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure.ScopesRegistration
{
    /// <summary>
    /// Implements both registrar interfaces, but only the TypeRegistrarWithPolicy overload
    /// registers anything.
    /// </summary>
    class SolutionScopeRegistrar : IAutoScopeRegistrar, IScopeRegistrar
    {
        public void Register(TypeRegistrarWithPolicy registrar)
        {
            // Exposed only as their concrete classes, so code that needs the native importer or
            // exporter must depend on the class itself, not on an interface.
            registrar.RegisterType<NativeTksBasedImporter>()
                     .AsSelf();
            registrar.RegisterType<NativeTksBasedExporter>()
                     .AsSelf();
            // A single registration makes the builder resolvable both by its concrete class and by
            // every interface it implements.
            registrar.RegisterType<NativeTksBasedImportExportParamsBuilder>().AsSelf()
                     .AsImplementedInterfaces();
            registrar.RegisterType<TaskSetImporter>()
                     .AsImplementedInterfaces();
            registrar.RegisterType<TaskSetExporter>()
                     .AsImplementedInterfaces();
            registrar.RegisterType<ObjectReplacementCallback>()
                .AsImplementedInterfaces();
            registrar.RegisterType<TaskSetImportProgressHandlers>()
                .AsImplementedInterfaces();
            registrar.RegisterType<TableOfContentExportEntryHeader>()
                .AsImplementedInterfaces();
            registrar.RegisterType< MsgBoxHandlers>()
                .AsImplementedInterfaces();
            registrar.RegisterType<NativeExportItemHeader>()
                .AsImplementedInterfaces();
            registrar.RegisterType<ImportItemHeader>()
                .AsImplementedInterfaces();
            registrar.RegisterType<ExportSpecifiction>()
                .AsImplementedInterfaces();
            registrar.RegisterType<EntryTableOfContentExporter>()
                .AsImplementedInterfaces();
            registrar.RegisterType<ExportItemMergeService>()
                .AsImplementedInterfaces();
            registrar.RegisterType<ExportItemRemoveService>()
                .AsImplementedInterfaces();
            registrar.RegisterType<ExportItemAddService>()
                .AsImplementedInterfaces();
            registrar.RegisterType<ExportItem>()
                .AsImplementedInterfaces();
            registrar.RegisterType<ImportExport>()
                .AsImplementedInterfaces();
        }

        /// <summary>
        /// The empty body still satisfies IScopeRegistrar. Anything added here goes straight onto
        /// the ContainerBuilder rather than through the policy registrar.
        /// </summary>
        public void Register(ContainerBuilder registrar)
        {
        }
    }
}
