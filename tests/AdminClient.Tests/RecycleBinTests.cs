using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BPAClientServices.Interfaces;
using BPAClientServices.Model.Containers;
using FennoRen.Bpa.BpaApi;
using Xunit;
using Task = System.Threading.Tasks.Task;

/// <summary>
/// The recycle bin of the task tree: recycled tasks are listed newest first, emptying the
/// bin clears it. API calls go through the task processor, here one that runs them at once.
/// </summary>
public class RecycleBinTests
{
    private class Now : ITaskProcessor
    {
        public Task Process(Task t)
        {
            t.RunSynchronously();
            return t;
        }

        public Task Execute(Action cb) => Process(new Task(cb));
    }

    private class RecycledTask : IRecycleBinTask
    {
        public string Name { get; set; }
        public IEntryId TaskID => null;
        public DateTime DeletedOn { get; set; }
        public string Path => "\\Sales";
        public void Restore(IFolder target) => throw new NotSupportedException();
        public void Delete() => throw new NotSupportedException();
    }

    private class Bin : IRecycleBin
    {
        public readonly List<IRecycleBinTask> Tasks = new List<IRecycleBinTask>();
        public IEnumerator<IRecycleBinTask> GetEnumerator() => Tasks.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public IRecycleBinTask Recycle(ITask task) => throw new NotSupportedException();
        public void Empty() => Tasks.Clear();
    }

    [Fact]
    public void RecycledTasks_AreListedNewestFirst_AndEmptyingClearsThem()
    {
        var bin = new Bin();
        bin.Tasks.Add(new RecycledTask { Name = "Old", DeletedOn = new DateTime(2024, 1, 1) });
        bin.Tasks.Add(new RecycledTask { Name = "New", DeletedOn = new DateTime(2025, 1, 1) });
        var container = new ContainerRecycleBin(bin, new Now(), null);

        container.Refresh().Wait();
        Assert.Equal(new[] { "New", "Old" }, container.ChildItems.Select(t => t.DisplayName));
        Assert.True(container.HasItems);

        container.Empty().Wait();
        Assert.Empty(bin.Tasks);
        Assert.False(container.HasItems);
    }
}
