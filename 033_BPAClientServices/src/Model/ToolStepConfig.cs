using BPAClientServices.Interfaces;
using BPAClientServices.Interfaces.CompatibilityLayer;
using BPAClientServices.Model.Containers;
using BPAClientServices.ViewModelBase.Commands;
using BPAClientServices.ViewModelBase.Services;
using FennoRen.Bpa.BpaApi;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Input;

namespace BPAClientServices.Model
{
    /// <summary>
    /// This class is the base all tool step config viewmodels.
    /// </summary>
    public abstract class ToolStepConfig : SystemItem, IAPIItem, IConfigurableItemCommands, IStepPreview, IToolStepConfig, IToolStepGlobalConfig
    {
        #region Protected Fields

        protected readonly IBpaSession _session;
        protected readonly ContainerTask _task;
        protected readonly IToolModuleBase _module;

        protected IStepEditor _step;
        protected bool _isnewstep;
        protected bool _deleteOnCancel;
        protected IReadOnlyCollection<BrowserNode> _browsernodes;

        #endregion Protected Fields

        #region Private Fields

        /// <summary>
        /// The is expanded.
        /// </summary>
        private bool _isExpanded;

        /// <summary>
        /// The load browser nodes.
        /// </summary>
        protected bool loadBrowserNodes;

        /// <summary>
        /// The _design location.
        /// </summary>
        private Point? _designLocation;

        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// The tool step config.
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="task">
        /// The task.
        /// </param>
        /// <param name="step">
        /// The step.
        /// </param>
        /// <param name="toolModule">
        /// The tool module.
        /// </param>
        /// <param name="name">
        /// The name.
        /// </param>
        protected ToolStepConfig(
            IBpaSession session, 
            ContainerTask task, 
            IStepEditor step, 
            IToolModuleBase toolModule, 
            string name)
            : base(name)
        {
            _module = toolModule;
            _session = session;
            _task = task;
            APIItem = step;
            // A null step marks a config for a step not yet created on the server, so cancelling
            // before Commit should delete it.
            _isnewstep = step == null;
            _deleteOnCancel = _isnewstep;

            // Opening the step returns this same config as the item to configure, and the command
            // can always run.
            CmdOpenStep =
                RelayCmdFactory.CreateConfigurationCommand<ToolStepConfig>(s => { return this; }, s => true, true, null);
            CmdSetAsStart = RelayCmdFactory.CreateCommand<ToolStepConfig>(
                s => _task.MarkStepAsStart(s._step), _ => _step.CanMarkAsStart);
            // Description comes from the original argument, so it stays null for a new step;
            // APIItem setter is skipped when step is null, leaving _step null too.
            Description = step?.Description;
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// A step counts as a start step either by its entry scope or by its own flag; both are
        /// checked so either source marks it.
        /// </summary>
        private bool IsStart => _step.EntryId.Scope == EntryScopeEnum.etStart || _step.IsStartStep;
        /// <summary>
        /// The four Show flags are mutually exclusive, so exactly one of them is true for any step
        /// and the diagram shows one marker.
        /// </summary>
        public bool ShowStart => IsStart && (!_step.IsStopStep);
        public bool ShowStop => _step.IsStopStep && (!IsStart);
        public bool ShowStartStop => (IsStart && _step.IsStopStep);
        public bool NotShowStartOrStop => !ShowStart && !ShowStop && !ShowStartStop;

        public bool CanLinkTo(ToolStepConfig other)
        {
            return _step.CanLinkTo(other._step);
        }

        public virtual IStepPreview StepPreviewModel { get { return this; } }

        public void RefreshNodes()
        {
            // Clearing the cache makes the next BrowserNodes read rebuild, and the change notice
            // prompts bindings to read again.
            _browsernodes = null;
            OnPropertyChanged(nameof(BrowserNodes));
        }

        public virtual void UpdateNode(IObjectSelectorProvider_Client pProvider, bool bRebuildChildren) { }


        public override string DisplayName
        {
            get
            {
                return base.DisplayName;
            }
            set
            {
                base.DisplayName = value;
                // The trimmed name is derived from DisplayName, so its binding must be told
                // whenever the name changes.
                OnPropertyChanged(nameof(TrimmedDisplayName));
            }
        }

        /// <summary>
        /// The is expanded.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded == value)
                {
                    return;
                }

                _isExpanded = value;

                // Browser nodes load only on first expansion; collapsing never clears them.
                if (_isExpanded)
                {
                    SetLoadBrowserNodesFlag();
                }

                OnPropertyChanged(nameof(IsExpanded));
            }
        }

