using System;
using MeltaTor.Shared.Helpers;
using MeltaTor.Shared.Interfaces;
using MeltaTor.Shared.Operations;

namespace MeltaTor.Shared.Classes
{
    /// <summary>
    /// Root of every component flow. A derived flow overrides FlowImpl, calls the base first with
    /// progressObject.ProgressObjectForSubflow() and then switches on storage.Event. This level
    /// fills the OS flags and the indicator file flag for every event, so each flow above it can
    /// rely on them.
    /// </summary>
    public class OperationFlowBase<TStorage> : IOperationFlow where TStorage : IBaseInfoStorage
    {
        /// <summary>Function name passed to FlowsCount for a whole run of the flow.</summary>
        public const string FNC_RUN = "FlowImpl";

        private Type _flowImplStackLimit = typeof(object);

        public IComponentHost Host { get; set; }

        /// <summary>
        /// Flow type at which the chain of base FlowImpl calls stops (that type and the types
        /// below it are not run). Object means the whole chain runs.
        /// </summary>
        public Type FlowImplStackLimit
        {
            get { return _flowImplStackLimit; }
            set { _flowImplStackLimit = value ?? typeof(object); }
        }

        /// <summary>Number of flow levels that report progress for a run; this level is one.</summary>
        public virtual uint FlowsCount(string functionName, string eventName)
        {
            return 1;
        }

        public virtual void FlowImpl(TStorage storage, IProgressObject progressObject)
        {
            BaseOperations baseOperations = new BaseOperations(storage);

            progressObject.UpdateProgress(baseOperations.GetDisplayDescription(nameof(BaseOperations.DetectWindowsVersion)), 30);
            baseOperations.DetectWindowsVersion();

            progressObject.UpdateProgress(baseOperations.GetDisplayDescription(nameof(BaseOperations.IndicatorFile)), 70);
            baseOperations.IndicatorFile();

            progressObject.UpdateProgress(string.Empty, 100);
        }

        void IOperationFlow.Run(IBaseInfoStorage storage, IProgressObject progressObject)
        {
            TraceHelper.Debug($"{GetType().FullName}: running event {storage.Event}");
            FlowImpl((TStorage)storage, progressObject);
        }
    }

    /// <summary>
    /// Base of the classes holding a flow's single steps; each step carries a DisplayDescriptionAttr
    /// whose text the flow shows as progress.
    /// </summary>
    public class InternalOperationsBase<TStorage>
    {
        protected TStorage _storage;

        public InternalOperationsBase(TStorage storage)
        {
            _storage = storage;
        }

        public string GetDisplayDescription(string operationName)
        {
            return new LanguageHelper(GetType()).GetDisplayDescription(operationName);
        }
    }
}
