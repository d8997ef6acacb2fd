namespace MeltaTor.AddIns.SmsToolAddin.Modules.SmsTool
{
  /// <summary>
  /// What the Send Text Message tool summary page reads from the storage.
  /// </summary>
  public interface ISmsToolStorage
  {
    bool IsSendMessageInstalled { get; }

    bool IsSMSConfiguredCorrectly { get; }

    string VersionMSMQ { get; }
  }
}
