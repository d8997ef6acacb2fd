using System;
using System.Collections.Generic;
using MeltaTor.Shared.Storages;

namespace MSRSAddIn
{
    /// <summary>
    /// Class that contains all the storage properties related to PreRequisites
    /// </summary>
    public class Storage : BaseInfoStorage, Modules.PreRequisites.IPreRequisitesStorage, Modules.MSRS.IMSRSStorage
    {
        /// <summary>
        /// Default c'tor, initializes default values for display reasons.
        /// </summary>
        public Storage()
        {
            // Starts empty so the UI can bind before detection runs; NonCompatibleSqlClrTypes gets
            // no such default and stays null until something assigns it.
            NonCompatibleReportViewers = new List<string>();
        }

        /// <summary>
        /// Gets whether the ReportViewer action should be visible
        /// </summary>
        public bool DisplayReportViewerAction
        {
            get
            {
                // Install is offered whenever allowed; uninstall is offered only when the runtime
                // was installed with the platform and the 2017 version is present, so a runtime
                // from another source is never offered for removal.
                return (CanInstallReportViewer) ||
                ((CanUninstallReportViewer) &&
                Helpers.PackageHelper.IsReportViewerInstalledWithTc() && Helpers.PackageHelper.IsReportViewer2017Installed())
                ;
            }
        }

        /// <summary>
        /// Gets whether the SQL Clr Types action should be visible
        /// </summary>
        public bool DisplaySqlClrTypesAction
        {
            get
            {
                // Same rule as the ReportViewer action: removal is offered only for the 2017 SQL
                // CLR Types installed with the platform.
                return (CanInstallSqlClrTypes) ||
                ((CanUninstallSqlClrTypes) &&
                Helpers.PackageHelper.IsSqlClrTypesInstalledWithTc() && Helpers.PackageHelper.IsSqlClrTypes2017Installed())
                ;
            }
        }

        /// <summary>
        /// Gets or sets whether a compatible ReportViewer was found
        /// </summary>
        public bool IsCompatibleReportViewerFound { get; set; }

        /// <summary>
        /// Gets if no version of ReportViewer is installed on the machine.
        /// </summary>
        public bool IsNoReportViewerInstalled
        {
            get
            {
                // Mirrors IsReportViewerInstalled, not IsCompatibleReportViewerFound, so an
                // installed but non-compatible viewer still counts as installed.
                return !(IsReportViewerInstalled);
            }
        }

        /// <summary>
        /// Gets prerequisites detection prerequisite description
        /// </summary>
        public string ReportViewerDetectionPrerequsiteDescription
        {
            get
            {
                // Gets the module's prerequisite description
                string prereqStr = LanguageManager.Text(LanguageConstants.IDS_ADDIN_MSRS_PREDESCRIPTION);

                // Adds the not supported OS string is needed
                if (!IsOSSupported)
                {
                    // Two line breaks leave a blank line between the description and the
                    // unsupported-OS note.
                    prereqStr += Environment.NewLine;
                    prereqStr += Environment.NewLine;
                    prereqStr += LanguageManager.Text(LanguageConstants.IDS_RSL_OSNotSupported);
                }

                return prereqStr;
            }
        }
        
        /// <summary
        /// Gets whether the OS is supported
        /// </summary>
        public bool IsValidOS
        {
            get
            {
                // Kernel 6.2 or later excluding plain Windows 8, or 64-bit Windows 8.1. This is a
                // separate rule from IsOSSupported, which the install checks use.
                return ((IsWinKernel62OrGreater && !IsWindows8) || IsWindows81x64);
            }
        }
        /// <summary
        /// Gets whether the SQL CLR Types are already installed
        /// </summary>
        public bool IsSqlClrTypesInstalled { get; set; }

        /// <summary
        /// Gets whether sql clr type needs to be upgraded
        /// </summary>
        public bool SqlClrUpgradeRequired { get; set; }

        /// <summary>
        /// Gets an indicator file to find the component.
        /// </summary>
        public override string IndicatorFile
        {
            get
            {
                // This is the main file used by the MSRS Add In
                return "CLRTools\\Run Microsoft Reporting Services\\iwmsrs.dll";
            }
        }

        /// <summary>
        /// Gets or sets a list of ReportViewer versions found on the machine that are not compatible
        /// </summary>
        public List<string> NonCompatibleReportViewers { get; set; }

        /// <summary>
        /// Gets or sets the .Net Runtime version found on the machine
        /// </summary>
        public string NETRuntimeVersion { get; set; }

        /// <summary>
        /// Gets or sets the SQL CLR Types version found on the machine
        /// </summary>
        public string SqlClrTypesVersion { get; set; }

        /// <summary>
        /// Gets if the module is considered configured or not
        /// </summary>
        public override bool IsConfigured
        {
            get
            {
                // Configured depends only on ReportViewer, matching the module state.
                return IsReportViewerInstalled;
            }
        }

