/*
 * Stores a folder's permissions as one byte block of fixed-size native structures inside an entry
 * chunk set. The block is read and written through two delegates or, with the second constructor,
 * through a config store entry. ListItems slices the block into structures. Save and Delete read
 * the whole list, change it in memory, and write the whole block back with a matching count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using FennoRen.Bpa.BpaApi.NativeStructures;

namespace FennoRen.Bpa.BpaApi {
    internal class PermissionDataRepository : IPermissionDataRepository {
        private readonly IByteConvertionService _byteConversionService;
        private readonly FolderPerimissionsChunksSetFactory _chunksSetFactory;
        private readonly INativeEntryIdComparer _nativeEntryIdComparer;
        private readonly Func<IEntryChunksSet> _getPermissions;
        private readonly Action<IEntryChunksSet> _setPermissions;


        public PermissionDataRepository(Func<IEntryChunksSet> getPermissions, Action<IEntryChunksSet> setPermissions, IByteConvertionService byteConverter, FolderPerimissionsChunksSetFactory chunksSetFactory, INativeEntryIdComparer nativeEntryIdComparer) {
            _getPermissions = getPermissions;
            _setPermissions = setPermissions;
            _byteConversionService = byteConverter;
            _chunksSetFactory = chunksSetFactory;
            _nativeEntryIdComparer = nativeEntryIdComparer;
        }

        public PermissionDataRepository(IEntryId permissionFolderId, IConfigStore configStore, IByteConvertionService byteConverter, FolderPerimissionsChunksSetFactory chunksSetFactory, INativeEntryIdComparer nativeEntryIdComparer) :
            this(() => configStore.OpenEntry(permissionFolderId),
                (data) => configStore.SaveEntry(permissionFolderId, 0, data), byteConverter, chunksSetFactory, nativeEntryIdComparer) {
        }


        public void Delete(IWENTRYID_DOMAIN userId) {
            // Every entry matching the user is dropped, duplicates included; if the user is
            // missing, the list is written back unchanged.
            var withRemoved = ListItems().Where(p => !_nativeEntryIdComparer.Equals(userId, p.eidUser));
            Save(withRemoved);
        }

        public IEnumerable<FOLDER_PERMISSIONS_DOMAIN> ListItems() {
            var entryChunks = _getPermissions();
            var permissionsChunkList = _chunksSetFactory(entryChunks);
            var bytes = permissionsChunkList.Permissions;

            var itemSize = Marshal.SizeOf(typeof(FOLDER_PERMISSIONS_DOMAIN));

            // Trailing bytes shorter than one structure are ignored: with a 100-byte structure and
            // 250 bytes, two items are yielded.
            var itemsCount = bytes.Length / itemSize;

            for (var i = 0; i < itemsCount; i++) {
                var item = (bytes.Skip(i * itemSize).Take(itemSize)).ToArray();
                var permissionItem = _byteConversionService.ByteArrayToStructure<FOLDER_PERMISSIONS_DOMAIN>(item);
                yield return permissionItem;
            }
        }

        /// <summary>
        /// Only the first entry with the same user is replaced; if none matches, the set is
        /// appended at the end.
        /// </summary>
        public void Save(FOLDER_PERMISSIONS_DOMAIN permissionSet) {
            var asList = ListItems().ToArray();
            var itemWasReplaced = false;

            for (var i = 0; i < asList.Count(); i++) {
                if (_nativeEntryIdComparer.Equals(asList[i].eidUser, permissionSet.eidUser)) {
                    asList[i] = permissionSet;
                    itemWasReplaced = true;
                    break;
                }
            }

            if (!itemWasReplaced)
                asList = asList.Concat(new[] {
                    permissionSet
                }).ToArray();

            Save(asList);
        }

        void Save(IEnumerable<FOLDER_PERMISSIONS_DOMAIN> permissionList) {
            // ToArray forces the list, which may come lazily from ListItems, before the chunk set
            // to be written is fetched.
            var perimissionsChunk = permissionList.SelectMany(s => _byteConversionService.StructureToByteArray(s)).ToArray();

            var entryChunks = _getPermissions();
            var permissionsChunkList = _chunksSetFactory(entryChunks);

            // The change is made through the wrapper, and then the entry chunk set the wrapper was
            // built from goes to the setter.
            permissionsChunkList.Permissions = perimissionsChunk;

            var itemSize = Marshal.SizeOf(typeof(FOLDER_PERMISSIONS_DOMAIN));

            // Count is the number of whole structures in the new block.
            permissionsChunkList.Count = perimissionsChunk.Count() / itemSize;

            _setPermissions(entryChunks);
        }
    }
}
