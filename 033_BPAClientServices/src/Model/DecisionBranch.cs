namespace BPAClientServices.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using BPAClientServices.BpaMessageBoxControl;
    using BPAClientServices.Exceptions;
    using BPAClientServices.Interfaces;
    using BPAClientServices.Model.Containers;
    using BPAClientServices.ViewModelBase.Commands;
    using FennoRen.Bpa.BpaApi;
    using IWTYPESLib;
    using mshtml;
    using Task = System.Threading.Tasks.Task;

    /// <summary>
    /// Represents a Decision branch
    /// </summary>
    public class DecisionBranch : SystemApiItem, IConfigurableSubitem, IObjectSelectorHost
    {
        /// <summary>
        /// Reference to the containing automation task
        /// </summary>
        private readonly ContainerTask _task;
        /// <summary>
        /// Reference to the decision step
        /// </summary>
        private readonly ToolStepDecisionVM _deviceWModel;

        #region Script fields

        /// <summary>
        /// Current value of Script
        /// </summary>
        private string _script;

        /// <summary>
        /// Current value of BranchName
        /// </summary>
        private string _branchName;

        /// <summary>
        /// Current value of BranchDescription
        /// </summary>
        private string _branchDescription;

        /// <summary>
        /// Current value of IsElse
        /// </summary>
        private bool _isElse;

        /// <summary>
        /// Current value of TargetStep
        /// </summary>
        private IToolStepConfig _targetStep;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="DecisionBranch"/> class.
        /// </summary>
        /// <param name="name">The display name</param>
        /// <param name="apiItem">The API object associated with this VM</param>
        /// <param name="task">A reference to the containing task</param>
        /// <param name="deviceWModel">Reference to the decision step view model</param>
        public DecisionBranch(string name, object apiItem, ContainerTask task, ToolStepDecisionVM deviceWModel)
            : base("Branch Editor", apiItem)
        {
            this._task = task;
            this._deviceWModel = deviceWModel;

            // If no api item is provided, then a new one is being added.  So don't specify
            // any values.
            if (apiItem != null)
            {
                // The cast assumes any non-null api item is a step link; anything else throws
                // InvalidCastException here.
                var link = (IStepLinkTarget)this.ApiItem;

                // Matches by API object identity; if no task step wraps the link's target,
                // TargetStep stays null and Save will reject the branch.
                this.TargetStep = this._task.TaskSteps.FirstOrDefault(s => s.APIItem == link.TargetStep);
                this.Script = link.ConditionScript;
                this.IsElse = link.IsElse;
                this.BranchName = link.Name;
                this.BranchDescription = link.Description;
                // The setters above all set HasChanged, so it is reset here: a link with an empty
                // name is treated as unsaved and stays flagged so closing prompts to save it.
                this.HasChanged = string.IsNullOrEmpty(link.Name);    // get item saved  if the object is new.
            }
            else
            {
                // No setter has run on this path, so nothing is flagged yet.
                this.HasChanged = false;
            }
        }

        /// <inheritdoc />
        public override EntryID APIID => null;

        /// <summary>
        /// An else branch shows "Else" whatever its stored script holds.
        /// </summary>
        public string LogicalExpressionForDisplay
        {
            get
            {
                return this.IsElse ? "Else" : this.Script;
            }
        }
        /// <summary>
        /// Gets the list of steps within this container that can be tagets of this branch.
        /// </summary>
        public IEnumerable<ISystemItem> TaskSteps
        {
            get
            {
                // A step is offered only if it is not the decision step itself, has a design
                // location, has a known scope and is not already targeted by a sibling branch; an
                // existing branch also keeps its own current target in the list.
                return this.NewItem ? this._task.TaskSteps
                                                            .Where(s => s != this._deviceWModel._decisionStep &&
                                                                        this._deviceWModel._childitems.All(d => ((DecisionBranch)d).TargetStep != s) &&
                                                                        s.DesignLocation != null &&
                                                                        s.APIID.Scope != EntryScopeEnum.AutomationStepUnknown).Cast<ISystemItem>()
                                       : this._task.TaskSteps
                                                            .Where(s => s != this._deviceWModel._decisionStep &&
                                                                        (s == this.TargetStep || this._deviceWModel._childitems.All(d => ((DecisionBranch)d).TargetStep != s)) &&
                                                                        s.DesignLocation != null &&
                                                                        s.APIID.Scope != EntryScopeEnum.AutomationStepUnknown).Cast<ISystemItem>();
            }
        }
        /// <summary>
        /// Gets/Sets the expression used by the branch
        /// </summary>
        public string Script
        {
            get
            {
                return this._script;
            }

            set
            {
                if (this._script != value)
                {
                    this._script = value;
                    this.HasChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets/Sets the branch name
        /// </summary>
        public string BranchName
        {
            get
            {
                return this._branchName;
            }

            set
            {
                if (this._branchName != value)
                {
                    this._branchName = value;
                    this.HasChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets/Sets the branch Description
        /// </summary>
        public string BranchDescription
        {
            get
            {
                return this._branchDescription;
            }

            set
            {
                if (this._branchDescription != value)
                {
                    this._branchDescription = value;
                    this.HasChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets/Sets IsElse
        /// </summary>
        public bool IsElse
        {
            get
            {
                return this._isElse;
            }

            set
            {
                if (this._isElse != value)
                {
                    this._isElse = value;
                    this.HasChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets/Sets the branch's target step
        /// </summary>
        public IToolStepConfig TargetStep
        {
            get
            {
                return this._targetStep;
            }

            set
            {
                if (this._targetStep != value)
                {
                    this._targetStep = value;
                    this.HasChanged = true;
                }
            }
        }
        /// <summary>
        /// Gets a boolean value indicating whether Else can be enabled or not.
        /// </summary>
        public bool IsElseEnabled
        {
            get
            {
                // A new branch with no siblings would be the only branch, so it cannot be the
                // else.
                if(this.IsNew)
                {
                    if (this._deviceWModel._childitems  == null || this._deviceWModel._childitems.Count == 0)
                    {
                        return false;
                    }
                }

                // if it is not a new branch item and there is only one other item.. so definitely there is no more
                // two items.. so else not required.
                if (!this.IsNew && this._deviceWModel._childitems.Count < 2)
                {
                    return false;
                }

                // If any other branch is already if else. Then disable this one.
                return !this._deviceWModel._childitems
                                   .Any(d => ((DecisionBranch)d).IsElse
                                        && ((DecisionBranch)d).TargetStep != this.TargetStep);
            }
        }
        public ISystemItem ClonedVM { get; set; }
        public ISystemItem Clone()
        {
            // The copy wraps the same api item, so its constructor reads the stored link values;
            // CopyFromSource then overlays the in-memory edits.
            DecisionBranch clonedbranch = new DecisionBranch(
                "Branch Editor",
                this.ApiItem,
                this._task,
                this._deviceWModel);
            this.CopyFromSource(this, clonedbranch);
            return clonedbranch;
        }
        private void CopyFromSource(DecisionBranch original, DecisionBranch target)
        {
            target.TargetStep = original.TargetStep;
            target.Script = original.Script;
            target.IsElse = original.IsElse;
            target.NewItem = original.NewItem;
            target.BranchName = original.BranchName;
            target.BranchDescription = original.BranchDescription;
            // An empty property name raises change notification for every bound property at once.
            target.OnPropertyChanged(string.Empty);
        }
        /// <summary>
        /// Configure the step
        /// </summary>
        public void Configure()
        {
            // Snapshot taken before editing so Close can restore these values when the user
            // declines to save.
            this.ClonedVM = this.Clone();   // to restore if down need to save.
            this._task.SetViewContentDelegate(this);
        }

        /// <summary>
        /// Saves the branch
        /// </summary>
        public void Save()
        {
            // Checks run in this order and stop at the first failure; an else branch needs no
            // expression, every branch needs a target and a name.
            if (!this.IsElse && string.IsNullOrWhiteSpace(this.Script))
            {
                throw new UIValidationException("An expression must be specified for this branch.", "Branch");
            }

            if (this.TargetStep == null)
            {
                throw new UIValidationException("A target step must be specified for this branch.", "Branch");
            }

            if (string.IsNullOrEmpty(this.BranchName))
            {
                throw new UIValidationException("Name must be provided.", "Branch");
            }

            // Each target step may be reached by only one branch of this decision.
            if(this._deviceWModel._branches.Any(b => b != this && ((DecisionBranch)b).TargetStep == this.TargetStep))
            {
                throw new UIValidationException("Connection is already defined", "Branch");
            }

            // Only a first save adds the branch to the decision; later saves edit the instance
            // already held there.
            if(this.NewItem)
            {
                this._deviceWModel.AddChildItem(this);
            }
            this.OnPropertyChanged(nameof(ISubitem.ChildItems));
            // Cleared after adding so a repeated save does not add the branch twice.
            this.NewItem = false;
            // A saved branch edit also makes the owning decision step unsaved.
            this._deviceWModel.HasChanged = true;   // because there is an edit.. new/edit  child save, so the decision step paernt also has changed. 
            // Reset last, after all setters, so the branch reads as unchanged once saved.
            this.HasChanged = false;
        }
        public async void Close()
        {
            // A new branch prompts even with no edits, because it has not yet been added to the
            // decision.
            if (this.HasChanged || this.NewItem)
            {
                Exception validationException = null;
                var saveCommand = RelayCmdFactory.CreateYesNoCommand<DecisionBranch>(
                    branch =>
                    {
                        try
                        {
                            this.Save();
                        }
                        catch (UIValidationException ex)
                        {
                            BpaMessageBox.Show("BPA Platform - " + ex.Title, ex.Message, MessageBoxButton.OK, ex.IconType);
                            // Recorded so Close stays on the editor and the user can correct the
                            // input instead of losing it.
                            validationException = ex;
                        }
                    },
                    branch =>
                    {
                        // Declining restores the snapshot taken in Configure; the restoring
                        // setters mark the branch changed, hence the reset below.
                        this.CopyFromSource((DecisionBranch)this.ClonedVM, this);
                        this.HasChanged = false;
                    },
                    branch => true,
                    "Decision Branch",
                    branch => "The Decision Branch has changed. Do you want to save changes?");
                saveCommand.Execute(null);
                // Waits for the user's answer before deciding whether to leave the editor.
                await Task.Factory.FromAsync((IAsyncResult)saveCommand, _ => this.IsBusy = false);
                if (validationException != null)
                {
                    return;
                }
            }

            // This just a close operation
            this._task.SetViewContentDelegate(this._deviceWModel.DecisionStep);
        }

        /// <summary>
        /// Gets the Save command
        /// </summary>
        public ICommand CmdSave => RelayCmdFactory.CreateCommand(this.Save, () => true, this);
        public ICommand CmdClose => RelayCmdFactory.CreateCommand(this.Close, () => true, this);


        #region unwanted methods.

        /// <summary>
        /// Drop handling belongs to the parent decision step, so these host members do nothing
        /// here.
        /// </summary>
        public void Copy(IConfigurableItem item)
        {
            // do nothing .. my parent is given as the host for the drag and dropped items.. hence disregard these methods.
        }

        public void OnDrag(string bstrItemData, ref tagPOINT ppt)
        {
        }

        public void OnDrop(string bstrItemData, ref tagPOINT ppt)
        {
        }

        #endregion
    }
}
