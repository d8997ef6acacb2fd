namespace FennoRen.Bpa.BpaApi
{
    internal interface ITksxNativeUser : global::FennoRen.Bpa.BpaApi.INativeUser
    {
    }
}
