/*
 * Wraps a task item collection the same way as the folder collection, returning each item as a
 * TCAPITaskItemThreaded that shares this scheduler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IWCLTCPLib;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Threaded
{
	class TCAPITaskItemsThreaded : ThreadedBase<ITCAPITaskItems>, ITCAPITaskItems
	{
		public TCAPITaskItemsThreaded(ITCAPITaskItems inner, ComThreadScheduler scheduler) : base(inner, scheduler)
		{
		}

		public IEnumerator GetEnumerator() => new EnumeratorThreaded(o => new TCAPITaskItemThreaded((ITCAPITaskItem)o, this.TaskScheduler), this.Inner.GetEnumerator(), this.TaskScheduler);

		public int Count => this.RunFunction(() => this.Inner.Count);

		/// <summary>
		/// Each lookup builds a new wrapper, so two lookups of the same item return different
		/// wrapper objects.
		/// </summary>
		public ITCAPITaskItem this[object Lookup] => this.RunFunction(() => new TCAPITaskItemThreaded(this.Inner[Lookup], this.TaskScheduler));
	}
}