        private void SetLoadBrowserNodesFlag()
        {
            // The flag is set once, so repeated expansions or Configure calls refresh the nodes
            // only the first time.
            if (!loadBrowserNodes)
            {
                loadBrowserNodes = true;
                RefreshNodes();
            }
        }

        /// <summary>
        /// The get display name.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string TrimmedDisplayName => StepNameService.GetStepDisplayNameOnDiagram(DisplayName);

        public abstract IReadOnlyCollection<BrowserNode> BrowserNodes { get; }

        public abstract IList<ParameterInfo> Parameters { get; }

        /// <summary>
        /// The design location.
        /// </summary>
        public Point? DesignLocation
        {
            get
            {
                return _designLocation;
            }

            set
            {
                // Equal values return early so the step editor is not written and no change notice
                // is raised for a no-op.
                if (_designLocation == value)
                {
                    return;
                }

                _designLocation = value;
                // The location is pushed straight through to the step editor, so it needs _step to
                // be set before use.
                _step.DesignLocation = _designLocation;
                OnPropertyChanged(nameof(DesignLocation));
            }
        }

        public string Description { get; set; }

        /// <summary>
        /// The graph builder uses this property to creates links to steps further down the chain.
        /// </summary>
        public IList<LinkOut> LinksOut
        {
            get
            {
                // Each outgoing API link is paired with the task's config for its target step,
                // matched by entry ID.
                var links = _step.LinksOut.Select(
                    e =>
                        {
                            var link = new LinkOut();
                            link.Target = _task.TaskSteps.FirstOrDefault(s => s.APIID == e.TargetStep.EntryId) as ToolStepConfig;
                            link.Api = e;
                            return link;
                        })
                    .Where(e => e.Target != null).ToList();

                return links;
            }
        }

        /// <summary>
        /// This tool can get its parameters from a global config viewmodel instead from the step editor.
        /// This method allows the tool step to identify the global config viewmodel that it should use.
        /// Should be overridden by tools that have global configs.
        /// </summary>
        /// <param name="configGuid"> the guid used by the global config viewmodel</param>
        /// <returns>returns true if the global config viewmodel identified by the guid is used by this tool step</returns>
        public virtual bool MatchesGlobalConfig(Guid configGuid)
        {
            // By default no global config is used; tools that have one override this.
            return false;
        }
        protected ToolModule ToolModule { get { return _module as ToolModule; } }


        #endregion Properties

        #region Methods

        public void Configure()
        {
            // Nodes must be flagged for loading before the subclass builds its configuration view.
            SetLoadBrowserNodesFlag();
            InnerConfigure();
        }

        protected abstract void InnerConfigure();
        public abstract ICommand CmdSave { get; }
        public abstract ICommand CmdClose { get; }

        /// <summary>
        /// Called when we want a tool step to reload from its global config.
        /// </summary>
        public virtual void ReloadGlobalConfig() { }

        public abstract void Save();

        /// <summary>
        /// If tools have parameters that need to change depending on what the user has specified in config, then they should 
        /// get that info from their editor config view and do the appropriate updates in here.
        /// </summary>
        public abstract void NotifyPostSave();


        #endregion Methods

        #region IAPIItem and IAPIStepView Implementation

        public ShadowReflectViewModelCmd<IStepEditor> APIItemBinding { get; private set; }
        public IStepEditor Editor { get { return _step; } }
        public object APIItem
        {
            get
            {
                return _step;
            }

