/*
 * Reads a task's disabled flag from a separate project-scope disable entry stored under the task
 * and copies it into the task chunks.
 */
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
	internal class TaskDisabledReader : ITaskDisabledReader
	{
		private readonly IConfigStore _configStore;

		public TaskDisabledReader(IConfigStore configStore)
		{
			_configStore = configStore;
		}

		public void Read(IEntryId taskEntryId, ITaskChunksSet taskChunksSet)
		{
			IEntryChunksSet disabledChunksSet = null;
			_configStore.ListItemsByParent(taskEntryId, EntryScopeEnum.ESCOPE_PROJECT, EntryType.ETGUID_TASKDISABLE, (eid, chunksSet) =>
			{
				disabledChunksSet = chunksSet;
				return false; // Don't read more, we have what we need
			}).FirstOrDefault();

			// With no such entry or no DSBL chunk, IsDisabled keeps its current value; otherwise
			// any value above zero sets it true and zero sets it false.
			if (disabledChunksSet?.IsChunkPresent("DSBL") == true)
			{
				taskChunksSet.IsDisabled = disabledChunksSet.GetDWORDChunk("DSBL") > 0;
			}
		}
	}
}
