/*
 * Shared state for the component, its flows and its modules. The flows write the three Requires
 * flags, and every installed status and prerequisite check is derived from them on read. Feature
 * names and prerequisite lists change on 2008 and 2008 R2.
 */
namespace MeltaTor.AddIns.SmsToolAddin
{
  using Modules.SmsTool;
  using Modules.PreRequisites;
  using Modules.SmsToolStructure;
  using Shared.Helpers;
  using Shared.Storages;
  using System.Collections.Generic;
  using System.IO;

  public class Storage : BaseInfoStorage, ISmsToolStorage, IPreRequisitesStorage, ISmsToolStructureStorage
  {
    #region Implementation of BaseStorageBase

    /// <summary>
    /// File name checked by the base class for IndicatorFileExists.
    /// </summary>
    public override string IndicatorFile
    {
      get { return "iwsmsap.dll"; }
    }

    bool test;

    public string VersionMSMQ { get; set; }

    public bool IsSMSConfiguredCorrectly { get; set; }

    public bool RequiresMSMQServiceInstallation { get; set; }

    public bool RequiresMSMQHTTPInstallation { get; set; }

    public bool RequiresMSMQTriggersInstallation { get; set; }

    /// <summary>
    /// True only when none of the three features needs installation.
    /// </summary>
    public bool MSMQFullyInstalled
    {
      get
      {
        return !RequiresMSMQServiceInstallation &&
            !RequiresMSMQHTTPInstallation &&
            !RequiresMSMQTriggersInstallation;
      }
    }

    public bool HostNameTooLong { get; set; }

    /// <summary>
    /// True when the first host label is at most 15 characters.
    /// </summary>
    public bool HostNameValid { get { return !HostNameTooLong; } }

    public bool IsMSMQServiceInstalled
    {
      // Getters invert the matching Requires flag.
      get { return !RequiresMSMQServiceInstallation; }
      set { test = value;}
    }
    public bool IsMSMQHTTPInstalled
    {
      get { return !RequiresMSMQHTTPInstallation; }
      set { test = value; }
    }
    public bool IsMSMQTriggersInstalled
    {
      get { return !RequiresMSMQTriggersInstallation; }
      set { test = value; }
    }
    /// <summary>
    /// Needs all three MSMQ features and a valid host name; any single missing feature fails it.
    /// </summary>
    public override bool ArePreRequisitesMet
    {
      get
      {
        return MSMQFullyInstalled && HostNameValid;
      }
    }

    public string MSMQServerFeature
    {
      get
      {
        // The returned name is "MSMQ-Server" on 2008 and 2008 R2 and "MSMQ-SERVER" on other
        // versions.
        if (IsWindows2008Svr || IsWindows2008R2Svr)
          return "MSMQ-Server"; // 2008, 2008 R2
        return "MSMQ-SERVER";
      }
    }

    public string MSMQHTTPFeature
    {
      get
      {
        return "MSMQ-HTTP";
      }
    }

    public List<string> MSMQHTTPFeaturePrerequisitesFor2k8
    {
      get
      {
        // Builds a new list on each read; it ends with MSMQ-Server, so enabling HTTP on 2008 also
        // enables the server feature.
        return new List<string>()
          {
            "IIS-StaticContent",
            "IIS-DirectoryBrowsing",
            "IIS-HttpErrors",
            "IIS-HttpRedirect",
            "IIS-HttpLogging",
            "IIS-LoggingLibraries",
            "IIS-RequestMonitor",
            "IIS-HttpTracing",
            "IIS-HttpCompressionStatic",
            "IIS-ManagementConsole",
            "IIS-Metabase",
            "IIS-IIS6ManagementCompatibility",
            "MSMQ-Server"
          };
      }
    }

    public string MSMQTriggersFeature
    {
      get
      {
        // The triggers name follows the same version-based casing as MSMQServerFeature.
        if (IsWindows2008Svr || IsWindows2008R2Svr)
          return "MSMQ-Triggers"; // 2008, 2008 R2
        return "MSMQ-TRIGGERS";
      }
    }

    public List<string> MSMQTriggersFeaturePrerequisitesFor2k8
    {
      get
      {
        // A single prerequisite: triggers need the server feature.
        return new List<string>()
          {
            "MSMQ-Server"
          };
      }
    }

    /// <summary>
    /// The refresh flow sets this from MSMQFullyInstalled.
    /// </summary>
    public bool IsSendMessageInstalled { get; set; }

    public override bool IsInstalled
    {
      get
      {
        // Requires both the indicator file and iwtsksvr.exe under TaskCentreHelper.InstallPath.
        return IndicatorFileExists && IsTCServerInstalled;
      }
    }

    private bool IsTCServerInstalled
    {
      get { return File.Exists(Path.Combine(TaskCentreHelper.InstallPath, @"iwtsksvr.exe")); }
    }
    #endregion
  }
}
