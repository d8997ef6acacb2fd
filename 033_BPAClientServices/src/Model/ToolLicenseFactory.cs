/*
 * Delegate that builds a ToolLicense from a callback that supplies an ILicenseKey.
 */
using FennoRen.Bpa.BpaApi;
using System;

namespace BPAClientServices.Model
{
    public delegate ToolLicense ToolLicenseFactory(Func<FennoRen.Bpa.BpaApi.ILicenseKey> getLicenseKey);
}
