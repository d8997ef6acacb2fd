using System;
using System.ComponentModel;

namespace Tool.Shared
{
    /// <summary>
    /// A warning raised while the data source settings are read; the form shows it once loaded.
    /// </summary>
    public class WarningEventArgs : EventArgs
    {
        public WarningEventArgs(string title, string message)
        {
            Title = title;
            Message = message;
        }

        public string Title { get; }

        public string Message { get; }
    }

    /// <summary>
    /// The data source is about to change. Ask says whether the user may be asked to confirm;
    /// Cancel keeps the old source.
    /// </summary>
    public class DataSourceChangedEventArgs : CancelEventArgs
    {
        public DataSourceChangedEventArgs(bool ask)
        {
            Ask = ask;
        }

        public bool Ask { get; }
    }

    /// <summary>
    /// A structure tree item is about to be deleted; Cancel keeps it.
    /// </summary>
    public class DeleteNodeEventArgs : CancelEventArgs
    {
        public DeleteNodeEventArgs(System.Windows.Forms.TreeNode node)
        {
            Node = node;
        }

        public System.Windows.Forms.TreeNode Node { get; }
    }
}
