/*
 * Holds one task item together with the folder path it was found under, which the helper passes
 * with a trailing backslash. The wrapper owns the item. Dispose releases it once and nulls the
 * field, after which TaskName and TaskItem no longer refer to a live object.
 */
using IWCLTCPLib;
using System;
using System.Runtime.InteropServices;

namespace Tool
{
    public class TaskItemWrapper : IDisposable
    {
        private string _folder;
        private ITCAPITaskItem _taskItem;

        public TaskItemWrapper(ITCAPITaskItem taskItem, string folder) {
            _taskItem = taskItem;
            _folder = folder;
        }

        ~TaskItemWrapper() {
            Dispose();
        }

        public void Dispose() {
            if (_taskItem != null) {
                Marshal.ReleaseComObject(_taskItem);
            }
            _taskItem = null;
        }

        public string TaskName {
            get {
                return _taskItem.Name;
            }
        }

        public string Folder {
            get {
                return _folder;
            }
        }

        public ITCAPITaskItem TaskItem {
            get {
                return _taskItem;
            }
        }
    }
}
