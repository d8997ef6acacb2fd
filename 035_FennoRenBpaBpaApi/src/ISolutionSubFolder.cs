/*
 * A folder inside a solution that exposes a check to run before it is moved to another folder.
 */
using FennoRen.Bpa.BpaApi.Scopes.Solutions;
using FennoRen.Bpa.BpaApi;

namespace FennoRen.Bpa.BpaApi
{
    internal interface ISolutionSubFolder : global::FennoRen.Bpa.BpaApi.IFolder
    {
        void VerifyCanMoveTo(IFolder targetFolder);
    }
}
