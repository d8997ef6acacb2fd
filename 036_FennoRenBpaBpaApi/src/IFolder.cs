using FennoRen.Bpa.BpaApi.PublicEnums;
using System;
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    ///     Stellt ein Verzeichnisobjekt des Speichers bereit.
    /// </summary>
    public interface IFolder : IEntry, IEntryManager, INamedItem
    {
        /// <summary>
        /// Returns the current folders name.
        /// </summary>
        new string Name { get; set; }
        /// <summary>
        /// Get or sets the folders description.
        /// </summary>
        new string Description { get; set; }
        /// <summary>
        /// Get the folders category in pipe separated format.
        /// </summary>
        string Category { get; }

        /// <summary>
        /// These are the creator and modifier names as cached, not looked up again.
        /// </summary>
        string CreatedByCachedUserName { get; }
        string ModifiedByCachedUserName { get; }
        bool CanImport { get; }
        /// <summary>
        /// Returns the creation timestamp.
        /// </summary>
        DateTimeOffset CreatedAt { get; }
        /// <summary>
        /// Returns the last modification timestamp.
        /// </summary>
        DateTimeOffset ModifiedAt { get; }
        /// <summary>
        /// Manage sub folders
        /// </summary>
        IFolderFolders Folders { get; }
        /// <summary>
        /// Manage tasks of the folder
        /// </summary>
        IFolderTasks Tasks { get; }
        /// <summary>
        /// Manage permissions of the folder
        /// </summary>
        IFolderPermissions Permissions { get; }
        /// <summary>
        /// The create and new methods exist side by side. The parameterless NewEmpty forms take no
        /// name.
        /// </summary>
        IFolder CreateSubFolder(string name);
        IFolder NewEmptyFolder(string name);
        IFolder NewEmptyFolder();
        ITask CreateEmptyTask(string name);
        ITask NewEmptyTask(string name);
        ITask NewEmptyTask();
        IEnumerable<ITask> CopyTasks(IEnumerable<ITask> sourceTasks);
        ITask CopyTask(string targetName, ITask sourceTask);
        /// <summary>
        /// The VerifyCanMove methods below allow a move to be checked before it is done.
        /// </summary>
        void MoveTask(ITask sourceTask);
        void MoveFolderFrom(IFolder sourceFolder);
        void MoveFolderTo(IFolder targetFolder);
        IFolder CopyFolder(string targetName, IFolder sourceFolder);

        /// <summary>
        /// These flags tell a solution root apart from its subfolders.
        /// </summary>
        bool IsSolutionRoot { get; }
        bool IsSolutionSubFolder { get; }
        ITaskSetExporter NewTaskSetExporter();
        void VerifyCanMoveTo(IFolder targetFolder);
        void VerifyCanMoveFrom(IFolder sourceFolder);
        void VerifyCanMoveTaskFrom(ITask task);
    }
}
