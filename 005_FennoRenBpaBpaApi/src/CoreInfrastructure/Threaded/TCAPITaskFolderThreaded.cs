/*
 * Wraps one task folder so that its name, child folders, contents and categories are read through
 * RunFunction; each child collection comes back in a new threaded wrapper sharing the same
 * scheduler.
 */
using IWCLTCPLib;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Threaded
{
	class TCAPITaskFolderThreaded : ThreadedBase<ITCAPITaskFolder>, ITCAPITaskFolder
	{
		public TCAPITaskFolderThreaded(ITCAPITaskFolder inner, ComThreadScheduler scheduler) : base(inner, scheduler)
		{
		}

		public string Name => this.RunFunction(() => this.Inner.Name);

		public ITCAPITaskFolders ChildFolders => this.RunFunction(() => new TCAPITaskFoldersThreaded(this.Inner.ChildFolders, this.TaskScheduler));

		public ITCAPITaskItems Contents => this.RunFunction(() => new TCAPITaskItemsThreaded(this.Inner.Contents, this.TaskScheduler));

		public ITCAPICategories Categories => this.RunFunction(() => new TCAPICategoriesThreaded(this.Inner.Categories, this.TaskScheduler));
	}
}
