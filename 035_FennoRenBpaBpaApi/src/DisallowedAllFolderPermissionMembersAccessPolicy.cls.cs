/*
 * Policy that refuses changes to every folder permission member, sharing one false result whose
 * message is the given text.
 */
namespace FennoRen.Bpa.BpaApi {
    internal class DisallowedAllFolderPermissionMembersAccessPolicy : SingleRuleFolderPermissionMemberAccessPolicy, IDisallowedAllFolderPermissionMembersAccessPolicy {
        public DisallowedAllFolderPermissionMembersAccessPolicy(string message, PolicyBooleanResultFactory resultFactory) : base(resultFactory(false, message)) {
        }
    }
}
