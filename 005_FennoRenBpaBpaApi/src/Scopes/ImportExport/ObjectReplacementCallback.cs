/*
 * Builds the callback that the native importer calls with its table of contents, so that entries
 * already present in the target are resolved before import. Entries are wrapped as native headers.
 * Those marked Exists get a default action by type and are then passed to an optional mapping
 * handler, which may change the actions or set cancelImport. The chosen actions are written back
 * into the native array by position, and global-variable-value entries that are not imported
 * follow their parent's choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi.Scopes.ImportExport
{
    internal class ObjectReplacementCallback : IObjectReplacementCallback
    {
        public ObjectReplacementCallback(  
            ImportItemMappingHandler importItemMappingHandler, 
            TableOfContentImportItemHeaderFactory nativeExportItemFactory,
            ImportItemHeaderFactory importItemFactory)
        {
            Callback = (TableOfContentExportEntryHeader[] entries, ref bool cancelImport) =>
            {
                var updatesFound = new List<Tuple<INativeExportItemHeader, int>>();
                // Positions in systemEntries match positions in entries, which lets the later
                // loops write back by index.
                var systemEntries = entries.Select(e => nativeExportItemFactory(e.Id, e.ParentId, (ExportEntryType)e.Type, e.Name, (ExportEntryUserSelection)e.EntryUserSel)).ToArray();
                var globalVariableVals = new List<int>();

                for(int ix = 0; ix < systemEntries.Length; ix++)
                {
                    var e = systemEntries[ix];
                    // Each Exists entry is recorded together with its index so that its final
                    // action can be copied back to the same native entry.
                    if (e.ImportAction == ExportEntryUserSelection.Exists) {
                        updatesFound.Add(new Tuple<INativeExportItemHeader, int>(e, ix));
                    }
                    if (e.ImportAction == ExportEntryUserSelection.Do_Not_Import && e.Type == ExportEntryType.GlobalVariableVals)
                    {
                        globalVariableVals.Add(ix);
                    }
                }

                // Select is deferred, so the loop below and the mapping handler each get fresh
                // wrappers from importItemFactory. Their ImportAction changes last only because
                // wrappers such as ImportItemHeader write into the shared native headers in
                // updatesFound.
                var updatesWithCallbacks = updatesFound.Select(i => importItemFactory(i.Item1));

                foreach (IImportItemHeader update in updatesWithCallbacks)
                {
                    // Types not listed here keep the action the native importer gave them.
                    switch (update.Type)
                    {
                        case ImportItemType.GlobalProcessType:
                        case ImportItemType.GlobalRoleType:
                        case ImportItemType.GlobalTableType:
                        case ImportItemType.ProcessType:
                        case ImportItemType.TransactionSet:
                            update.ImportAction = ImportItemUserSelection.Rename;
                            break;

                        case ImportItemType.CrossReference:
                        case ImportItemType.GlobalCrossReference:
                        case ImportItemType.ObjectTypeMapping:
                            update.ImportAction = ImportItemUserSelection.Skip;
                            break;
                    }
                }

                // Runs after the defaults are set, so the handler sees them and can override them.
                importItemMappingHandler?.Invoke(updatesWithCallbacks, ref cancelImport);

                foreach (var update in updatesFound)
                {
                    // Copies each final action, including any handler override, back into the
                    // native entry at the recorded index.
                    entries[update.Item2].EntryUserSel = (int)update.Item1.ImportAction;
                }

                foreach(var gblVar in globalVariableVals)
                {
                    var parentId = entries[gblVar].ParentId;
                    // ParentId is used directly as an index into entries. For example, an entry
                    // with ParentId 3 copies entries[3].EntryUserSel. Because this runs after the
                    // write-back, it copies the parent's final choice.
                    entries[gblVar].EntryUserSel = entries[parentId].EntryUserSel;                
                }
            };
        }

        public TableOfContentExportEntryHeaderMappingDelegate Callback { get; }
    }
}
