/*
 * Registers the global and task variable types through the policy-aware registrar: data
 * repositories, chunk sets, creation services, value types, serializer, and behaviour and policy
 * classes. Only DefaultDatafilePolicy and TVVDChunksSetBuilder are single instances; every other
 * type takes the registrar's default lifetime. Every type except TASKVARIABLE_DOMAIN is exposed
 * through its implemented interfaces. The ContainerBuilder overload adds nothing.
 */
using Autofac;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure.ScopesRegistration
{
    internal class VariableScopeRegistrar : IAutoScopeRegistrar, IScopeRegistrar
    {
        public void Register(TypeRegistrarWithPolicy registrar)
        {
            registrar.RegisterType<GlobalVariableChunksSet>().AsImplementedInterfaces();
            registrar.RegisterType<GlobalVariableDataRepository>().AsImplementedInterfaces();
            registrar.RegisterType<GlobalVariables>().AsImplementedInterfaces();
            registrar.RegisterType<GlobalVariable>().AsImplementedInterfaces();
            registrar.RegisterType<GlobalVariableCreationService>().AsImplementedInterfaces();
            registrar.RegisterType<NewVariableDefaultDataFactory>().AsImplementedInterfaces();
            // A native structure resolved as its concrete class with no interface mapping, so
            // consumers must request TASKVARIABLE_DOMAIN itself.
            registrar.RegisterType<NativeStructures.Variables.TASKVARIABLE_DOMAIN>().AsSelf();
            // The global-variable behaviours cover new variant, new password, new data file and
            // existing variables. Each is exposed under every interface it implements.
            registrar.RegisterType<FennoRen.Bpa.BpaApi.Scopes.Variables.Behaviours.GlobalNewVariantBehaviour>()
                .AsImplementedInterfaces();
            registrar.RegisterType<FennoRen.Bpa.BpaApi.Scopes.Variables.Behaviours.GlobalNewPasswordVariable>().AsImplementedInterfaces();
            registrar.RegisterType<FennoRen.Bpa.BpaApi.Scopes.Variables.Behaviours.GlobalNewDatafileBehaviour>()
                .AsImplementedInterfaces();
            registrar.RegisterType<FennoRen.Bpa.BpaApi.Scopes.Variables.Behaviours.GlobalExistingBehaviour>().AsImplementedInterfaces();

            // Task Variables Module
            registrar.RegisterType<TaskVariables>().AsImplementedInterfaces();
            registrar.RegisterType<TaskVariable>().AsImplementedInterfaces();
            registrar.RegisterType<SpecializedTaskVariablesFactory>().AsImplementedInterfaces();
            registrar.RegisterType<TaskVariableConfigurationDataRepository>().AsImplementedInterfaces();
            registrar.RegisterType<TaskVariableConfigurationItemsRepository>().AsImplementedInterfaces();

            // The creation, configuration and value types follow, including the variant serializer
            // and the string value type, all under the default lifetime.
            registrar.RegisterType<TaskVariableCreationService>().AsImplementedInterfaces();
            registrar.RegisterType<VariableConfiguration>().AsImplementedInterfaces();
            registrar.RegisterType<VariantVariableValue>().AsImplementedInterfaces();
            registrar.RegisterType<VariantSerializer>().AsImplementedInterfaces();
            registrar.RegisterType<StringVariableValue>().AsImplementedInterfaces();
            registrar.RegisterType<TaskVariableChunksSet>().AsImplementedInterfaces();
            // The task behaviours mirror the global set. New variant, password and data file
            // variables are registered here, and the existing-variable counterparts below.
            registrar.RegisterType<FennoRen.Bpa.BpaApi.Scopes.Variables.Behaviours.TaskNewVariantVariable>().AsImplementedInterfaces();
            registrar.RegisterType<FennoRen.Bpa.BpaApi.Scopes.Variables.Behaviours.TaskNewPasswordVariable>().AsImplementedInterfaces();
            registrar.RegisterType<FennoRen.Bpa.BpaApi.Scopes.Variables.Behaviours.TaskNewDataFileVariable>().AsImplementedInterfaces();

            registrar.RegisterType<FennoRen.Bpa.BpaApi.Scopes.Variables.Behaviours.TaskExistingVariantVariable>().AsImplementedInterfaces();
            registrar.RegisterType<FennoRen.Bpa.BpaApi.Scopes.Variables.Behaviours.TaskExistingPasswordVariable>()
                .AsImplementedInterfaces();
            registrar.RegisterType<FennoRen.Bpa.BpaApi.Scopes.Variables.Behaviours.TaskExistingDataFileVariable>()
                .AsImplementedInterfaces();


            // DefaultDatafilePolicy is shared as one instance. DefaultPolicy, on the next
            // registration, gets the registrar's default lifetime instead.
            registrar.RegisterType<FennoRen.Bpa.BpaApi.Scopes.Variables.Behaviours.DefaultDatafilePolicy>().AsImplementedInterfaces().SingleInstance();

            registrar.RegisterType<FennoRen.Bpa.BpaApi.Scopes.Variables.Behaviours.DefaultPolicy>().AsImplementedInterfaces();

            // The policy rule result and the raw-value and value repositories for task variables
            // keep the default lifetime.
            registrar.RegisterType<VariablePolicyRuleResult>().AsImplementedInterfaces();
            registrar.RegisterType<TaskVariableRawValueDataRepository>().AsImplementedInterfaces();
            registrar.RegisterType<TaskVariableValueDataRepository>().AsImplementedInterfaces();
            registrar.RegisterType<VariableValueChunksSet>().AsImplementedInterfaces();
            // TVVDChunksSetBuilder is the second and last single-instance registration in this
            // method.
            registrar.RegisterType<TVVDChunksSetBuilder>().AsImplementedInterfaces().SingleInstance();
        }

        /// <summary>
        /// Left empty. Implementing IScopeRegistrar requires this overload even though this
        /// registrar adds nothing through the plain ContainerBuilder.
        /// </summary>
        public void Register(ContainerBuilder registrar)
        {
        }
    }
}
