/*
 * Policy that permits changes to every folder permission member, built on one true result with an
 * empty message.
 */
namespace FennoRen.Bpa.BpaApi {
    internal class AllowedAllFolderPermissionMembersAccessPolicy : SingleRuleFolderPermissionMemberAccessPolicy, IAllowedAllFolderPermissionMembersAccessPolicy {
        public AllowedAllFolderPermissionMembersAccessPolicy(PolicyBooleanResultFactory resultFactory) : base(resultFactory(true, string.Empty)) {
        }
    }
}
