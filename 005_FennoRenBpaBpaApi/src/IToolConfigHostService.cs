/*
 * Interface running a configuration job for a type GUID, handing the job either config services or
 * import/export services.
 */
using IWTYPESLib;
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IToolConfigHostService
    {
        void DoConfigJob(Guid type, Action<IAPConfigServices> configJob);

        void DoConfigJob(Guid type, Action<IAPImportExportServices> configJob);
    }
}
