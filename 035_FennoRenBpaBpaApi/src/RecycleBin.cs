/*
 * Moves tasks into a repository-backed recycle bin and lists its contents, turning each repository
 * entry into a task object through the factory. Each enumeration queries the repository again.
 */
using FennoRen.Bpa.BpaApi.Domain.Scopes.RecycleBin;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
internal class RecycleBin : IRecycleBin
{
    private readonly IRecycleBinRepository _repository;
    private readonly RecycleBinTaskFactory _taskFactory;

    public RecycleBin(IRecycleBinRepository repository, RecycleBinTaskFactory taskFactory)
    {
        _repository = repository;
        _taskFactory = taskFactory;
    }

    public void Empty()
    {
        // ToList takes a snapshot first, so deleting items does not change the sequence being
        // iterated.
        foreach (var recycleBinTask in this.ToList())
        {
            recycleBinTask.Delete();
        }
    }

    public IRecycleBinTask Recycle(ITask task)
    {
        // The task is disabled before it is recycled.
        task.Disable();
        var entryInfo = _repository.Recycle(task.EntryId);
        var recycleBinTask = _taskFactory(entryInfo);
        return recycleBinTask;
    }

    public IEnumerator<IRecycleBinTask> GetEnumerator()
    {
        var tasks = _repository.ListItems().Select(e => _taskFactory(e));
        return tasks.GetEnumerator();
    }
    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
}
