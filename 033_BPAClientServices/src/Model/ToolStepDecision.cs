/*
 * Configures a decision step in a task. ToolStepDecision holds the step and its name, description
 * and preview, while ToolStepDecisionVM presents the step's outgoing links as editable
 * DecisionBranch items. The view model builds its branch list lazily from LinksOut and keeps it
 * until ResetBranches clears it or the view model is replaced, which the step does whenever it
 * reloads from or discards back to the step editor. Save is the point where edits reach the step
 * editor: it creates the step if needed, validates, then reconciles links with the cached
 * branches. Branches and links are matched by target step, not by name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Resources;
using System.Windows;
using System.Windows.Input;

using BPAClientServices;
using BPAClientServices.Interfaces;
using BPAClientServices.BpaMessageBoxControl;
using BPAClientServices.Model;
using BPAClientServices.Model.Containers;
using BPAClientServices.ViewModelBase.Commands;

using FennoRen.Bpa.BpaApi;

using APIItem =
    BPAClientServices.ViewModelBase.Services.ShadowReflectViewModelCmd<BPAClientServices.Interfaces.IAPIItem>;
using Task = System.Threading.Tasks.Task;
using BPAClientServices.ViewModelBase.Services;
using System.Windows.Controls;
using boolean = System.Boolean;
using System.Runtime.InteropServices;
using System.Drawing;
using Point = System.Drawing.Point;
using IWTYPESLib;
using System.Collections.ObjectModel;

using System.Windows.Documents;
using BPAClientServices.Interfaces.CompatibilityLayer;
using System.Security.Policy;


namespace BPAClientServices.Model
{
    public class ToolStepDecision : BPAToolModule.BPAToolStepConfig
    {
        #region Public Fields

        /// <summary>
        /// Static, so one flag is shared by every decision step; InnerConfigure sets it to true.
        /// </summary>
        public static bool IsBeingConfigured = false;
        private ITaskProcessor _apibus;

        private ToolStepDecisionStepPreview _stepViewPreviewModel;
        #endregion Public Fields

        #region Constructors

        public ToolStepDecision(
            string name,
            ContainerTask task,
            IStepEditor step,
            ITaskEditor editor,
            IBpaSession session,
            ITaskProcessor apibus,
            BpaToolModuleGlobal toolModule)
            : base(session, task, step, editor, toolModule, name)
        {
            _apibus = apibus;

            ViewModel = new ToolStepDecisionVM(_session, "Branches", _step, _apibus, task, this);
            // Goes through the overriding setter, so a name that differs from the current one
            // marks this step as changed; only the view model's flag is cleared on the next line.
            DisplayName = name;
            ((ToolStepDecisionVM)ViewModel).HasChanged = false;
            _stepViewPreviewModel = new ToolStepDecisionStepPreview(this);
        }

        #endregion Constructors

        #region Properties

        public override IStepPreview StepPreviewModel { get { return _stepViewPreviewModel; } }

        public override string DisplayName
        {
            get
            {
                return base.DisplayName;
            }

            set
            {
                // Skipping equal values keeps a no-op assignment from marking the step as changed.
                if (DisplayName == value) return;
                base.DisplayName = value;
                HasChanged = true;
            }
        }
        #endregion Properties

        #region Methods

        public override ICommand CmdClose
        {
            get
            {
                // A new command is built on each read. Closing only rolls back when something
                // changed; otherwise the open view is left as is.
                return new RelayCommand<object>(o =>
                {
                    if (HasChanged)
                    {
                        // These assignments can set HasChanged to true through the DisplayName
                        // setter, so clearing it must come after them.
                        DisplayName = _step.Name;
                        Description = _step.Description;
                        // Replacing the view model drops its cached branch edits, so unsaved
                        // branch changes are discarded along with the name.
                        ViewModel = new ToolStepDecisionVM(_session, "Branches", _step, _apibus, _task, this);
                        _stepViewPreviewModel = new ToolStepDecisionStepPreview(this);
                        OnPropertyChanged(nameof(DisplayName));
                        HasChanged = false;
                        _task.StepViewDockEnabled = false;
                    }
                }, o => true);
            }
        }

        // Discard any changes made to the local copy of the Task items (i.e. those
        // changes not applied using the "Save" button.
        public override void DiscardChanges()
        {
            DisplayName = _step.Name;
            // The current preview gets the restored name before a new preview is built from this
            // step.
            _stepViewPreviewModel.StepName = DisplayName;
            Description = _step.Description;
            ViewModel = new ToolStepDecisionVM(_session, "Branches", _step, _apibus, _task, this);
            _stepViewPreviewModel = new ToolStepDecisionStepPreview(this);
        }

        /// <summary>
        /// Unlike the base version, which writes name and description into the step editor, this
        /// reads them back from it and rebuilds the branch view model and preview, so the view
        /// shows what the step editor holds.
        /// </summary>
        public override void RefreshStepView()
        {
            DisplayName = _step.Name;
            Description = _step.Description;
            ViewModel = new ToolStepDecisionVM(_session, "Branches", _step, _apibus, _task, this);
            _stepViewPreviewModel = new ToolStepDecisionStepPreview(this);
        }

        public string GetTargetDescription(IToolStepConfig target)
        {
            // Matches by reference to the target's APIItem; First throws InvalidOperationException
            // when no outgoing link reaches that step. The link's Name is what is returned.
            var link = _step.LinksOut.First(l => l.TargetStep == target.APIItem);
            return link.Name;
        }
        public IWTYPESLib.IWENTRYID NewStepSave()
        {
            _task.BusyStage = "Updating step ";
            _step = _taskEditor.AddDecisionStep(Guid.NewGuid().ToString());
            // DesignLocation must have a value here; reading Value on a null Point? throws
            // InvalidOperationException.
            _step.DesignLocation = new Point(DesignLocation.Value.X, DesignLocation.Value.Y);
            // The entry id is built before Save runs, so it is returned even if Save stops early
            // on failed validation.
            var newGUID = new IWTYPESLib.IWENTRYID { dwSeqID = _step.EntryId.Id, etEntryType = (IWTYPESLib.ENTRYTYPE)_step.EntryId.Scope, guidEntryType = _step.EntryId.Type };
            // With _step already set, Save skips its creation branch and goes straight to
            // validation and link sync.
            Save();
            _isnewstep = false;
            return newGUID;
        }
        protected override void InnerConfigure()
        {
            // load the xaml on demand
            if (!Application.Current.Resources.MergedDictionaries.Contains(((BPAToolModule)_module)._viewDict))
            {
                Application.Current.Resources.MergedDictionaries.Add(((BPAToolModule)_module)._viewDict);
            }
            _task.SetViewContentDelegate.Invoke(this);
            _task.StepViewDockEnabled = true;
            IsBeingConfigured = true;
            ((ToolStepDecisionVM)ViewModel).HasChanged = false;
        }

        public override void Save()
        {
            if (_step == null)
            {
                // Only a step with no step editor yet takes this path; GenerateStepName gives it a
                // name unique within the task, which also replaces the shown name.
                BusyStage = "Adding decision step...";
                var uniqueName = _task.GenerateStepName(DisplayName);
                DisplayName = uniqueName;

                IDecisionStepEditor step = _taskEditor.AddDecisionStep(uniqueName);
                step.DesignLocation = DesignLocation;

                this.APIItem = step;
                // The preview is rebuilt so it wraps the newly created step.
                _stepViewPreviewModel = new ToolStepDecisionStepPreview(this);
            }

            // A view model built before the step existed has no API item, so it is replaced with
            // one bound to the current step.
            if (((ToolStepDecisionVM)ViewModel).APIItem == null)
            {
                ViewModel = new ToolStepDecisionVM(_session, "Branches", _step, _apibus, _task, this);
            }

            // Whichever of preview or step holds the edits is validated; a failed check returns
            // before any link is touched or base.Save runs.
            if (_stepViewPreviewModel.HasChanged)
            {
                if (!_stepViewPreviewModel.Validate()) return;
                _stepViewPreviewModel.CommitChanges();
            }
            else if (!Validate()) return;

            _stepViewPreviewModel.StepName = DisplayName;
            _stepViewPreviewModel.HasChanged = false;

            var branches = ((ToolStepDecisionVM)ViewModel).GetChildItems();

            if (branches != null)
            {
                var realStep = (IDecisionStepEditor)_step;
                // DE8551, run get linksout before branch loop or else it will recalculate on each iteration through the loop.
                List<IStepEditor> links = new List<IStepEditor>();
                // Links to drop are gathered first and removed in a separate loop, so LinksOut is
                // not changed while it is being enumerated. Example: links to A, B, C and branches
                // for A and D mark B and C here; the next loops unlink B and C, update A and add a
                // link to D.
                foreach (var link in realStep.LinksOut)
                {
                    var match = branches.OfType<DecisionBranch>()
                        .FirstOrDefault(b => b.TargetStep.APIItem == link.TargetStep);
                    // unlink any steps not included in the branches list ... this is assumed to mean that
                    // the user has explicitly removed the step from the branching config.
                    if (match == null)
                    {
                        links.Add(link.TargetStep);
                    }
                }
                foreach (var l in links)
                {
                    realStep.UnlinkTo(l);
                }
                foreach (var branchvm in branches.OfType<DecisionBranch>())
                {
                    // An existing link to the branch's target is edited in place; if two branches
                    // share a target, both edit that same link.
                    var link = realStep.LinksOut.FirstOrDefault(
                      lk => lk.TargetStep == branchvm.TargetStep.APIItem);
                    if (link != null)
                    {
                        link.ChangeLabel(branchvm.BranchName);
                        link.ChangeDescription(branchvm.BranchDescription);
                        link.ChangeTarget(branchvm.TargetStep.APIItem as IStepEditor);
                        if (branchvm.IsElse)
                        {
                            // Else branches are tricky to change due to 8630
                            link.ChangeScript("True");
                        }
                        else
                        {
                            link.ChangeScript(branchvm.Script);
                        }
                        link.ChangeIsElse(branchvm.IsElse);
                    }
                    else
                    {
                        // New links are created as else links, scripted links, or plain links when
                        // the script is null or empty.
                        if (branchvm.IsElse)
                        {
                            realStep.LinkToAsElse((IStepEditor)branchvm.TargetStep.APIItem, branchvm.BranchName,
                              branchvm.BranchDescription);
                        }
                        else if (!string.IsNullOrEmpty(branchvm.Script))
                        {
                            realStep.LinkTo((IStepEditor)branchvm.TargetStep.APIItem, branchvm.Script,
                              branchvm.BranchName, branchvm.BranchDescription);
                        }
                        else
                        {
                            realStep.LinkTo((IStepEditor)branchvm.TargetStep.APIItem);
                        }
                    }
                }
            }

            // Runs only after link sync, and only when validation passed.
            base.Save();
        }

        public void LinkTo(object target)
        {
            // When performing this operation on the actual BPA server, we need to update the viewmodel here too as it caches the _branches list item,
            // which is populated on demand when the viewmodel is edited. Not perfect, but simple and solves the issue.
            ((ToolStepDecisionVM)ViewModel).ResetBranches();

            var realStep = (IDecisionStepEditor)_step;
            realStep.LinkTo((IStepEditor)target);
        }

        public void UnlinkFrom(object target)
        {
            // When performing this operation on the actual BPA server, we need to update the viewmodel here too as it caches the _branches list item,
            // which is populated on demand when the viewmodel is edited. Not perfect, but simple and solves the issue.
            ((ToolStepDecisionVM)ViewModel).ResetBranches();
            var realStep = (IDecisionStepEditor)_step;
            realStep.UnlinkTo((IStepEditor)target);
        }

        public override bool Validate()
        {
            // Only the name is checked; the warning uses the tool name as its title, or an empty
            // string when that is null.
            if (string.IsNullOrEmpty(DisplayName))
            {
                BpaMessageBox.ShowWarning(ToolName ?? "", "Step name must be provided.", MessageBoxButton.OK);
                return false;
            }
            return true;
        }

        #endregion Methods

        #region Internal Methods
        public override void OnStepDeleted()
        {
        }
        #endregion Internal Methods
    }

    /// <summary>
    /// Lists a decision step's outgoing links as DecisionBranch items and holds add, edit, delete
    /// and save commands for them. Branch edits live in the cached list until ToolStepDecision.Save
    /// applies them to the step editor.
    /// </summary>
    public class ToolStepDecisionVM : APIContainerItem
    {
        #region Internal Fields
        /// <summary>
        /// Null means not yet built; GetChildItems fills it from LinksOut on first use, and
        /// ResetBranches returns it to null.
        /// </summary>
        internal IList<ISystemItem> _branches;
        private readonly ContainerTask _task;

        internal readonly ToolStepDecision _decisionStep;

        #endregion Internal Fields

        #region Constructors


        public ToolStepDecisionVM(IBpaSession session, string displayName, object apiItem, ITaskProcessor taskQueue, ContainerTask task, ToolStepDecision decisionStep)
            : base(session, displayName, apiItem, taskQueue)
        {
            _task = task;
            _decisionStep = decisionStep;
            HasChanged = false;

        }

        #endregion Constructors

        #region Properties

        public override bool HasChanged
        {
            get
            {
                return base.HasChanged;
            }
            set
            {
                base.HasChanged = value;
            }
        }

        public ToolStepDecision DecisionStep { get { return _decisionStep; } }

        public ICommand CmdSave
        {
            get
            {
                return RelayCmdFactory.CreateCommand(() =>
                {
                    DecisionStep.Save();
                }, () => true, this);
            }
        }

        public ICommand CmdAddBranch
        {
            get
            {
                return RelayCmdFactory.CreateConfigurationCommand<ToolStepDecisionVM>(
                    o => CreateChildItem<DecisionBranch>(), // create frontend model with empty API item
                    o => true, true, this);
            }
        }

        public ICommand CmdEditBranch
        {
            get
            {
                return RelayCmdFactory.CreateConfigurationCommand<DecisionBranch>(
                    o => o, // frontend copy branch model created ready for editing
                    o => true, true, this);
            }
        }


        public override ICommand CmdDeleteItemGeneric
        {
            get
            {
                // Removes the branch from the cache only; the matching link is unlinked when Save
                // finds no branch for its target. The command is enabled only for a non-null
                // branch.
                return RelayCmdFactory.CreateCommand<DecisionBranch>(d =>
                {
                    _branches.Remove(d);
                    OnPropertyChanged(nameof(ChildItems));
                }, d => d != null, this);
            }
        }
        public void ResetBranches()
        {
            _branches = null;
        }
        #endregion Properties

        /// <summary>
        /// Without an API item the cache stays an empty list. Each call returns a new
        /// ObservableCollection copied from the cache, so changes to the returned collection do not
        /// reach _branches.
        /// </summary>
        public override IList<ISystemItem> GetChildItems()
        {
            if (_branches == null)
            {
                _branches = new List<ISystemItem>();

                if (ApiItem != null)
                {
                    var item = (IDecisionStepEditor)ApiItem;
                    foreach (var link in item.LinksOut)
                    {
                        _branches.Add(new DecisionBranch(
                            link.Name, link, _task, this));
                    }
                }
            }
            return new ObservableCollection<ISystemItem>(_branches);
        }

        /// <summary>
        /// Expects _branches to exist already, so GetChildItems must have run first; otherwise Add
        /// throws NullReferenceException.
        /// </summary>
        public override ISystemItem AddChildItem(IAPIItem itemContainer)
        {
            _branches.Add(itemContainer as ISystemItem);
            return itemContainer as ISystemItem;
        }

        public ISystemItem CreateChildItem<T>()
        {
            // Builds a DecisionBranch with no link behind it and does not add it to the cache.
            return new DecisionBranch("Branch Editor", null, _task, this);
        }

        protected override object GetMergeKey(IAPIItem item)
        {
            // Items are merged by reference, so the item itself serves as its key.
            return item;
        }
    }
}
