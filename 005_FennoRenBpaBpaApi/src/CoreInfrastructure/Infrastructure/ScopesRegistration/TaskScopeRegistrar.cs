/*
 * Sets up dependency injection for the task area in two stages. The first Register method adds the
 * task, run, editor, scripting, flow-edge and import/export types to the policy-aware registrar.
 * Most are exposed under every interface they implement, some under one named interface only, and
 * a few are marked SingleInstance. The second Register method runs on a ContainerBuilder once a
 * session exists. It adds a factory so that IRunPending resolves to an error-translating wrapper
 * around the keyed RunPending.
 */
using Autofac;
using FennoRen.Bpa.BpaApi.Repositories;
using FennoRen.Bpa.BpaApi.Scopes.Tasks;
using System;
using System.Linq;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure.ScopesRegistration
{
    /// <summary>
    /// Registration for task namespace.
    /// These registrations are session based. Each session already get its tasks API.
    /// In consequence, it makes no sense to resolve a global task object.
    /// ALWAYS RESOLVE THESE REGISTRATIONS WITHIN A SESSION SCOPE
    /// </summary>
    internal class TaskScopeRegistrar : IScopeRegistrar, IAutoScopeRegistrar
    {
        /// <summary>
        /// Registration of task scope.
        /// </summary>
        /// <param name="registrar">Auto-fac registration object.</param>
        public void Register(TypeRegistrarWithPolicy registrar)
        {
            #region ITask

            // AsImplementedInterfaces makes TaskDesign resolvable under any interface it
            // implements, whereas the As<> lines below expose their type under that single
            // interface only.
            registrar.RegisterType<TaskDesign>().AsImplementedInterfaces();

            registrar.RegisterType<Task>().As<IStandardTask>();
            registrar.RegisterType<SolutionTask>().As<ISolutionTask>();
            registrar.RegisterType<SolutionTaskDesign>().As<ISolutionTaskDesign>();
            registrar.RegisterType<LimitedTask>().As<ILimitedTask>();

            registrar.RegisterType<TaskRunTimeAndMaintSettings>().AsImplementedInterfaces();

            registrar.RegisterType<TaskLastRun>().AsImplementedInterfaces();

            registrar.RegisterType<LastRunChunksSet>().AsImplementedInterfaces();

            registrar.RegisterType<TaskImpersonationSettings>().As<ITaskImpersonationSettings>();

            registrar.RegisterType<ExcludedNationalHolidays>().AsImplementedInterfaces();

            registrar.RegisterType<TaskOptions>().AsImplementedInterfaces();

            registrar.RegisterType<TaskAdvanced>().AsImplementedInterfaces();

            registrar.RegisterType<TaskCopyright>().AsImplementedInterfaces();

            #endregion

            #region ITaskRun

            registrar.RegisterType<TaskRun>().AsImplementedInterfaces();

            // Marked SingleInstance, so all resolutions share one generator instance, unlike the
            // unmarked registrations around it, which keep the default lifetime.
            registrar.RegisterType<InstanceIdGenerator>().AsImplementedInterfaces().SingleInstance();

            registrar.RegisterType<RunSyncResult>().AsImplementedInterfaces();

            registrar.RegisterType<RunAsyncResult>().AsImplementedInterfaces();

            registrar.RegisterType<VariableValueCollection>().AsImplementedInterfaces();

            registrar.RegisterType<ReadOnlyVariableValueCollection>().AsImplementedInterfaces();   
            
            registrar.RegisterType<SpecializedTaskRunFactory>().AsImplementedInterfaces();
            
            registrar.RegisterType<RunStarted>().AsImplementedInterfaces();

            // Registered only under this key, so a plain IRunPending request never reaches
            // RunPending directly. The factory in the second Register method fetches it by the
            // same key string, and the two strings must stay identical.
            registrar.RegisterType<RunPending>().Keyed<IRunPending>("ralvanoRunPending");

            // Supplies IErrorTranslatedRunPending resolution. The later lambda registration is
            // exposed only as IRunPending and does not serve this interface.
            registrar.RegisterType<ErrorTranslatedRunPending>().As<IErrorTranslatedRunPending>();

            #endregion

            #region POCOs

            registrar.RegisterType<AllTaskCollection>().AsImplementedInterfaces();

            #endregion

            #region Work with TASKs

            // Folder task lists are exposed only as their named interfaces.
            registrar.RegisterType<FolderTasks>().As<IFolderTasks>();
            registrar.RegisterType<SolutionFolderTasks>().As<ISolutionFolderTasks>();
            registrar.RegisterType<TaskCreationService>().AsImplementedInterfaces();
            registrar.RegisterType<ConfigStoreTaskDataRepository>().AsImplementedInterfaces();
            registrar.RegisterType<TaskChunksSet>().AsImplementedInterfaces();
            registrar.RegisterType<SpecializedTaskFactory>().AsImplementedInterfaces();
            registrar.RegisterType<NewTaskDataFactory>().AsImplementedInterfaces();
            registrar.RegisterType<TaskDisabledReader>().AsImplementedInterfaces();

            #endregion

            #region Task editor step editing

            // Editor types are registered per resolution, while the parameter-mapping factory
            // below is shared as a single instance.
            registrar.RegisterType<TaskEditor>().AsImplementedInterfaces();
            registrar.RegisterType<TaskEditorFromTaskDesignFactory>().AsImplementedInterfaces();
            registrar.RegisterType<StepEditor>().AsImplementedInterfaces();
            registrar.RegisterType<StepDesignLocation>().AsImplementedInterfaces();

            registrar.RegisterType<StepEditors>().As<IStepEditors>();
            registrar.RegisterType<LinksOut>().As<ILinksOut>();
            registrar.RegisterType<DecisionStepEditor>().As<IDecisionStepEditorTaskContextAware>();
            registrar.RegisterType<StepProperty>().AsImplementedInterfaces();
            registrar.RegisterType<StepParameterMapping>().AsImplementedInterfaces();
            registrar.RegisterType<StepParametersMappingSpecializedFactory>().AsImplementedInterfaces().SingleInstance();
            registrar.RegisterType<StepProperty>().AsImplementedInterfaces();
            #endregion

            #region Task scripting

            // The script model, generator, entry id generator and store updater are registered
            // side by side, so each can receive the others through constructor injection.
            registrar.RegisterType<TaskScriptModelFromEditorModelFactory>().AsImplementedInterfaces();
            registrar.RegisterType<TaskScriptFactory>().AsImplementedInterfaces();
            registrar.RegisterType<TaskScriptGenerator>().AsImplementedInterfaces();
            registrar.RegisterType<EntryIdGenerator>().AsImplementedInterfaces();
            registrar.RegisterType<TaskDesignStoreUpdater>().AsImplementedInterfaces();

            #endregion

            #region Task flow edges

            registrar.RegisterType<FlowEdge>().AsImplementedInterfaces();
            registrar.RegisterType<FlowEdgeChunksSet>().AsImplementedInterfaces();
            registrar.RegisterType<SpecializedFlowEdgeFactory>().AsImplementedInterfaces();

            #endregion

            #region Tasklib import\export

            registrar.RegisterType<ToolConfigData>().AsImplementedInterfaces();
            // These tool-config services, the callback factory and the step helpers below are
            // marked SingleInstance. The config data, callbacks and tool configs themselves are
            // not.
            registrar.RegisterType<ToolConfigHostService>().AsImplementedInterfaces().SingleInstance();
            registrar.RegisterType<ToolConfigInitializationService>().AsImplementedInterfaces().SingleInstance();

            registrar.RegisterType<APConfigCallback>().AsImplementedInterfaces();
            registrar.RegisterType<ImportExportCallback>().AsImplementedInterfaces();
            registrar.RegisterType<SpecializedImportExportCallbackFactory>().AsImplementedInterfaces().SingleInstance();
            
            registrar.RegisterType<NonDecisionToolConfig>().AsImplementedInterfaces();
            registrar.RegisterType<StepImportDataRemapping>().AsImplementedInterfaces().SingleInstance();
            registrar.RegisterType<StepNameService>().AsImplementedInterfaces().SingleInstance();
            registrar.RegisterType<InputRuntimeParametersService>().AsImplementedInterfaces().SingleInstance();
            registrar.RegisterType<StepConnectionListService>().AsImplementedInterfaces().SingleInstance();
            registrar.RegisterType<DecisionToolConfig>().AsImplementedInterfaces();
            registrar.RegisterType<ToolConfigFactory>().AsImplementedInterfaces().SingleInstance();

            #endregion
        }

        /// <summary>
        /// Registration at latest point when session and its scope are built.
        /// </summary>
        /// <param name="builderAfterSessionCreated">The container</param>
        public void Register(ContainerBuilder builderAfterSessionCreated)
        {
            // In Autofac, calling As<IRunPending> replaces the lambda's default service, so this
            // registration answers IRunPending requests and not IErrorTranslatedRunPending ones.
            builderAfterSessionCreated.Register<IErrorTranslatedRunPending>
            ((ctx, parameters) =>
                {
                    // Resolving by key instead of as IRunPending keeps this lambda from resolving
                    // itself and recursing. The caller's parameters are forwarded, so the inner
                    // RunPending receives the same arguments.
                    var runPending = ctx.ResolveKeyed<IRunPending>("ralvanoRunPending", parameters);

                    // The resolved delegate is invoked below with the inner pending object and the
                    // task id getter to build the wrapper.
                    var getTaskIdFactory = ctx.Resolve<ErrorTranslatedRunPendingFactory>();

                    // The caller must pass a NamedParameter called getTaskId. First throws
                    // InvalidOperationException if none is present, and if several are passed, the
                    // first one wins.
                    var getTaskIdDelegateParameter = parameters.OfType<NamedParameter>().Where(px => px.Name == "getTaskId").First();

                    // The cast throws InvalidCastException unless the value is a Func<uint>. For
                    // example, resolving IRunPending with new NamedParameter("getTaskId",
                    // (Func<uint>)(() => 7u)) yields a wrapper whose id getter returns 7.
                    return getTaskIdFactory(runPending, (Func<uint>)getTaskIdDelegateParameter.Value);
                }).As<IRunPending>();
        }
    }
}
