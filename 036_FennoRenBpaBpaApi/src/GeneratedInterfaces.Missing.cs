using System;
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// A session on the full product (the server), as opposed to a .tksx file.
    /// </summary>
    public interface IFullProductBpaSession : IBpaSession
    {
    }

    /// <summary>
    /// A kind of step (event, action or condition provider, or a tool).
    /// </summary>
    public interface IStepType : global::FennoRen.Bpa.BpaApi.IProvider
    {
        Guid Type { get; }

        string DisplayName { get; }

        EntryScopeEnum Scope { get; }

        Guid RuntimeClsId { get; }

        Guid GlobalClsId { get; }

        Guid ConfigClsId { get; }
    }

    /// <summary>
    /// Subroutines that can be created by name and enumerated.
    /// </summary>
    public interface IEditableSubroutines<T> : ISubroutines<T>
    {
    }

    /// <summary>
    /// A formula or function that belongs to a task.
    /// </summary>
    public interface ITaskSubroutine : ISubroutine
    {
    }

    public interface ITaskFormula : ITaskSubroutine
    {
    }

    public interface ITaskFormulas : IEditableSubroutines<ITaskFormula>
    {
    }

    public interface ITaskFunctions : IEditableSubroutines<ITaskFunction>
    {
    }

    /// <summary>
    /// The account a task runs under.
    /// </summary>
    public interface ITaskImpersonationSettings : IImpersonationSettings
    {
    }

    /// <summary>
    /// The account the server runs tasks under when a task names none.
    /// </summary>
    public interface IGlobalImpersonationSettings : IImpersonationSettings
    {
    }

    /// <summary>
    /// The built-in user that stands for every user in folder permissions.
    /// </summary>
    public interface IEveryoneUser : IUser
    {
    }

    /// <summary>
    /// A condition of an event log query.
    /// </summary>
    public interface IEventQueryConditionBase
    {
    }

    public interface IEventQueryNumberCondition : IEventQueryValueOperatorBasedContitionBase<EventQueryLinerOrderOperator, long>
    {
    }

    public interface IEventQueryDateTimeCondition : IEventQueryValueOperatorBasedContitionBase<EventQueryLinerOrderOperator, DateTime>
    {
    }

    public interface IEventQueryTextCondition : IEventQueryValueOperatorBasedContitionBase<EventQueryTextOperator, string>
    {
    }

    public interface IEventQueryEnumCondition<TValue> : IEventQueryValueOperatorBasedContitionBase<EventQueryLinerOrderOperator, TValue>
    {
    }
}
