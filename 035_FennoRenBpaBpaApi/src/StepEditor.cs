/*
 * Edits one step of a task by reading and writing its chunk set. Most edits run through the tool
 * config factory, which wraps the current chunk set in a config object; the step data it hands
 * back then replaces _stepData. Links, start and stop state live in the control flow's steps
 * graph. Changes that affect the flow call the parent task editor so it can recalculate the start
 * step when auto choosing is on. ParentTaskEditor must therefore be assigned before the name,
 * location or links are changed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
    internal class StepEditor : IInternalStepEditor, IProxyAware
    {
        /// <summary>
        /// Not readonly: tool config jobs and ImportData replace the whole chunk set.
        /// </summary>
        IEntryChunksSet _stepData;
        private readonly IEntryId _taskId;
        private readonly IStepType _stepType;
        private readonly ITaskControlFlow _controlFlow;
        private readonly IChunksSetExporter _chunksSetExporter;
        private readonly IToolConfigFactory _toolConfigFactory;
        private readonly LinksOutFactory _linksOutFactory;
        private readonly INamingPolicy _namingPolicy;
        private readonly IStepDesignLocation _designLocation;
        private readonly IEntryIdComparer _entryIdComparer;
        private readonly IConfigStore _configStore;
        private readonly RuntimeConnectionHeaderFactory _runtimeConnectionHeaderFactory;
        private readonly NameNotUniqueExceptionFactory _nameNotUniqueExceptionFactory;

        public event StartStepChangedDelegate OnStartStepChanged;

        public StepEditor(
            IEntryId taskId,
            string name,
            IStepType stepType,
            ITaskControlFlow controlFlow,
            IEntryChunksSet stepData,
            IEntryId entryId,
            IChunksSetExporter chunksSetExporter,
            IToolConfigFactory toolConfigFactory,
            LinksOutFactory linksOutFactory,
            INamingPolicy namingPolicy,
            StepDesignLocationFactory stepDesignLocationFactory,
            IEntryIdComparer entryIdComparer,
            IConfigStore configStore,
            RuntimeConnectionHeaderFactory runtimeConnectionHeaderFactory,
            NameNotUniqueExceptionFactory nameNotUniqueExceptionFactory
            )
        {
            _taskId = taskId;
            _stepType = stepType;
            _controlFlow = controlFlow;
            _stepData = stepData;
            _chunksSetExporter = chunksSetExporter;
            _toolConfigFactory = toolConfigFactory;
            _linksOutFactory = linksOutFactory;
            _namingPolicy = namingPolicy;
            // The lambda captures the field rather than its current value, so later swaps of
            // _stepData reach the design location.
            _designLocation = stepDesignLocationFactory(() => _stepData);
            _entryIdComparer = entryIdComparer;
            _configStore = configStore;
            _runtimeConnectionHeaderFactory = runtimeConnectionHeaderFactory;
            _nameNotUniqueExceptionFactory = nameNotUniqueExceptionFactory;

            this.EntryId = entryId;

            // Description and name are written only when absent, so existing step data keeps its
            // own. The four type chunks below are written from the step type on every
            // construction.
            if (!_stepData.IsDescriptionPresent())
            {
                _stepData.AddDescription("Created by BPA API");
            }
            if (!_stepData.IsNamePresent())
            {
                _stepData.AddName(name);
            }

            _stepData.AddGuidChunk("APID", _stepType.Type);
            _stepData.AddTextChunk("APNM", _stepType.DisplayName);
            _stepData.AddGuidChunk("APRT", _stepType.RuntimeClsId);
            _stepData.AddGuidChunk("APGL", _stepType.GlobalClsId);
        }

        ITaskEditor IInternalStepEditor.ParentTaskEditor
        {
            get; set;
        }


        protected IStepsGraph StepsGraph => _controlFlow.FlowGraph;

        public IStepType ToolType => _stepType;

        public IEntryId EntryId { get; set; }

        public string Description
        {
            get
            {
                return _stepData.GetDescription();
            }
            set
            {
                DoTcBasicToolConfigJob(config =>
                {
                    config.SetDescription(value);
                });
            }
        }

        public bool CanMarkAsStart
        {
            get
            {
                // Only entry ids in the SS or SS_MAIN scope may become the start step; MarkAsStart
                // enforces this.
                return EntryId.Scope == EntryScopeEnum.SS || EntryId.Scope == EntryScopeEnum.SS_MAIN;
            }
        }

        public string Name
        {
            get
            {
                return _stepData.GetName();
            }
            set
            {
                // The new name must pass the naming policy and must differ, ignoring case, from
                // every other step's name. The step itself is excluded by entry id, so renaming
                // 'Load' to 'LOAD' is allowed.
                _namingPolicy.ValidateName(value);

                if (_controlFlow.AvailableSteps.Where(s => !_entryIdComparer.Equals(s.EntryId, this.EntryId)).Any(s => String.Compare(value, s.Name, true) == 0))
                {
                    // The exception carries the current name, not the rejected one.
                    throw _nameNotUniqueExceptionFactory(Name, this.EntryId.ToString(), NameNotUniqueExceptionObjectClass.Step);
                }

                DoTcBasicToolConfigJob(config =>
                {
                    config.SetName(value);
                });

                // A rename counts as a flow change, so with auto choosing on the start step is
                // recalculated.
                this.NotifyStepsFlowChange();
            }
        }

        public Point? DesignLocation
        {
            get
            {
                return _designLocation.Location;
            }
            set
            {
                _designLocation.Location = value;
                // The location is read back after assigning, so a null assignment unlinks the step
                // in both directions.
                if (!_designLocation.Location.HasValue)
                {
                    //THis step is not longer visual, the links also removed
                    _controlFlow.FlowGraph.UnlinkAllFrom(this);
                    _controlFlow.FlowGraph.UnlinkAllTo(this);
                }
                // ParentTaskEditor is dereferenced here, so it has to be set before the location;
                // TaskEditor does so when it adds steps.
                if (((IInternalStepEditor)this).ParentTaskEditor.IsAutoChoosingStart)
                {
                    ((IInternalStepEditor)this).ParentTaskEditor.RecalculaterStartStep();
                }
            }
        }

        /// <summary>
        /// Built anew on each access from the graph's edges leaving this step.
        /// </summary>
        public ILinksOut LinksOut => _linksOutFactory(_controlFlow.FlowGraph.FromEdges(this));

        void IInternalStepEditor.NotifyStartChanged(StartStepChangedArgs eventArgs)
        {
            // Called by TaskEditor's control-flow handler for both the old and the new start step,
            // so subscribers of this step hear about changes that involve it.
            OnStartStepChanged?.Invoke(eventArgs);
        }

        public IEnumerable<IStepParameterMapping> GetInputRuntimeParameters()
        {
            // The initial empty list is returned if the config callback never assigns a result;
            // the getters below follow the same pattern.
            IEnumerable<IStepParameterMapping> res = new List<IStepParameterMapping>();

            DoTcBasicToolConfigJob(config =>
            {
                res = config.GetInputRuntimeParameters(_controlFlow.AvailableSteps);
            });

            return res;
        }

        public bool HasOutput()
        {
            bool res = false;

            DoTcBasicToolConfigJob(config =>
            {
                res = config.HasOutput();
            });

            return res;
        }

        public IDictionary<string, IToolConnectionHeader> GetMemoryConnectionHeaders()
        {
            IDictionary<string, IToolConnectionHeader> res = new Dictionary<string, IToolConnectionHeader>();

            DoTcBasicToolConfigJob(config =>
            {
                res = config.GetMemoryConnectionHeaders();
            });

            return res;
        }

        public bool ReplaceMemoryConnectionHeader(string targetConnectionName, IToolConnectionHeader newConnectionHeader)
        {
            bool res = false;

            DoTcBasicToolConfigJob(config =>
            {
                res = config.ReplaceMemoryConnectionHeader(targetConnectionName, newConnectionHeader);
            });

            return res;
        }

        public IEnumerable<IRuntimeConnectionHeader> GetConnectionHeaders()
        {
            IEnumerable<IRuntimeConnectionHeader> res = new List<IRuntimeConnectionHeader>();

            DoTcBasicToolConfigJob(config =>
            {
                // Select is deferred, so each runtime header is created through the factory when
                // the result is enumerated, not inside the config job.
                res = config.GetConnectionHeaders().Select(c => _runtimeConnectionHeaderFactory(c));
            });

            return res;
        }

        public void SetConnectionHeaders(IEnumerable<IToolConnectionHeader> connectionHeaders)
        {
            DoTcBasicToolConfigJob(config =>
            {
                config.SetConnectionHeaders(connectionHeaders);
            });
        }        

        public byte[] ExportData()
        {
            // Export uses the scope and type of the step's entry id, while ImportData uses those
            // of the step type.
            return _chunksSetExporter.Export(_stepData, EntryId.Scope, EntryId.Type);
        }

        public IImportDataOptions NewImportDataOptions()
        {
            return new ImportDataOptions();
        }

        public void ImportData(IImportDataOptions importDataOptions)
        {
            ImportData(importDataOptions.PackageBinary, importDataOptions.EntryMapper, importDataOptions.PersistStepName);
        }

        /// <summary>
        /// This overload keeps the step name by default. Options from NewImportDataOptions start
        /// with PersistStepName false unless it is set.
        /// </summary>
        public void ImportData(byte[] packageBinary, Func<IEntryId, IEntryId> entryMapper = null, bool persistStepName = true)
        {
            // Both are captured so a failing import can put the chunk data back; the name is
            // written back only on the success path.
            var originalChunkData = _stepData;
            var originalStepName = this.Name;

            try
            {
                var newChunkData = _chunksSetExporter.Import(packageBinary, _stepType.Scope, _stepType.Type);
                // From here on, tool config jobs and the Name property work on the imported
                // chunks.
                _stepData = newChunkData;

                if (entryMapper != null)
                {
                    EntryIdMapperDelegate mapper = e => entryMapper(e);

                    // Remapping uses the full tool config. If the factory yields no config object,
                    // the remap is skipped and the chunks stay as imported.
                    DoTcToolConfigJob(config =>
                    {
                        config.ImportDataRemapping(mapper, _configStore);
                    });
                }

                if (persistStepName)
                {
                    // Writing the old name back goes through the Name setter. It is therefore
                    // validated and checked for uniqueness again, and it triggers start
                    // recalculation.
                    if (this.Name != originalStepName)
                    {
                        this.Name = originalStepName;
                    }
                }
                else
                {
                    // The imported name is adopted via the setter, so a clash with another step's
                    // name throws and rolls the import back.
                    if (_stepData.IsNamePresent())
                    {
                        this.Name = _stepData.GetName();
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToString());

                //rollback to the stored chunk data
                _stepData = originalChunkData;
                throw;
            }
        }

        public IStepLinkTarget LinkTo(IStepEditor destination)
        {
            // GetThis gives the proxy when one is set, so the graph records the proxy rather than
            // the inner object.
            var link =_controlFlow.FlowGraph.LinkTo(GetThis(), destination);

            this.NotifyStepsFlowChange();

            return link;
        }

        public bool CanLinkTo(IStepEditor destination)
        {
            // Only asks the graph; nothing changes and no recalculation runs.
            var result = _controlFlow.FlowGraph.CanLinkTo(GetThis(), destination);

            return result;
        }

        void IInternalStepEditor.UnmarkAsStart()
        {
            // Removing the STRT chunk is all that unmarking does; the control flow's StartStep is
            // left to the caller.
            _stepData.RemoveChunk("STRT");
        }

        public void MarkAsStart()
        {
            if (!this.CanMarkAsStart)
            {
                throw new ApplicationException($"Step can't be marekd as start: {EntryId}");
            }

            // Every other available step loses its STRT chunk, compared by reference against
            // GetThis, so only this step keeps the flag.
            foreach (IInternalStepEditor step in _controlFlow.AvailableSteps)
            {
                if (step != GetThis())
                {
                    step.UnmarkAsStart();
                }
            }

            _stepData.AddBOOLChunk("STRT", true);
            // StartStep is assigned only when it differs, so marking the same step again does not
            // reassign it.
            if(_controlFlow.StartStep != GetThis())
            {
                _controlFlow.StartStep = GetThis();
            }
        }

        public bool IsStartStep
        {
            get
            {
                IStepEditor currentStartStep = _controlFlow.StartStep;
                if (currentStartStep is null)
                {
                    return false;
                }

                // Compared by entry id rather than by reference, so a proxy and its inner editor
                // both match.
                return _entryIdComparer.Equals(_controlFlow.StartStep.EntryId, EntryId);
            }
        }

        public virtual bool IsStopStep
        {
            get
            {
                // A step with no design location is never a stop step; a placed step is one when
                // it has no links out. Decision steps override this.
                if (!DesignLocation.HasValue)
                {
                    return false;
                }
                return LinksOut.Count() == 0;
            }
        }

        public void UnlinkTo(IStepEditor destinition)
        {
            // Removing one link notifies the flow change, whereas UnlinkAllFrom below does not.
            _controlFlow.FlowGraph.UnlinkTo(this, destinition);
            this.NotifyStepsFlowChange();
        }

        public void UnlinkAllFrom()
        {
            _controlFlow.FlowGraph.UnlinkAllFrom(this);
        }

        public override string ToString()
        {
            return "StepEditor:" + Name + "," + _stepType?.DisplayName;
        }

        private void NotifyStepsFlowChange()
        {
            if (((IInternalStepEditor)this).ParentTaskEditor.IsAutoChoosingStart)
            {
                ((IInternalStepEditor)this).ParentTaskEditor.RecalculaterStartStep();
            }
        }

        private void DoTcBasicToolConfigJob(Action<IBasicToolConfig> doToolConfigJob)
        {
            // The factory builds a config around the current chunk set and runs the callback.
            // Afterwards the config's step data replaces _stepData, which is how edits such as
            // SetName end up in the step.
            _toolConfigFactory.NewToolConfig(_taskId, EntryId, _stepData, (tcconfigObject, toolConfigData) =>
            {
                doToolConfigJob(tcconfigObject);
                _stepData = toolConfigData.StepData;
            });
        }

        private void DoTcToolConfigJob(Action<IToolConfig> doToolConfigJob)
        {
            _toolConfigFactory.NewToolConfig(_taskId, EntryId, _stepData, (tcconfigObject, toolConfigData) =>
            {
                // A null config object turns the job into a no-op and leaves the current chunk set
                // in place, unlike the basic job.
                if (tcconfigObject != null)
                {
                    doToolConfigJob(tcconfigObject);
                    _stepData = toolConfigData.StepData;
                }
            });
        }

        protected IStepEditor GetThis()
        {
            // Returns the proxy when one has been assigned, otherwise this instance.
            return (IStepEditor)((IProxyAware)this).Proxy ?? this;
        }

        object IProxyAware.Proxy { get; set; }
    }
}
