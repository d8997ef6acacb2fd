/*
 * Logs on, walks the whole folder tree depth first, and wraps every task found in folders whose
 * path begins with the configured folder. GetSession opens the session. getFoldersList and
 * RecurseFolder flatten the tree into _folderItems with backslash-joined paths.
 * RetrieveAllTaskEntitiesEx then filters those folders and wraps their contents. GetTaskItem and
 * RetrieveAllTaskEntities each repeat this full logon and walk, and the wrappers they produce stay
 * tracked until Dispose.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Allador.Utils;
using IWCLTCPLib;
using System.Runtime.InteropServices;

namespace Tool
{
    /// <summary>
    /// Logs on to the task server and lists tasks under the configured folder path. Every server
    /// object it touches goes into _unmanagedObjectsList, unless a wrapper owns it, and every
    /// wrapper into _managedObjectsList. Dispose releases both, so returned wrappers are only
    /// usable until then.
    /// </summary>
    public class TaskContentHelper : IDisposable {
        /// <summary>
        /// Pairs the flattened folder list with the root folder's name, so callers get both from
        /// one walk.
        /// </summary>
        private struct FoldersInfo {
            public List<Folders> List;
            public string RootName;
        }

        private String _tasks;
        private String _server;
        private NetworkCredential _credential;
        /// <summary>
        /// Path prefix that RetrieveAllTaskEntitiesEx compares against each folder path plus a
        /// trailing backslash.
        /// </summary>
        private String _folder;
        /// <summary>
        /// Each walk in getFoldersList replaces this list with a new one.
        /// </summary>
        private List<Folders> _folderItems;
        private List<object> _unmanagedObjectsList;
        private List<object> _managedObjectsList;

        public TaskContentHelper(string server, string username, string password, string folder, string tasks) {
            _server = server;
            _credential = new NetworkCredential(username, password);
            _folder = folder;
            _tasks = tasks;

            _unmanagedObjectsList = new List<object>();
            _managedObjectsList = new List<object>();
        }

        ~TaskContentHelper() {
            Dispose();
        }

        /// <summary>
        /// Releases in this order: credential, folder entries, wrappers, then raw server objects.
        /// Afterwards _credential is null, so GetSession can no longer log on. The lists are
        /// cleared, so a second call finds nothing to release again.
        /// </summary>
        public void Dispose() {
            if (_credential != null) {
                _credential.SecurePassword?.Dispose();
                _credential = null;
            }
            if (_folderItems != null) {
                foreach (Folders folder in _folderItems) {
                    folder.Dispose();
                }
                _folderItems.Clear();
            }
            foreach (var item in _managedObjectsList) {
                (item as IDisposable)?.Dispose();
            }
            _managedObjectsList.Clear();
            foreach (var item in _unmanagedObjectsList) {
                Marshal.ReleaseComObject(item);
            }
            _unmanagedObjectsList.Clear();
        }

        /// <summary>
        /// The API object is needed only for the logon, so it is untracked and released at once.
        /// The session stays in _unmanagedObjectsList until the caller or Dispose releases it.
        /// </summary>
        public   ITCAPISession GetSession() {
            ITCAPISession session = null;
            ITCAPI api = null;

            api = new TCAPIClass();
            _unmanagedObjectsList.Add(api);
            session = api.Logon(LOGONTYPE.MWLOGON_TYPE_UI, _server, _credential.UserName, _credential.Password, Type.Missing);
            _unmanagedObjectsList.Add(session);
            _unmanagedObjectsList.Remove(api);
            Marshal.ReleaseComObject(api);
            return session;
        }

        /// <summary>
        /// Depth first, each folder is recorded before its children. The root's path is empty and
        /// each child appends a backslash and its name, so a grandchild reads \A\B. Every folder
        /// and child collection is tracked for release.
        /// </summary>
        private void RecurseFolder(ITCAPITaskFolder folder, string currPath) {
            _unmanagedObjectsList.Add(folder);
            ITCAPITaskFolders folders = folder.ChildFolders;
            _unmanagedObjectsList.Add(folders);

            _folderItems.Add(new Folders(folder, currPath));

            int optionCount = folders.Count;
            int processed = 0;
            for (processed = 0; processed < optionCount; processed++) {
                ITCAPITaskFolder subFolder = folders[processed];
                _unmanagedObjectsList.Add(subFolder);
                RecurseFolder(subFolder, currPath + "\\" + subFolder.Name);
            }
        }

        /// <summary>
        /// Starts a fresh _folderItems and walks only from the folder at index 1 of the top-level
        /// collection.
        /// </summary>
        private FoldersInfo getFoldersList(ITCAPITaskFolders folders) {
            _unmanagedObjectsList.Add(folders);
            _folderItems = new List<Folders>();
            LanguageProvider ldr = new LanguageProvider();
            string TASKS_NODE = ldr.GetStringDefault(1, 421, "<Tasks>");
            // Add foldernames as entries to folders;

            ITCAPITaskFolder root = folders[1];

            RecurseFolder(root, "");
            return new FoldersInfo { List = _folderItems, RootName = root.Name };
        }

        /// <summary>
        /// Linear search that returns the first wrapper whose name from
        /// OperationDescriptor.getObjectName matches exactly, or null when none does.
        /// </summary>
        private TaskItemWrapper getTask(List<TaskItemWrapper> entities, string objectName) {
            foreach (TaskItemWrapper entity in entities) {
                if (OperationDescriptor.getObjectName(entity, _folder).Equals(objectName)) {
                    return entity;
                }
            }
            return null;
        }

        public TaskInfo GetTaskItem(string objectName) {
            var info = RetrieveAllTaskEntitiesEx();
            var entities = info.List;
            TaskItemWrapper entity = getTask(entities, objectName);
            _managedObjectsList.Add(entity);

            // A missing task is reported as a TaskNotFound exception, not as a null result.
            if (entity != null) {
                return new TaskInfo{ Wrapper = entity, RootFolderName = info.RootName };
            } else {
                throw new IntegrationToolException(new IntegrationError {
                    ErrorCode = IntegrationError.Code.TaskNotFound,
                    ErrorMessage = "Task not found",
                    ErrorDescription = "The task selected in the tool can no longer be found",
                    ErrorSource = "ProcessRequest" });
            }
        }

        /// <summary>
        /// The variables collection is tracked here. Each variable is owned by its wrapper instead,
        /// so it is released exactly once, when that wrapper is disposed.
        /// </summary>
        public List<TaskParamWrapper> RetrieveAllParamsEntities (ITCAPITaskItem taskItem) {
            List<TaskParamWrapper> entities = new List<TaskParamWrapper>();

            ITCAPITaskVariables variables= taskItem.Variables; 
            _unmanagedObjectsList.Add(variables);
            int optionCount = variables.Count;
            int processed = 0;

            for (processed = 0; processed < optionCount; processed++) {
                ITCAPITaskVariable variable = variables[processed];
                TaskParamWrapper entity = new TaskParamWrapper(variable);
                _managedObjectsList.Add(entity);
                entities.Add(entity);
            }
            return entities;
        }

        public List<TaskItemWrapper> RetrieveAllTaskEntities() {
            return RetrieveAllTaskEntitiesEx().List;
        }

        public TasksInfo RetrieveAllTaskEntitiesEx(){
            List<TaskItemWrapper> entities = new List<TaskItemWrapper>();
            bool folderfound = false;

            // GetSession already tracks the session, so it is listed twice. rootFolders is also
            // added again inside getFoldersList. The RemoveAll calls below drop every copy before
            // the single explicit release.
            ITCAPISession session = GetSession();
            _unmanagedObjectsList.Add(session);

            ITCAPITaskFolders rootFolders = session.Folders;
            _unmanagedObjectsList.Add(rootFolders);
            FoldersInfo foldersInfo = getFoldersList(rootFolders);
            List<Folders> folders = foldersInfo.List;

            // Retrieve the local working subFolders
            foreach (Folders folder in _folderItems) {
                // The added backslash makes the prefix test match whole path segments. With
                // _folder \Sales\, the paths \Sales and \Sales\East match but \SalesOld does not.
                // The root's path becomes a lone backslash.
                String strFolderName = (folder._path + "\\");
                if (strFolderName.StartsWith(_folder)) {
                    folderfound = true;
                    ITCAPITaskItems taskItems = folder._folder.Contents;
                    _unmanagedObjectsList.Add(taskItems);
                    int optionCount = taskItems.Count;
                    int processed = 0;

                    for (processed = 0; processed < optionCount; processed++) {
                        ITCAPITaskItem taskItem = taskItems[processed];
                        TaskItemWrapper entity = new TaskItemWrapper(taskItem, strFolderName);
                        _managedObjectsList.Add(entity);
                        entities.Add(entity);
                    }
                }
                // The folder is untracked before its entry is disposed, so Dispose does not
                // release it a second time.
                _unmanagedObjectsList.RemoveAll(o => ReferenceEquals(o, folder._folder));
                folder.Dispose();
            }
            folders.Clear();

            _unmanagedObjectsList.RemoveAll(o => ReferenceEquals(o, session));
            _unmanagedObjectsList.RemoveAll(o => ReferenceEquals(o, rootFolders));
            Marshal.ReleaseComObject(session);
            Marshal.ReleaseComObject(rootFolders);
            // The session and root collection are released before this check, so they are freed
            // even when FolderNotFound is thrown.
            if (!folderfound) {
                throw new IntegrationToolException(new IntegrationError {
                    ErrorCode = IntegrationError.Code.FolderNotFound,
                    ErrorMessage = "Folder not found",
                    ErrorDescription = "The folder of the selected task can no longer be found",
                    ErrorSource = "ProcessRequest" });
            }

            return new TasksInfo { List = entities, RootName = foldersInfo.RootName };
        }
    }
}
