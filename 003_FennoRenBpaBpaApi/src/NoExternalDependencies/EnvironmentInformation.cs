/*
 * Supplies the process's current working directory to the assembly resolver.
 */
using System;

namespace FennoRen.Bpa.BpaApi.NoExternalDependencies
{
    internal class EnvironmentInformation: IEnvironmentInformation
    {
        public string GetWorkingDirectory()
        {
            return Environment.CurrentDirectory;
        }
    }
}