        /// <summary>
        /// Gets whether the ReportViewer is already installed.
        /// </summary>
        public bool IsReportViewerInstalled { get; set; }

        /// <summary>
        /// Gets whether ReportViewer needs to be upgraded
        /// </summary>
        public bool ReportViewerUpgradeRequired { get; set; }

        /// <summary>
        /// Gets whether ReportViewer can be uninstalled
        /// </summary>
        public bool CanUninstallReportViewer
        {
            get
            {
                return IsReportViewerInstalled;
            }
        }

        /// <summary>
        /// Gets whether uninstallation permitted for SQL Clr Types
        /// </summary>
        public bool CanUninstallSqlClrTypes
        {
            get
            {
                return IsSqlClrTypesInstalled;
            }
        }

        /// <summary>
        /// Gets whether installation permitted for ReportViewer
        /// </summary>
        public bool CanInstallReportViewer
        {
            get
            {
                // Install needs all three: not already installed, a Windows version above 2000,
                // and an OS in the supported list.
                return (!IsReportViewerInstalled) && IsAboveWindows2000 && IsOSSupported;
            }
        }

        /// <summary>
        /// Gets whether installation permitted for Sql Clr Types
        /// </summary>
        public bool CanInstallSqlClrTypes
        {
            get
            {
                return (!IsSqlClrTypesInstalled) && IsAboveWindows2000 && IsOSSupported;
            }
        }

        /// <summary>
        /// Gets whether the OS is supported
        /// </summary>
        public bool IsOSSupported
        {
            get
            {
                // Only these named releases are supported; any other version, newer ones included,
                // blocks install and adds the unsupported-OS note.
                return IsWindows7 || IsWindows2008R2Svr || IsWindows81 || IsWindows10 || IsWindows2012Svr
                    || IsWindows2012R2Svr || IsWindows2016Svr;
            }
        }

        /// <summary
        /// Gets whether there is a version of SQL CLR types installed on the machine.
        /// </summary>
        public bool AreSqlClrTypesInstalled { get; set; }

        /// <summary>
        /// Gets whether a compatible Windows Installer 4.5 or above was found
        /// </summary>
        public bool IsWindowsInstaller45OrAboveFound { get; set; }

        /// <summary>
        /// Gets whether a compatible Sql Clr Tpyes version was found on the machine.
        /// </summary>
        public bool IsCompatibleSqlClrTypesFound { get; set; }

        /// <summary>
        /// Gets a value whether there is no version of SQL Clr Types on the machine
        /// </summary>
        public bool IsNoSqlClrTypesInstalled
        {
            get
            {
                return !IsSqlClrTypesInstalled;
            }
        }

        /// <summary>
        /// Gets or sets the list of the Sql Clr Types versions found on the machine, but not compatible with the Add-In
        /// </summary>
        public List<string> NonCompatibleSqlClrTypes { get; set; }

        /// <summary>
        /// Gets whether ReportViewer should be removed when uninstalling the component.
        /// </summary>
        public bool ShouldRemoveReportViewerOnComponentUninstallation { get; set; }

        /// <summary>
        /// Gets whether SQL Clr Types should be removed when uninstalling the component
        /// </summary>
        public bool ShouldRemoveSqlClrTypesOnComponentUninstallation { get; set; }

        /// <summary
        /// Gets the module prerequisites description
        /// </summary>
        public string SqlClrTypesDetectionPrerequisiteDescription
        {
            get
            {
                // Gets the module's prerequisite description
                string prereqStr = LanguageManager.Text(LanguageConstants.IDS_ADDIN_MSRS_SQLCLR_DETECTION);

                // Adds the not supported OS string is needed
                if (!IsOSSupported)
                {
                    prereqStr += Environment.NewLine;
                    prereqStr += Environment.NewLine;
                    prereqStr += LanguageManager.Text(LanguageConstants.IDS_RSL_OSNotSupported);
                }

                return prereqStr;
            }
        }

        /// <summary>
        /// Gets whether the ReportViewer is visible to the UI
        /// </summary>
        public bool IsReportViewerActionVisible
        {
            get
            {
                // Shown when a compatible viewer exists and is marked for removal, or when
                // compatible CLR Types exist but no compatible viewer, so it can be installed.
                return (IsCompatibleReportViewerFound && ShouldRemoveReportViewerOnComponentUninstallation) || (IsCompatibleSqlClrTypesFound && !IsCompatibleReportViewerFound);
            }
        }

        /// <summary>
        /// Gets whether SQL Clr Types is visible to the UI
        /// </summary>
        public bool IsSqlClrTypesActionVisible
        {
            get
            {
                // Shown whenever no compatible CLR Types are found, or when compatible ones exist
                // and are marked for removal.
                return (IsCompatibleSqlClrTypesFound && ShouldRemoveSqlClrTypesOnComponentUninstallation) || !IsCompatibleSqlClrTypesFound;
            }
        }
    }
}
