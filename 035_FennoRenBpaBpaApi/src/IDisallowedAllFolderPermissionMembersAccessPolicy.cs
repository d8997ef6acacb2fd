
namespace FennoRen.Bpa.BpaApi
{
    internal interface IDisallowedAllFolderPermissionMembersAccessPolicy
    {
    }
}
