/*
 * Wraps a folder collection so that Count and the indexer go through RunFunction, with the indexer
 * returning a new TCAPITaskFolderThreaded on every lookup.
 */
using System;
using System.Collections;
using IWCLTCPLib;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Threaded
{
	class TCAPITaskFoldersThreaded : ThreadedBase<ITCAPITaskFolders>, ITCAPITaskFolders
	{
		public TCAPITaskFoldersThreaded(ITCAPITaskFolders inner, ComThreadScheduler scheduler) : base(inner, scheduler)
		{
		}

		/// <summary>
		/// The inner enumerator is obtained directly, not through RunFunction, and
		/// EnumeratorThreaded receives a function that wraps each element.
		/// </summary>
		public IEnumerator GetEnumerator() => new EnumeratorThreaded(o =>new TCAPITaskFolderThreaded((ITCAPITaskFolder)o, this.TaskScheduler), this.Inner.GetEnumerator(), this.TaskScheduler);

		public int Count => this.RunFunction(() => this.Inner.Count);

		public ITCAPITaskFolder this[object Lookup] => this.RunFunction(() => new TCAPITaskFolderThreaded(this.Inner[Lookup], this.TaskScheduler));
	}
}
