namespace MeltaTor.AddIns.SmsToolAddin.Modules.PreRequisites
{
  /// <summary>
  /// The flags the prerequisites page binds.
  /// </summary>
  public interface IPreRequisitesStorage
  {
    bool HostNameTooLong { get; }

    bool HostNameValid { get; }

    bool RequiresMSMQServiceInstallation { get; }

    bool RequiresMSMQHTTPInstallation { get; }

    bool RequiresMSMQTriggersInstallation { get; }
  }
}
