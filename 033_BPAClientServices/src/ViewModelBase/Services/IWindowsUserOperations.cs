/*
 * Checks whether a given username is a valid Windows user.
 */
using System.DirectoryServices.AccountManagement;

namespace BPAClientServices.ViewModelBase.Services
{
    public interface IWindowsUserOperations
    {
        bool IsValidUser(string username);
    }
}
