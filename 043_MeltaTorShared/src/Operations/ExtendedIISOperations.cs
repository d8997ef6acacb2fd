/*
 * Stores the result of one IISHelper probe per method in a matching storage flag. The probes cover
 * web module presence, ASP.NET 4.0 registration or installation for IIS5, 6 or 7, .NET
 * permissions, and IIS 6 management compatibility. Each method carries a
 * CoreDisplayDescriptionAttr with an id and default text, and the extended flow shows progress
 * text looked up by method name.
 */
using MeltaTor.Shared.Attributes;
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Helpers;
using MeltaTor.Shared.Interfaces;

namespace MeltaTor.Shared.Operations
{
    public class ExtendedIISOperations : InternalOperationsBase<IBaseExtendedIISInfoStorage>
    {
        public ExtendedIISOperations(IBaseExtendedIISInfoStorage storage)
            : base(storage)
        {
        }

        [CoreDisplayDescriptionAttr(540, "<Checking if IIS WebModule is installed>")]
        public void CheckIfWebModuleInstalled()
        {
            // Only sets the flag; the extended flow reads it to decide whether any .NET check
            // runs.
            _storage.IsWebServerInstalled = IISHelper.IsWebModuleInstalled();
        }

        [CoreDisplayDescriptionAttr(541, "<Checking if .NET is available in IIS5>")]
        public void CheckIIS5NETAcccessibility()
        {
            _storage.IsIIS5NETAccessible = IISHelper.IsASPNET40RegisteredIIS5();
        }

        [CoreDisplayDescriptionAttr(542, "<Checking if .NET is available in IIS6>")]
        public void CheckIIS6NETAcccessibility()
        {
            _storage.IsIIS6NETAccessible = IISHelper.IsASPNET40RegisteredIIS6();
        }

        [CoreDisplayDescriptionAttr(543, "<Checking if .NET is available in IIS7>")]
        public void CheckIIS7NETAcccessibility()
        {
            // x64Mode is true only for 2012, 2012 R2 and 2016 servers, so 2008 and 2008 R2 pass
            // false. DetectWindowsVersion must already have set these flags before this runs.
            bool x64Mode = _storage.IsWindows2012Svr
                || _storage.IsWindows2012R2Svr
                || _storage.IsWindows2016Svr;

            _storage.IsIIS7NETAccessible = IISHelper.IsASPNET40InstalledIIS7(x64Mode);
        }

        [CoreDisplayDescriptionAttr(544, "<Checking if .NET permissions are set correctly in IIS5>")]
        public void CheckIIS5NETPermissions()
        {
            _storage.AreIIS5NETPermissionsSet = IISHelper.CheckNETPermissionsIIS6();
        }

        [CoreDisplayDescriptionAttr(545, "<Checking if .NET permissions are set correctly in IIS6>")]
        public void CheckIIS6NETPermissions()
        {
            _storage.AreIIS6NETPermissionsSet = IISHelper.CheckNETPermissionsIIS6();
        }

        [CoreDisplayDescriptionAttr(546, "<Checking if .NET permissions are set correctly in IIS7>")]
        public void CheckIIS7NETPermissions()
        {
            _storage.AreIIS7NETPermissionsSet = IISHelper.CheckNET40PermissionsIIS7();
        }

        [CoreDisplayDescriptionAttr(627, "<Checking if IIS 6 compatibility is installed>")]
        public void CheckIIS6Compatibility()
        {
            _storage.IsIIS6ManagementCompatibility = IISHelper.IsIIS6ManagementCompatibility();
        }
    }
}
