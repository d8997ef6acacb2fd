/*
 * Manages the set of repositories in the store. Create adds a container entry under the root, plus
 * a permission registration entry beneath it that grants the creator. Delete removes a repository
 * recursively. Enumeration lists every repository; for users who are not system administrators, it
 * keeps only those whose permission entry includes the user. Each surviving item is wrapped
 * through the repository factory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FennoRen.Bpa.BpaApi.NativeServices.Enums;
using IWTYPESLib;

namespace FennoRen.Bpa.BpaApi
{
    internal class RepositoryCollection : IRepositories
    {
        private readonly IRepositoryStore _repositoryStore;
        private readonly RepositoryFactory _repositoryFactory;
        private readonly ICurrentUserProvider _currentUser;
        private readonly IEntryIdFactory _entryIdFactory;

        public RepositoryCollection(
            IRepositoryStore repositoryStore,
            RepositoryFactory repositoryFactory,
            ICurrentUserProvider currentUser,
            IEntryIdFactory entryIdFactory)
        {
            _repositoryStore = repositoryStore;
            _repositoryFactory = repositoryFactory;
            _currentUser = currentUser;
            _entryIdFactory = entryIdFactory;
        }
        public IRepository Create(string name)
        {
            // Both entry ids are allocated up front: a container entry of repository type and a
            // registration entry of permission type.
            var repositoryEntryId = _repositoryStore.CreateEntry(ENTRYTYPE_DOMAIN.ENTRY_CONTAINER, EntryType.ETGUID_REPOSITORY);
            var repositoryPermissionsEntryId = _repositoryStore.CreateEntry(ENTRYTYPE_DOMAIN.ENTRY_REGISTRATION, EntryType.ETGUID_REPOSITORY_PERMISSION);

            var data = new ManagedCData();
            // A single timestamp is used for every time chunk, so the created, modified, reset,
            // TIME and UPDT values all start out equal.
            var currentTime = DateTime.Now;
            var repositoryGuid = Guid.NewGuid();
            var userId = _currentUser.GetCurrentUser().UserId;

            data.AddTextChunk("LKP1", name);
            data.AddEntryIdChunk("RPCR", userId);
            data.AddFileTimeChunk("RPCT", currentTime);
            data.AddGuidChunk("RPGD", repositoryGuid);
            data.AddFileTimeChunk("RPMD", currentTime);
            data.AddEntryIdChunk("RPMU", userId);
            data.AddTextChunk("RPNM", name);
            data.AddFileTimeChunk("RPRS", currentTime);
            data.AddDWORDChunk("RPVR", 5);
            data.AddFileTimeChunk("TIME", currentTime);
            data.AddFileTimeChunk("UPDT", currentTime);

            var permissionsChunks = new ManagedCData();
            // In the permission entry, RPCT holds the number of RPDT user ids (here 1, the
            // creator). GetEnumerator reads this count back to know how many RPDT chunks to read.
            permissionsChunks.AddDWORDChunk("RPCT", 1);
            permissionsChunks.AddEntryIdChunk("RPDT", userId);
            permissionsChunks.AddFileTimeChunk("TIME", currentTime);
            permissionsChunks.AddFileTimeChunk("UPDT", currentTime);

            // The returned repository is built from the in-memory chunk data rather than reread
            // from the store.
            var repositoryIdAndData = new ChunksSetWithId(repositoryEntryId, data);

            // The repository is saved under the root entry before the permission entry that names
            // it as parent.
            _repositoryStore.SaveEntry(
                repositoryEntryId,
                _entryIdFactory.CreateRootEntryId(),
                0,
                data);

            _repositoryStore.SaveEntry(
                repositoryPermissionsEntryId,
                repositoryEntryId,
                0,
                permissionsChunks);

            var repository = _repositoryFactory(repositoryIdAndData);
            return repository;
        }

        public void Delete(IRepository repository)
        {
            // Deletes the repository entry together with its descendants, including the permission
            // entry.
            _repositoryStore.RecursiveDelete(repository.EntryId);
        }

        public IEnumerator<IRepository> GetEnumerator()
        {
            var repositories = _repositoryStore.ListItemsByType(EntryType.ETGUID_REPOSITORY);

            {
                var user = _currentUser.GetCurrentUser().NativeUser;
                // System administrators skip the filter and see every repository.
                if (!user.IsSystemAdministrator)
                {
                    var userNativeEid = _entryIdFactory.CreateTcIwEntryId(user.EntryId);
                    // Where is deferred, so this predicate, with one permission lookup per
                    // repository, runs during the ToList call below.
                    repositories = repositories.Where(e =>
                    {
                        // Find the permissions item for the repository
                        // If it doesn't exist, the repository is not visible
                        var permissions = _repositoryStore.ListItemsByParent(e.Id, EntryScopeEnum.ESCP_RR_PERMISSION, EntryType.ETGUID_REPOSITORY_PERMISSION).FirstOrDefault();
                        // When the permission entry, its RPCT count, or its RPDT ids are missing,
                        // the repository is hidden rather than an error being raised.
                        if (permissions == null)
                        {
                            return false;
                        }

                        // Read the number of permissions
                        int permissionsCount;
                        try
                        {
                            permissionsCount = permissions.Data.GetDWORDChunk("RPCT");
                        }
                        catch (ChunkNotFoundException)
                        {
                            return false;
                        }

                        IWENTRYID_DOMAIN[] userIds;
                        try
                        {
                            // Reads exactly permissionsCount user ids from the RPDT chunks.
                            userIds = permissions.Data.GetEntryIdChunks("RPDT", permissionsCount);
                        }
                        catch (ChunkNotFoundException)
                        {
                            return false;
                        }

                        return userIds.Contains(userNativeEid);

                    });
                }
            }

            // ToList runs the store queries and the permission filter now, at GetEnumerator time.
            // The Select stays deferred, so the factory is called on each MoveNext.
            var items = repositories.ToList()
                .Select(repositoryIdAndData =>
                {
                    var repository = _repositoryFactory(repositoryIdAndData);
                    return repository;
                });

            var enumerator = items.GetEnumerator();

            return enumerator;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