            set
            {
                // Assigning the same editor again does nothing, so the binding and its change
                // tracking are not rebuilt.
                if (_step != value)
                {
                    _step = (IStepEditor)value;
                    DisplayName = _step.Name;
                    // The backing field is set directly so loading the stored location does not
                    // write it back to the step.
                    _designLocation = _step.DesignLocation;
                    // A new binding replaces the old one, which resets the change tracking that
                    // HasChanged reads.
                    APIItemBinding = new ShadowReflectViewModelCmd<IStepEditor>(_step, RelayCmdFactory.ExtFactory, this);
                    OnPropertyChanged(nameof(APIItem));
                    OnPropertyChanged(nameof(APIItemBinding));
                }
            }
        }

        /// <summary>
        /// A fresh EntryID is built on each read; when no step is set it wraps a null entry.
        /// </summary>
        public EntryID APIID => new EntryID(_step?.EntryId);

        /// <summary>
        /// The get display name.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string ToolName
        {
            get { return _module.DisplayName; }
        }


        public ICommand CmdOpenStep { get; }
        public ICommand CmdSetAsStart { get; }
        public ICommand CmdConfigure
        {
            get
            {
                // A new command object is built on every read of this property.
                return RelayCmdFactory.CreateConfigurationCommand<ToolStepConfig>(stepConfig => this, (stepConfig) => { return true; }, true);
            }

        }
        public virtual ICommand CmdOpenGlobal { get { return RelayCmdFactory.CreateConfigurationCommand<ToolModuleBase>(_ => _module, _ => true, true); } }

        #endregion IApiItem Implementation

        #region SystemItem Members

        /// <summary>
        /// With no binding yet, HasChanged reads false and writes are ignored.
        /// </summary>
        public override bool HasChanged { get { return (APIItemBinding != null && APIItemBinding.ChangesDetected); } set { if (APIItemBinding != null) APIItemBinding.ChangesDetected = value; } }

        // Mark this step as being ready to save.
        public void Commit()
        {
            // After commit the step is no longer treated as new, so cancelling keeps it.
            _isnewstep = false;
            _deleteOnCancel = false;
        }

        public bool DeleteOnCancel
        {
            get { return _deleteOnCancel; }
        }

        // Discard any changes made to the local copy of the Task items (i.e. those changes not applied using the "Save" button.
        public virtual void DiscardChanges()
        {
            // Name and description are reloaded from the step editor, dropping edits not yet
            // saved.
            DisplayName = _step.Name;
            Description = _step.Description;
            HasChanged = false;
            OnPropertyChanged(nameof(DisplayName));
            OnPropertyChanged(nameof(Description));
        }

        /// <summary>
        /// As its own step panel, a step commits by writing its name and description to the step
        /// editor.
        /// </summary>
        public void CommitChanges()
        {
            RefreshStepView();
        }

        /// <summary>
        /// Steps are edited in place; the configure command edits the original when cloning is not
        /// implemented.
        /// </summary>
        public virtual ISystemItem Clone()
        {
            throw new NotImplementedException();
        }

        public virtual void RefreshStepView()
        {
            // The reverse of DiscardChanges: local name and description are written into the step
            // editor.
            _step.Name = DisplayName;
            _step.Description = Description;
            OnPropertyChanged(nameof(APIItemBinding));
        }

        public abstract void OnStepDeleted();

        /// <summary>
        /// Raised for all four flags together because they are computed from the same start and
        /// stop state.
        /// </summary>
        public void OnStartChanged() { OnPropertyChanged(nameof(ShowStart)); OnPropertyChanged(nameof(ShowStop)); OnPropertyChanged(nameof(ShowStartStop)); OnPropertyChanged(nameof(NotShowStartOrStop)); }

        #endregion SystemItem Members

        internal abstract void OnDuplicated(IToolStepConfig duplicate);

        public void Copy(IConfigurableItem item)
        {

        }

        public bool IsValid()
        {
            return Validate();
        }

        public abstract bool Validate();
    }
}
