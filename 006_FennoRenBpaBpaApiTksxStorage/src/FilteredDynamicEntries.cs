/*
 * Wraps a dynamic entry store and passes every call through unchanged except CreateEntry. That
 * method first checks whether the scope and type pair may be created through this API. A
 * disallowed pair throws ArgumentException naming the scope and type, and the wrapped store is
 * never asked for an ID.
 */
using FennoRen.Bpa.SolutionAccelerator.Infrastructure.ConfigEntry.Models;
using System;
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal class FilteredDynamicEntries : IFilteredDynamicEntries
    {
        private readonly IDynamicEntries _dynamicEntries;

        public FilteredDynamicEntries(IDynamicEntries dynamicEntries)
        {
            _dynamicEntries = dynamicEntries;
        }
        public void DeleteEntryTree(IEntryId entryId)
        {
            _dynamicEntries.DeleteEntryTree(entryId);
        }

        public IEnumerator<ITksxEntryLazyData> GetEnumerator()
        {
            return _dynamicEntries.GetEnumerator();
        }

        public void SaveEntry(IEntryId entryId, IEntryId parentId, uint dwUserData, byte[] entryData)
        {
            _dynamicEntries.SaveEntry(entryId, parentId, dwUserData, entryData);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEntryId CreateEntry(EntryScopeEnum entryScope, Guid entryType)
        {
            // A pair passes in three ways: TaskDefinition with the task or disabled-task type,
            // FolderDefinition with the folder type, or any type in a scope from the two switches
            // below. For example, TaskDefinition with the folder type matches none of these and is
            // rejected, while Counter with Guid.Empty passes.
            bool IsAPICreateable()
            {
                if (entryScope == EntryScopeEnum.TaskDefinition && (entryType == EntryType.ETGUID_TASK || entryType == EntryType.ETGUID_TASKDISABLE))
                {
                    return true;
                }
                if (entryScope == EntryScopeEnum.FolderDefinition && entryType == EntryType.ETGUID_FOLDER)
                {
                    return true;
                }

                // Every entry type is accepted in these scopes.
                switch (entryScope)
                {
                    case EntryScopeEnum.TaskLibrary:
                    case EntryScopeEnum.TaskDefinitionLibrary:
                    case EntryScopeEnum.Definition:
                    case EntryScopeEnum.Counter:
                    case EntryScopeEnum.TaskDefinitionE:
                    case EntryScopeEnum.LogDefinition:
                        return true;
                }

                // These scopes also accept every type, and splitting them over two switches does
                // not change the result.
                switch (entryScope)
                {
                    case EntryScopeEnum.TaskOutputData:
                    case EntryScopeEnum.TksxLimited:
                    case EntryScopeEnum.SystemLimited:
                    case EntryScopeEnum.TvDBaseFile:
                        return true;
                }
                return false;

            }

            if (IsAPICreateable())
            {
                return _dynamicEntries.CreateEntry(entryScope, entryType);
            }

            throw new ArgumentException($"Tksx CreateEntry does not support the following entries: Scope={entryScope}, Type={entryType}");
        }

        public void Close()
        {
            _dynamicEntries.Close();
        }

        public void Flush()
        {
            _dynamicEntries.Flush();
        }

        public IEnumerable<ITksxEntryLazyData> ListByParent(IEntryId parentId)
        {
            return _dynamicEntries.ListByParent(parentId);
        }

        public IEnumerable<ITksxEntryLazyData> ListFromEntry(IEntryId entryId)
        {
            return _dynamicEntries.ListFromEntry(entryId);
        }

        public IEnumerable<ITksxEntryLazyData> ListByAncestor(IEntryId rootId)
        {
            return _dynamicEntries.ListByAncestor(rootId);
        }
    }
}
