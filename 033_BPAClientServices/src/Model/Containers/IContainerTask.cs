/*
 * Contract for the editor model of one task. It wraps the API ITask and exposes the task's steps,
 * its links, and task-level containers for variables, formulas and functions. It also carries the
 * name, description, version and owner data. The host wires UI and permission behaviour in through
 * settable delegate properties such as SetViewContentDelegate, CheckActionPermission and
 * OnStepAdded. Lifecycle members cover loading, validation, version increment or rollback,
 * asynchronous save and closing.
 */
using BPAClientServices.Interfaces;
using BPAClientServices.Interfaces.CompatibilityLayer;
using FennoRen.Bpa.BpaApi;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Task = System.Threading.Tasks.Task;

namespace BPAClientServices.Model.Containers
{
    public interface IContainerTask
    {
        string DisplayName { get; set; }
        bool IsBusy { get; set; }
        string BusyStage { get; set; }
        ITask ApiTask { get; }
        uint Id { get; }
        ICommand CmdConfigure { get; }
        Action<object> SetViewContentDelegate { get; set; }
        Action<object> SetViewContentDirectlyDelegate { get; set; }
        Action ClearViewContentDelegate { get; set; }
        Func<object> GetActiveContentDelegate { get; set; }
        bool StepViewEnabledManually { get; set; }
        int Zoom { get; set; }
        /// <summary>
        /// True if the step view is docked
        /// </summary>
        bool StepViewDockEnabled { get; set; }
        DateTime CreatedAt { get; }
        string Name { get; set; }
        string Description { get; set; }
        string Version { get; set; }
        /// <summary>
        /// OwnerUser is write-only and OwnerUserName is read-only, so the owner is assigned as a
        /// SystemUser but read back only as a name.
        /// </summary>
        string OwnerUserName { get; }
        SystemUser OwnerUser { set; }

        IEnumerable<IToolStepConfig> TaskSteps { get; }

        IEnumerable<Link> StepLinks { get; }

        BPAClientServices.Interfaces.ISystemContainerItem Variables { get; }

        BPAClientServices.Interfaces.ISystemContainerItem Formulas { get; }

        BPAClientServices.Interfaces.ISystemContainerItem Functions { get; }

        bool IsAutoChoosingStart { get; set; }

        BPAClientServices.Interfaces.IDockedObjectSelector DockedBrowser { get; set; }

        IObjectSelector2_Client Browser { get; set; }

        bool ActiveApConfigPresent { get; }

        IToolStepConfig ActiveApConfig { get; }

        /// <summary> Is true when the node location is changed, but not necessarily saved to the taskfile. </summary>
        bool LocationOfNodeChanged { get; set; }

        /// <summary> Used to indicate that a fresh task is edited for the first time. </summary>
        bool TaskEditMode { get; set; }

        /// <summary>
        /// True for a newly created task which has not been saved to the data store during the current session.
        /// </summary>
        bool NewTask { get; set; }

        string ValidationText { get; set; }

        Func<IEnumerable<ISystemItem>> GetGlobalVariables { get; set; }

        Func<bool> GetIsScriptVisible { get; set; }

        /// <summary>
        /// Takes an action Guid and returns whether it is permitted;
        /// IToolModuleBase.CheckActionPermission accepts a callback of this same shape.
        /// </summary>
        Func<Guid, bool> CheckActionPermission { get; set; }

        Func<int> GetDisplayId { get; set; }

        Action<IToolStepConfig> OnStepRemoved { get; set; }

        event PropertyChangedEventHandler PropertyChanged;

        event PropertyChangingEventHandler PropertyChanging;

        Action OnLoaded { get; set; }

        Action<IToolStepConfig> OnStepAdded { get; set; }

        void OnIsScriptVisibleChanged();

        /// <summary>
        /// HasChanged is a method here, whereas the container interfaces expose HasChanged as a
        /// settable property.
        /// </summary>
        bool HasChanged();

        /// <summary>
        /// Takes concrete ToolStepConfig instances, while TaskSteps yields the IToolStepConfig
        /// interface.
        /// </summary>
        void Duplicate(IReadOnlyList<ToolStepConfig> steps);

        ISystemItem Clone();

        bool Configure();

        /// <summary>
        /// Returns void, so callers receive no Task to await.
        /// </summary>
        void CompleteLoadTaskAsync();

        /// <summary>
        /// Both step factories take a callback typed to the step they create, as
        /// IToolModuleBase.CreateStep does.
        /// </summary>
        LegacyToolStepConfig CreateLegacyToolStepConfig(ToolModule toolModule, string name, Action<LegacyToolStepConfig> cb);

        ToolStepDecision CreateToolStepDecision(string name, Action<ToolStepDecision> cb);

        void RollbackVersionChange();

        void IncrementVersion();

        /// <summary>
        /// Task resolves to System.Threading.Tasks.Task through the alias at the top of the file,
        /// so the save can be awaited.
        /// </summary>
        Task Save(bool saveWithScriptErrors);

        string GenerateStepName(string providerName);

        void Validate();

        void Closed();

        void RemoveLink(Link link);

        void AddLink(Link link);

        TaskOptions OpenTaskOptions();

        void RemoveFromDesigner(IToolStepConfig step);
    }
}
