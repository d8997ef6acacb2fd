/*
 * Folder permission policy that answers all ten change checks with one shared result, so every
 * guard in the base either passes or throws the same SecurityException message. The allowed and
 * disallowed policies build on it: one passes a true result with an empty message, the other a
 * false result with the given message.
 */
namespace FennoRen.Bpa.BpaApi {

    internal class SingleRuleFolderPermissionMemberAccessPolicy : FolderPermissionMemberAccessPolicyBase {
        private readonly IPolicyBooleanResult _result;

        public SingleRuleFolderPermissionMemberAccessPolicy(IPolicyBooleanResult result) {
            _result = result;
        }

        public override IPolicyBooleanResult IsChangingFullControlAllowed => _result;
        public override IPolicyBooleanResult IsChangingIsVisibleAllowed => _result;
        public override IPolicyBooleanResult IsChangingCanCreateFolderAllowed => _result;
        public override IPolicyBooleanResult IsChangingCanCreateAllowed => _result;
        public override IPolicyBooleanResult IsChangingCanReadAllowed => _result;
        public override IPolicyBooleanResult IsChangingCanExecuteAllowed => _result;
        public override IPolicyBooleanResult IsChangingCanEditOwnAllowed => _result;
        public override IPolicyBooleanResult IsChangingCanEditAllAllowed => _result;
        public override IPolicyBooleanResult IsChangingCanDeleteOwnAllowed => _result;
        public override IPolicyBooleanResult IsChangingCanDeleteAllAllowed => _result;
    }
}
