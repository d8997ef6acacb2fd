/*
 * Reads the session's folder and task tree, connection definitions, variables, formulas, functions
 * and repositories, and wraps each one in an export item bound to the given ExportContext. Each
 * getter reads one session property, and a SecurityException on that read gives an empty list
 * instead of an error. Repository items are built once and kept in _repositories. Each task item's
 * RepositoriesCheckRequested handler selects or clears matching entries in that cached list, so
 * checking a task changes the same repository objects that GetRepositories returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Model
{
    public class ExportedItems
    {
        private readonly IBpaSession _session;
        /// <summary>
        /// Filled by the first GetRepositories call that reads the session without a
        /// SecurityException. It stays null after a failed read, so the next call tries again.
        /// </summary>
        private List<ExportedRepositoryItem> _repositories;

        public ExportedItems(IBpaSession session)
        {
            _session = session;
        }

        public List<ExportedTaskItem> GetFoldersAndTasks(ExportContext context)
        {
            // Builds one folder node, adding its tasks first and then its subfolders, and recurses
            // depth first. The root call produces a MainExportedTaskItem; every deeper folder
            // becomes a plain ExportedFolderItem.
            ExportedTaskItem Recur(IFolder folder, bool root)
            {
                //Stop recursion
                if (folder == null) return null;
                // The cast gives both branches of the conditional the common type
                // ExportedFolderItem.
                var folderItem = root ? (ExportedFolderItem) new MainExportedTaskItem(context) : new ExportedFolderItem(context);
                folderItem.BpaItem = folder;
                folderItem.Name = folder.Name;
                folderItem.IsFolder = true;
                folderItem.Id = new EntryID(folder.EntryId);
                folderItem.Children = new System.Collections.ObjectModel.ObservableCollection<ExportedItem>();

                foreach (var task in folder.Tasks)
                {
                    // Enabled comes from one lock lookup per task and is true only when the
                    // session reports the task unlocked.
                    var child = new ExportedTaskItem(context)
                    {
                        IsTask = true,
                        Enabled = CheckProtectionLockInfo(task.EntryId),
                        BpaItem = task,
                        Name = task.Name,
                        Id = new EntryID(task.EntryId),
                        Parent = folderItem
                    };

                    // When the task asks for its repositories to be checked, every cached
                    // repository whose Type, Id and Scope match an entry of args.Repositories is
                    // set to args.Selected. If repositories have not been read yet, the first such
                    // event loads them.
                    child.RepositoriesCheckRequested += delegate(object sender, CheckRepositoriesArgs args)
                    {
                        var correspondingRepositoies = GetRepositories(context).Where(e => CheckIdCollection(args.Repositories, e.Id));
                        foreach (var correspondingReposity in correspondingRepositoies)
                        {
                            correspondingReposity.SetSelected(args.Selected);
                        }
                    };

                    folderItem.Children.Add(child);
                }

                foreach (var childFolder in folder.Folders)
                {
                    var childFoldersItem = Recur(childFolder, false);
                    // Recur returns null only for a null folder, so null subfolder entries are
                    // skipped.
                    if (childFoldersItem == null) continue;
                    childFoldersItem.Parent = folderItem;
                    folderItem.Children.Add(childFoldersItem);
                }
                return folderItem;
            }

            // The try covers the whole recursion. A SecurityException from any folder, task or
            // lock read discards the entire tree and returns an empty list.
            try
            {
                var root = _session.RootFolder;
                return new List<ExportedTaskItem> {Recur(root, true)};
            }
            catch (System.Security.SecurityException)
            {
                //fail silently
                return new List<ExportedTaskItem>();
            }
        }

        public List<ConnectionTypeItem> GetConnections(ExportContext context)
        {
            // Asks the connection store for all connections under one provider's global CLSID,
            // passed as the Guid's default hyphenated string. It yields one ConnectionItem per
            // XDocument, each carrying its extracted display name.
            IEnumerable<ConnectionItem> GetConnectionsRecur(IGlobalConnectionXmls connData,Guid guid)
            {
                var connections = connData.All(new[] {guid.ToString()});
                foreach (var connection in connections)
                {
                    yield return new ConnectionItem(context)
                    {
                        DisplayName = GetConnectionDisplayName(connection),
                        Connection = connection
                    };
                }
            }

            var result = new List<ConnectionTypeItem>();
            // These reads are outside the try, so a failure here reaches the caller.
            var provider = _session.ToolConnectionXmls;
            var providers = provider.ConnectionXmlProviderInfos;
            foreach (var conn in providers)
            {
                // The ObservableCollection constructor enumerates the lazy iterator at once, so an
                // error while fetching one type's connections is caught here. That type is logged
                // and left out, and the remaining types are still added.
                try
                {
                    result.Add(new ConnectionTypeItem(context)
                    {
                        DisplayName = conn.DisplayName,
                        GlobalCLSID = conn.RelatedProviderGlobalCLSID,
                        ConfigCLSID = conn.RelatedProviderConfigCLSID,
                        Children = new System.Collections.ObjectModel.ObservableCollection<ExportedItem>(GetConnectionsRecur(_session.ToolConnectionXmls, conn.RelatedProviderGlobalCLSID))
                    });
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError($"Failed to read a connection type - {ex}");
                }
            }


            return result;
        }

        public List<ExportedVariableItem> GetVariables(ExportContext context)
        {
            var result = new List<ExportedVariableItem>();
            IGlobalVariables variables;
            try
            {
                variables = _session.Variables;
            }
            catch (System.Security.SecurityException)
            {
                //fail silently
                return result;
            }
            // Only the property read is guarded; an exception while enumerating the variables
            // propagates to the caller.
            foreach (var variable in variables)
            {
                result.Add(new ExportedVariableItem(context)
                {
                    BpaItem = variable,
                    Name = variable.Name,
                    Id = new EntryID(variable.EntryId)
                });
            }
            return result;
        }

        /// <summary>
        /// Uses the same pattern as GetVariables, applied to the session's formulas.
        /// </summary>
        public List<ExportedFormulaItem> GetFormulas(ExportContext context)
        {
            var result = new List<ExportedFormulaItem>();
            IGlobalFormulas variables;
            try
            {
                variables = _session.Formulas;
            }
            catch (System.Security.SecurityException)
            {
                //fail silently
                return result;
            }
            foreach (var variable in variables)
            {
                result.Add(new ExportedFormulaItem(context)
                {
                    BpaItem = variable,
                    Name = variable.Name,
                    Id = new EntryID(variable.EntryId)
                });
            }
            return result;
        }

        /// <summary>
        /// Uses the same pattern as GetVariables, applied to the session's functions.
        /// </summary>
        public List<ExportedFunctionItem> GetFunctions(ExportContext context)
        {
            var result = new List<ExportedFunctionItem>();
            IGlobalFunctions variables;
            try
            {
                variables = _session.Functions;
            }
            catch (System.Security.SecurityException)
            {
                //fail silently
                return result;
            }
            foreach (var variable in variables)
            {
                result.Add(new ExportedFunctionItem(context)
                {
                    BpaItem = variable,
                    Name = variable.Name,
                    Id = new EntryID(variable.EntryId)
                });
            }
            return result;
        }

        public List<ExportedRepositoryItem> GetRepositories(ExportContext context)
        {
            // Once cached, later calls return the same list and item objects whatever context is
            // passed. The items therefore keep the context of the first successful call.
            if (_repositories == null)
            {
                var result = new List<ExportedRepositoryItem>();
                IRepositories repositories;
                try
                {
                    repositories = _session.Repositories;
                }
                catch (System.Security.SecurityException)
                {
                    //fail silently
                    return result;
                }
                // A null collection is cached as an empty list.
                if (repositories != null)
                {
                    foreach (var repository in repositories)
                    {
                        result.Add(new ExportedRepositoryItem(context)
                        {
                            BpaItem = repository,
                            Name = repository.Name,
                            Id = new EntryID(repository.EntryId)
                        });
                    }
                }
                _repositories = result;
            }

            return _repositories;
        }

        private bool CheckProtectionLockInfo(IEntryId id)
        {
            return !_session.Locks.GetLockInfo(id).IsLocked;
        }

        /// <summary>
        /// Scans the ids in order and returns true at the first one that matches entryId on Type,
        /// Id and Scope together. An empty ids collection gives false.
        /// </summary>
        private static bool CheckIdCollection(IEnumerable<IEntryId> ids, IEntryId entryId)
        {
            foreach (var id in ids)
            {
                if (id.Type == entryId.Type && id.Id == entryId.Id && entryId.Scope == id.Scope)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Try to find an element called 'DisplayName' and use its value
        /// otherwise return 'Connection'
        /// </summary>
        /// <param name="connection">the connection xml to parse</param>
        /// <returns>the computed display name</returns>
        private static string GetConnectionDisplayName(XDocument connection)
        {
            // Matches on local name only, so a DisplayName element in any XML namespace counts.
            // The first one in document order wins, and Value joins all the text inside it.
            var node = connection.Descendants().FirstOrDefault(d => d.Name.LocalName == "DisplayName");
            return node == null ? "Connection" : node.Value;
        }
    }
}
