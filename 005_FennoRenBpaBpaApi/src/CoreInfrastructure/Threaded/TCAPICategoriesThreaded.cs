/*
 * Wraps a category collection so that Count and lookups go through the scheduler, and hands out
 * each category, by index or by enumeration, as a new TCAPICategoryThreaded sharing that
 * scheduler.
 */
using System;
using System.Collections;
using IWCLTCPLib;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Threaded
{
	class TCAPICategoriesThreaded : ThreadedBase<ITCAPICategories>, ITCAPICategories
	{
		public TCAPICategoriesThreaded(ITCAPICategories inner, ComThreadScheduler scheduler) : base(inner, scheduler)
		{
		}

		public IEnumerator GetEnumerator() => new EnumeratorThreaded(o => new TCAPICategoryThreaded((ITCAPICategory)o, this.TaskScheduler), this.Inner.GetEnumerator(), this.TaskScheduler);
		public int Count => this.RunFunction(() => this.Inner.Count);
		public ITCAPICategory this[object Lookup] => this.RunFunction(() => new TCAPICategoryThreaded(this.Inner[Lookup], this.TaskScheduler));
	}
}
