
namespace FennoRen.Bpa.BpaApi
{
    internal interface IAllowedAllFolderPermissionMembersAccessPolicy
    {
    }
}
