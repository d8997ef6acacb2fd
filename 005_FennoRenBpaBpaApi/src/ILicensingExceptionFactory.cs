/*
 * Interface turning a COMException into a licensing exception, with an overload that also takes a
 * key and returns a LicensingKeyException.
 */
using System;
using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi
{
    public interface ILicensingExceptionFactory
    {
        LicensingKeyException New(
            String key,
            COMException error);

        LicensingException New(
            COMException error);
    }
}
