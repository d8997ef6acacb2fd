/*
 * Builds task objects from chunk sets. Raw entry chunk sets are wrapped in task chunk sets and
 * passed to the disabled-state reader. A limited task is created when a "_SEC" chunk is present,
 * and a regular task otherwise.
 */
using FennoRen.Bpa.BpaApi.NativeStores;
using System;

namespace FennoRen.Bpa.BpaApi
{
   internal class SpecializedTaskFactory : ITaskFactory
   {
      private readonly TaskChunksSetFactory _taskChunksSetFactory;
      private readonly TaskFactory _taskFactory;
      private readonly LimitedTaskFactory _limitedTaskFactory;
      private readonly Func<IEntryChunksSet> _chunksSetFactory;
      private readonly IConfigStore _configStore;
      private readonly ITaskDisabledReader _taskDisabledReader;

      public SpecializedTaskFactory(
         TaskChunksSetFactory taskChunksSetFactory,
         Func<IEntryChunksSet> chunksSetFactory,
         TaskFactory taskFactory,
         LimitedTaskFactory limitedTaskFactory,
         IConfigStore configStore,
         IEntryIdFactory entryIdFactory,
         ITaskDisabledReader taskDisabledReader)
      {
         _taskChunksSetFactory = taskChunksSetFactory;
         _taskFactory = taskFactory;
         _chunksSetFactory = chunksSetFactory;
         _limitedTaskFactory = limitedTaskFactory;
         _configStore = configStore;
         _taskDisabledReader = taskDisabledReader;
      }

      /// <summary>
      /// New tasks get a freshly created chunk set and a null edge id. They skip the disabled-state
      /// read and the "_SEC" check, so they always come from the regular task factory.
      /// </summary>
      public ITask CreateNewTask(IEntryId folderId, string name)
      {
         var taskChunksSet = _taskChunksSetFactory(_chunksSetFactory());
         return _taskFactory(null, taskChunksSet);
      }

      public ITask CreateTask(IStoreEdgeId taskEdgeId, IEntryChunksSet chunksSet)
      {
         var taskChunksSet = _taskChunksSetFactory(chunksSet);
         return CreateTask(taskEdgeId, taskChunksSet);
      }

      public ITask CreateTask(IStoreEdgeId taskEdgeId, ITaskChunksSet taskChunksSet)
      {
         // Runs before the factory choice, so either kind of task is built from a chunk set that
         // has already been passed to the disabled reader.
         _taskDisabledReader.Read(taskEdgeId.EntryId, taskChunksSet);

         if (taskChunksSet.InnerChunksSet.IsChunkPresent("_SEC"))
         {
            // The limited factory receives only the entry id, not the whole edge id.
            return _limitedTaskFactory(taskEdgeId.EntryId, taskChunksSet);
         }
         else
         {
            return _taskFactory(taskEdgeId, taskChunksSet);
         }
      }
   }
}
