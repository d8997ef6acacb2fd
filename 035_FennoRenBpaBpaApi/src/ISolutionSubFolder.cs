using FennoRen.Bpa.BpaApi.Scopes.Solutions;
using FennoRen.Bpa.BpaApi;

namespace FennoRen.Bpa.BpaApi
{
    internal interface ISolutionSubFolder
    {
        void VerifyCanMoveTo(IFolder targetFolder);
    }
}
