/*
 * Wraps TCAPI task items, their variable collections and single variables so that each member call
 * runs on the COM thread scheduler through ThreadedBase. Task item, collection and variable
 * objects returned from properties, the indexer or enumeration are wrapped again with the same
 * scheduler. The wrapping happens inside the scheduled job, so the inner property is read on the
 * COM thread. Setters go through RunVoid and block until the inner object has been updated.
 */
using System;
using IWCLTCPLib;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Threaded
{
	class TCAPITaskItemThreaded : ThreadedBase<ITCAPITaskItem>, ITCAPITaskItem
	{
		public TCAPITaskItemThreaded(ITCAPITaskItem inner, ComThreadScheduler scheduler) : base(inner, scheduler) {}

		#region ITCAPITaskItem
		public void Reload(int lReserved)
		{
			RunVoid(() => Inner.Reload(lReserved));
		}
		public void RunSync()
		{
			RunVoid(()=>Inner.RunSync());
		}
		public void RunAsync(int InstanceID)
		{
			RunVoid(()=>Inner.RunAsync(InstanceID));
		}
		public void QueueTask()
		{
			RunVoid(()=>Inner.QueueTask());
		}
		public string Name => RunFunction(() => Inner.Name);
		public int TaskID => RunFunction(() => Inner.TaskID);
		public bool Disabled {
			get => RunFunction(() => Inner.Disabled);
			set => RunVoid(() => Inner.Disabled = value);
		}
		public string TaskOwner => RunFunction(() => Inner.TaskOwner);
		public string Description => RunFunction(() => Inner.Description);
		/// <summary>
		/// A new wrapper is built on each access, so two reads return two distinct wrapper objects.
		/// </summary>
		public ITCAPITaskVariables Variables => RunFunction(() => new TCAPITaskVariablesThreaded(Inner.Variables, TaskScheduler));
		public ITCAPICategories Categories => RunFunction(() => new TCAPICategoriesThreaded(Inner.Categories, TaskScheduler));
		public int LastTaskRunStatus => RunFunction(() => Inner.LastTaskRunStatus);
		#endregion // ITCAPITaskItem
	}
	class TCAPITaskVariablesThreaded : ThreadedBase<ITCAPITaskVariables>, ITCAPITaskVariables, System.Collections.IEnumerable
	{
		public TCAPITaskVariablesThreaded(ITCAPITaskVariables inner, ComThreadScheduler scheduler) : base(inner, scheduler) {}

		#region ITCAPITaskVariables
		public int Count => RunFunction(() => Inner.Count);

		/// <summary>
		/// The lookup key is passed unchanged to the inner indexer. The item it returns is wrapped
		/// before it leaves the COM thread.
		/// </summary>
		public ITCAPITaskVariable this[object Lookup] => RunFunction(() => new TCAPITaskVariableThreaded(Inner[Lookup], TaskScheduler));

		public System.Collections.IEnumerator GetEnumerator()
		{
			// Only the inner enumerator is fetched on the COM thread here. EnumeratorThreaded gets
			// the scheduler and a converter that wraps each item. The converter's cast throws if
			// an item is not an ITCAPITaskVariable.
			return new EnumeratorThreaded(o=> new TCAPITaskVariableThreaded((ITCAPITaskVariable) o, TaskScheduler), RunFunction(() => Inner.GetEnumerator()), TaskScheduler);
		}
		public void Reload()
		{
			RunVoid(() => Inner.Reload());
		}
		public void UpdateStore()
		{
			RunVoid(()=> Inner.UpdateStore());
		}
		#endregion // ITCAPITaskVariables
	}
	class TCAPITaskVariableThreaded : ThreadedBase<ITCAPITaskVariable>, ITCAPITaskVariable
	{
		public TCAPITaskVariableThreaded(ITCAPITaskVariable inner, ComThreadScheduler scheduler) : base(inner, scheduler) { }

		#region ITCAPITaskVariable
		public string Name => RunFunction(() => Inner.Name);
		public string Description => RunFunction(() => Inner.Description);
		public bool Parameter => RunFunction(() => Inner.Parameter);
		public TCAPI_TVT VarType => RunFunction(() => Inner.VarType);
		public int VarFlags => RunFunction(() => Inner.VarFlags);
		public object Value {
			// Values are returned as plain objects, without a threaded wrapper.
			get => RunFunction(() => Inner.Value);
			set => RunVoid(() => Inner.Value = value);
		}
		public object ParameterValue {
			get => RunFunction(() => Inner.ParameterValue);
			set => RunVoid(() => Inner.ParameterValue = value);
		}
		#endregion // ITCAPITaskVariable
	}
}
