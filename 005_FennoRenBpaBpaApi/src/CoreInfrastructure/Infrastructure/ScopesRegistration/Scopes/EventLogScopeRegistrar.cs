/*
 * Registers the event log types through the policy-aware TypeRegistrarWithPolicy, as an
 * IAutoScopeRegistrar. The category and type catalogues and the log root are held as single shared
 * instances. The views, entries page, entries and SQL condition types are registered without a
 * lifetime call, so they take the registrar's default.
 */
using Autofac;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.EventLog.EventEntriesCollection;
using FennoRen.Bpa.BpaApi.Scopes.EventLog;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure.ScopesRegistration.Scopes
{
    internal class EventLogScopeRegistrar : IAutoScopeRegistrar
    {
        /// <inheritdoc />
        public void Register(TypeRegistrarWithPolicy registrar)
        {
            // Marked SingleInstance, so all consumers share one object of each of these three
            // types.
            registrar.RegisterType<WellKnownEventLogCategories>().AsImplementedInterfaces().SingleInstance();
            registrar.RegisterType<WellKnownEventLogTypes>().AsImplementedInterfaces().SingleInstance();
            registrar.RegisterType<EventLogRoot>().AsImplementedInterfaces().SingleInstance();

            // None of the remaining types calls SingleInstance, so each is created according to
            // the registrar's default lifetime.
            registrar.RegisterType<EventLogView>().AsImplementedInterfaces();
            registrar.RegisterType<FromDomain.EventLog.EventEntriesCollection.EventEntriesCollection>().AsImplementedInterfaces();
            registrar.RegisterType<EntriesPage>().AsImplementedInterfaces();
            registrar.RegisterType<EventLogEntry>().AsImplementedInterfaces();
            registrar.RegisterType<EventLogQueryView>().AsImplementedInterfaces();
            // The And/Or conditions sit beside the leaf conditions for date-time, number, text,
            // category and type. All of them are exposed only through the interfaces they
            // implement.
            registrar.RegisterType<EventLogLogicalAndSqlCondition>().AsImplementedInterfaces();
            registrar.RegisterType<EventLogLogicalOrSqlCondition>().AsImplementedInterfaces();
            registrar.RegisterType<EventQueryDateTimeSqlCondition>().AsImplementedInterfaces();
            registrar.RegisterType<EventQueryNumberSqlCondition>().AsImplementedInterfaces();
            registrar.RegisterType<EventQueryTextSqlCondition>().AsImplementedInterfaces();
            registrar.RegisterType<EventQueryCategorySqlCondition>().AsImplementedInterfaces();
            registrar.RegisterType<EventQueryTypeSqlCondition>().AsImplementedInterfaces();
        }
    }
}
