/*
 * Interface creating a step connection repository for a provider class GUID.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IStepConnectionRepositoryFactory
    {
        IToolStepConnectionRepository NewConnectionRepository(Guid providerAnyClassGuid);
   }
}
