/*
 * Abstraction supplying the current working directory to the resolver.
 */
namespace FennoRen.Bpa.BpaApi.NoExternalDependencies
{
    internal interface IEnvironmentInformation
    {
        string GetWorkingDirectory();
    }
}
