/*
 * Exposes a task's last-run time and time-zone name, read from the first runtime entry stored
 * under the parent entry in the config store. The entry is looked up on first access and then
 * cached for the object's lifetime. ClearLastRunTime queries the store again and deletes the first
 * entry it finds. When no entry exists, an empty chunk set is wrapped instead.
 */
using FennoRen.Bpa.BpaApi.NativeStores;
using FennoRen.Bpa.BpaApi.NativeStructures;
using FennoRen.Bpa.BpaApi.Scopes.Tasks;
using FennoRen.Bpa.BpaApi.Tasks;
using System;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
   internal class TaskLastRun : ITaskLastRun
   {
      private readonly Lazy<ILastRunChunksSet> _chunksSet;
      private readonly IByteConvertionService _byteConverter;
      private readonly Func<byte[], string> _nativeBytesToTimeZoneInfo;
      private readonly Func<IEntryId> _getParentId;
      private readonly IConfigStore _configStore;

      public TaskLastRun(
         Func<IEntryId> getParentId,
         IConfigStore configStore,
         LastRunChunksSetFactory lastRunChunksSetFactory,
         EmptyChunksSetFactory emptyChunksSetFactory,
         IByteConvertionService byteConverter,
         ITimeZones timeZones)
      {
         _byteConverter = byteConverter;
         _getParentId = getParentId;
         _configStore = configStore;
         // getParentId and the store query run only when Value is first read, not in the
         // constructor.
         _chunksSet = new Lazy<ILastRunChunksSet>(() =>
         {
            var lastRunEntryDataSet = configStore.ListItemsByParent(getParentId(), EntryScopeEnum.AUTO_TASK_LASTRUNTIME, EntryType.ETGUID_RUNTIMES, null).FirstOrDefault();

            if (lastRunEntryDataSet == null)
            {
               return lastRunChunksSetFactory(emptyChunksSetFactory());
            }
            else
            {
               return lastRunChunksSetFactory(lastRunEntryDataSet.Data);
            }
         });

         // Decodes the time-zone chunk bytes as a native TIME_ZONE_INFORMATION structure and
         // returns its standard name. Null or zero-length bytes give null.
         _nativeBytesToTimeZoneInfo = (timeZoneBytes) =>
         {
            var chunkBytes = _chunksSet.Value?.TimeZone;
            if (chunkBytes == null || chunkBytes.Length == 0)
            {
               return null;
            }
            var timeZoneInformation = _byteConverter.ByteArrayToStructure<TIME_ZONE_INFORMATION_DOMAIN>(chunkBytes);
            return timeZoneInformation.StandardName;
         };
      }

      public void ClearLastRunTime()
      {
         // Deletes only the first matching entry. If the chunk set was already loaded, the cached
         // values stay in place after the delete.
         var lastRunEntry = _configStore.ListItemsByParent(_getParentId(), EntryScopeEnum.AUTO_TASK_LASTRUNTIME, EntryType.ETGUID_RUNTIMES, null).FirstOrDefault();

         if (lastRunEntry != null)
         {
            _configStore.DeleteEntry(lastRunEntry.Id);
         }
      }

      public DateTime? LastRunLocal => _chunksSet.Value?.LastRunLocal;

      public string LocalizedTimeZoneName
      {
         get
         {

            var chunkBytes = _chunksSet.Value?.TimeZone;
            if (chunkBytes == null || chunkBytes.Length==0)
            {
               return null;
            }
            var timeZoneInformation = _byteConverter.ByteArrayToStructure<TIME_ZONE_INFORMATION_DOMAIN>(chunkBytes);

            // Returns the standard name of the stored zone, not its daylight name.
            return _nativeBytesToTimeZoneInfo(_chunksSet.Value?.TimeZone);
         }
      }

   }
}
