/*
 * Turns per-permission policy results into guard methods. Each of the ten RaiseIf methods reads
 * the matching abstract result and throws a SecurityException carrying its message when the result
 * is false. Subclasses supply only the ten results, and callers check a change by calling that
 * permission's guard before making it.
 */
using System.Security;

namespace FennoRen.Bpa.BpaApi {
    internal abstract class FolderPermissionMemberAccessPolicyBase : IFolderPermissionsMemberAccessPolicy {
        /// <summary>
        /// The property names here differ from the guard names; for example,
        /// IsChangingFullControlAllowed backs RaiseIfChangingIsFullControlNotAllowed.
        /// </summary>
        public abstract IPolicyBooleanResult IsChangingFullControlAllowed { get; }
        public abstract IPolicyBooleanResult IsChangingIsVisibleAllowed { get; }
        public abstract IPolicyBooleanResult IsChangingCanCreateFolderAllowed { get; }
        public abstract IPolicyBooleanResult IsChangingCanCreateAllowed { get; }
        public abstract IPolicyBooleanResult IsChangingCanReadAllowed { get; }
        public abstract IPolicyBooleanResult IsChangingCanExecuteAllowed { get; }
        public abstract IPolicyBooleanResult IsChangingCanEditOwnAllowed { get; }
        public abstract IPolicyBooleanResult IsChangingCanEditAllAllowed { get; }
        public abstract IPolicyBooleanResult IsChangingCanDeleteOwnAllowed { get; }
        public abstract IPolicyBooleanResult IsChangingCanDeleteAllAllowed { get; }

        /// <summary>
        /// Each guard reads its property at call time, so a subclass can return a different result
        /// on every call.
        /// </summary>
        public void RaiseIfChangingIsFullControlNotAllowed() {
            RaiseIfRequired(IsChangingFullControlAllowed);
        }
        public void RaiseIfChangingIsVisibleNotAllowed() {
            RaiseIfRequired(IsChangingIsVisibleAllowed);
        }
        public void RaiseIfChangingCanCreateFolderNotAllowed() {
            RaiseIfRequired(IsChangingCanCreateFolderAllowed);
        }
        public void RaiseIfChangingCanCreateNotAllowed() {
            RaiseIfRequired(IsChangingCanCreateAllowed);
        }
        public void RaiseIfChangingCanReadNotAllowed() {
            RaiseIfRequired(IsChangingCanReadAllowed);
        }
        public void RaiseIfChangingCanExecuteNotAllowed() {
            RaiseIfRequired(IsChangingCanExecuteAllowed);
        }
        public void RaiseIfChangingCanEditOwnNotAllowed() {
            RaiseIfRequired(IsChangingCanEditOwnAllowed);
        }
        public void RaiseIfChangingCanEditAllNotAllowed() {
            RaiseIfRequired(IsChangingCanEditAllAllowed);
        }
        public void RaiseIfChangingCanDeleteOwnNotAllowed() {
            RaiseIfRequired(IsChangingCanDeleteOwnAllowed);
        }
        public void RaiseIfChangingCanDeleteAllNotAllowed() {
            RaiseIfRequired(IsChangingCanDeleteAllAllowed);
        }

        /// <summary>
        /// Only Result decides: a true result returns silently whatever its message, and a false
        /// one throws even when the message is empty.
        /// </summary>
        void RaiseIfRequired(IPolicyBooleanResult res) {
            if (false == res.Result) throw new SecurityException(res.Message);
        }
    }
}
