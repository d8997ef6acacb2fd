using System.Security;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    ///     Describes one ACL entry.
    /// </summary>
    public interface IFolderPermission
    {
        /// <summary>
        ///     Gets the user that this ACL entry describes.
        /// </summary>
        IUser User { get; }
        /// <summary>
        /// Id of the user that this ACL entry grants rights to.
        /// </summary>
        IEntryId UserId { get; }

            /// <summary>
            /// Full control sits beside the single rights below.
            /// </summary>
            bool IsFullControl { get; set; }
        bool IsVisible { get; set; }
        /// <summary>
        ///     Gets or sets whether folders can be created.
        /// </summary>
        bool CanCreateFolder { get; set; }

        /// <summary>
        ///     Gets or sets whether this user can create tasks.
        /// </summary>
        bool CanCreate { get; set; } //TACL_TASK_CREATE

        /// <summary>
        ///     Gets or sets whether this user can open tasks for editing.
        /// </summary>
        bool CanRead { get; set; } //TACL_TASK_READ

        /// <summary>
        ///     Gets or sets whether this user can execute tasks.
        /// </summary>
        bool CanExecute { get; set; } //TACL_TASK_EXECUTE

        /// <summary>
        ///     Gets or sets whether this user can edit their own tasks.
        /// </summary>
        bool CanEditOwn { get; set; } //TACL_TASK_MANAGE_OWN

        /// <summary>
        ///     Gets or sets whether this user can edit other users' tasks.
        /// </summary>
        bool CanEditAll { get; set; } //TACL_TASK_MANAGE_ALL

        /// <summary>
        ///     Gets or sets whether this user can delete their own tasks.
        /// </summary>
        bool CanDeleteOwn { get; set; } //TACL_TASK_DELETE_OWN

        /// <summary>
        ///     Gets or sets whether tasks that this user has ownership of can be deleted by others.
        /// </summary>
        bool CanDeleteAll { get; set; } //TACL_TASK_DELETE_ALL
        /// <summary>
        /// Save writes the flag changes. Delete removes this ACL entry.
        /// </summary>
        void Save();
        void Delete();
    }
}
