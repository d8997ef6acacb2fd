/*
 * Declares factory delegates for connection repositories and licensing: repositories from a tool
 * path and provider GUID, from a types directory, or around a managed or native repository, a
 * scope guard pairing an allowed GUID with an inner repository, a license key from a native
 * license entry, and a licensing exception from a COMException.
 */
using System;
using RALVANO.StrongTypes.BpaApi;

namespace FennoRen.Bpa.BpaApi
{
    internal delegate IItsdkBasedStepConnectionRepository ItsdkBasedConnectionRepositoryFactory( string toolPath, Guid providerGlobalClassGuid);

    internal delegate IItsdkBasedMemoryConnectionRepository ItsdkBasedMemoryConnectionRepositoryFactory(string tcTypesDir);

    internal delegate ILicenseKey LicenseKeyFactory(LICENSEENTRY licenseEntry);

    internal delegate LicensingException LicensingExceptionImplFactory(System.Runtime.InteropServices.COMException ex);

    internal delegate IManagedStepConnectionRepository ManagedStepConnectionRepositoryFactory(IManagedToolStepConnectionRepository ralvanoManagedToolStepConnectionRepository, string toolPath);

    internal delegate INativeStepConnectionRepository NativeStepConnectionRepositoryFactory(INativeToolStepConnectionRepository ralvanoNativeToolStepConnectionRepository);

    internal delegate IStepConnectionRepositoryScopeGuard StepConnectionRepositoryScopeGuardFactory(Guid allowedScopeAnyGuid, IToolStepConnectionRepository inner);
}
