/*
 * Creates, configures, finds and removes an IIS web application and keeps its site name in the
 * registry. Every IIS call uses the IIS7 helper when IsIIS7Installed is true and the IIS5/6 helper
 * otherwise. Create, save and configure use UISelectedWebSite, while destroy, existence and
 * location use WebSite, which GetRegistrationData reads back from the registry value that
 * SaveWebSite writes. DestroyApp deletes the folder held in Location, so GetApplicationLocation
 * has to fill Location first.
 */
using System;
using MeltaTor.Shared.Attributes;
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.ExceptionClasses;
using MeltaTor.Shared.Helpers;
using MeltaTor.Shared.Interfaces;

namespace MeltaTor.Shared.Operations
{
    public class WebModuleOperations : InternalOperationsBase<IBaseWebApplicationStorage>
    {
        public WebModuleOperations(IBaseWebApplicationStorage storage)
            : base(storage)
        {
        }

        [CoreDisplayDescriptionAttr(550, "<Creating Web Application>")]
        public void CreateApp()
        {
            // A false flag covers IIS5, IIS6 and also the case where no IIS was detected; all of
            // these go to the IIS5/6 helper.
            if(_storage.IsIIS7Installed)
            {
                IISHelper.CreateApplicationIIS7(_storage.UISelectedWebSite, _storage.ApplicationName);
            }
            else
            {
                // Only the IIS5/6 path sets the default document at creation; for IIS7,
                // SetAppConfig sets it afterwards.
                IISHelper.CreateApplicationIIS5Or6(_storage.UISelectedWebSite, _storage.ApplicationName, _storage.DefaultDocumentName);
            }
        }

        [CoreDisplayDescriptionAttr(599, "<Saving Web Site of Web Application>")]
        public void SaveWebSite()
        {
            TaskCentreHelper.SetRegValue(_storage.RegistryValueNameForWebSite, _storage.UISelectedWebSite);
        }

        [CoreDisplayDescriptionAttr(600, "<Removing Web Site of Web Application>")]
        public void RemoveWebSite()
        {
            TaskCentreHelper.RemoveRegValue(_storage.RegistryValueNameForWebSite);
        }

        /// <summary>
        /// Shares id 600 with RemoveWebSite but removes the physical-path value that
        /// GetPreSR3RegistrationData reads.
        /// </summary>
        [CoreDisplayDescriptionAttr(600, "<Removing Web Site of Web Application>")]
        public void RemoveOldWebSitePath()
        {
            TaskCentreHelper.RemoveRegValue(_storage.RegistryValueNameForPhysicalPath);
        }

        [CoreDisplayDescriptionAttr(602, "<Configuring Web Application...>")]
        public void SetAppConfig()
        {
            if(_storage.IsIIS7Installed)
            {
                IISHelper.SetupApplicationDefaultDocument(_storage.UISelectedWebSite, _storage.ApplicationName, _storage.DefaultDocumentName);
            }
        }

        [CoreDisplayDescriptionAttr(551, "<Destroying Web application>")]
        public void DestroyApp()
        {
            // The arrows mark the ends of each value, so empty or space-padded names show up in
            // the trace.
            TraceHelper.Debug($"WebSite: ->{_storage.WebSite}<- ApplicationName: ->{_storage.ApplicationName}<-");
            if (_storage.IsIIS7Installed)
            {
                IISHelper.DestroyApplicationIIS7(_storage.WebSite, _storage.ApplicationName);
            }
            else
            {
                IISHelper.DestroyApplicationIIS5Or6(_storage.WebSite, _storage.ApplicationName);
            }
            // This runs only after the IIS application is gone. If removing the folder fails, the
            // error is traced and rethrown as CannotRemoveDirectoryException carrying the path,
            // and the IIS removal is not undone.
            string TempDirLocation = _storage.Location;
            try
            {
                WindowsHelper.RemoveFolder(TempDirLocation);
            }
            catch (Exception ex)
            {
                TraceHelper.Error(ex.ToString());
                throw new CannotRemoveDirectoryException(ex, TempDirLocation);
            }
        }

        [CoreDisplayDescriptionAttr(563, "<Checking if the application exists>")]
        public void CheckAppExistence()
        {
            if (_storage.IsIIS7Installed)
            {
                _storage.ApplicationExists = IISHelper.ApplicationExistsIIS7(_storage.WebSite, _storage.ApplicationName);
            }
            else
            {
                _storage.ApplicationExists = IISHelper.ApplicationExistsIIS5Or6(_storage.WebSite, _storage.ApplicationName);
            }
        }

        [CoreDisplayDescriptionAttr(564, "<Getting the application location")]
        public void GetApplicationLocation()
        {
            if (_storage.IsIIS7Installed)
            {
                _storage.Location = IISHelper.GetApplicationPhysicalPathIIS7(_storage.WebSite, _storage.ApplicationName);
            }
            else
            {
                _storage.Location = IISHelper.GetApplicationPhysicalPath(_storage.WebSite, _storage.ApplicationName);
            }
        }

        [CoreDisplayDescriptionAttr(565, "<Getting registration data>")]
        public void GetPreSR3RegistrationData()
        {
            string _applicationPhysicalPath = TaskCentreHelper.GetRegString(_storage.RegistryValueNameForPhysicalPath, "");

            // An empty or missing registry value (the default is empty) skips the IIS lookup and
            // sets OldWebSite to an empty string.
            if (!String.IsNullOrEmpty(_applicationPhysicalPath))
            {
                if (_storage.IsIIS7Installed)
                {
                    _storage.OldWebSite = IISHelper.GetSiteForAppPhysicalPathIIS7(_applicationPhysicalPath, _storage.ApplicationName);
                }
                else
                {
                    _storage.OldWebSite = IISHelper.GetSiteForAppPhysicalPathIIS5orIIS6(_applicationPhysicalPath, _storage.ApplicationName);
                }
            }
            else
            {
            	_storage.OldWebSite = "";
            }
        }

        [CoreDisplayDescriptionAttr(565, "<Getting registration data>")]
        public void GetRegistrationData()
        {
            // WebSite becomes an empty string when the registry value is absent, and the destroy,
            // existence and location calls then use that empty site name.
            _storage.WebSite = TaskCentreHelper.GetRegString(_storage.RegistryValueNameForWebSite, "");
        }

        [CoreDisplayDescriptionAttr(568, "<Getting web sites>")]
        public void GetWebSites()
        {
            // The condition is the same IIS7 flag that create and destroy use, so the site list
            // matches the IIS version that was checked.
            if (_storage.IsIIS7Installed)
            {
                _storage.WebSites = IISHelper.GetSitesIIS7();
            }
            else
            {
                _storage.WebSites = IISHelper.GetSitesIIS5or6();
            }
        }
    }
}
