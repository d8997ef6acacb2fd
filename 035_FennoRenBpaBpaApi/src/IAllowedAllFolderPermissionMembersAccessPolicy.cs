
/*
 * A marker interface that adds no members to the folder permission member access policy.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal interface IAllowedAllFolderPermissionMembersAccessPolicy : global::FennoRen.Bpa.BpaApi.IFolderPermissionsMemberAccessPolicy
    {
    }
}
