using FennoRen.Bpa.BpaApi.EventProviders;
using FennoRen.Bpa.BpaApi.Providers.SessionProvider;
using FennoRen.Bpa.BpaApi.TksxStorage;

namespace FennoRen.Bpa.BpaApi
{
    internal interface ITksxUser : global::FennoRen.Bpa.BpaApi.IUser
    {
        IEntryId UserId { get; }
        string Name { get; }
        bool IsDefaultAdministrator { get; }
        INativeUser NativeUser { get; }
    }
}
