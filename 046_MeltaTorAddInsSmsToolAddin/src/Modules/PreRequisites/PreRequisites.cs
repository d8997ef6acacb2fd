using MeltaTor.Shared.Classes;

namespace MeltaTor.AddIns.SmsToolAddin.Modules.PreRequisites
{
  /// <summary>
  /// Prerequisites of the Send Text Message tool (host name, MSMQ features), under the tool node.
  /// </summary>
  public class PreRequisites : BasePreRequisitesModule<PreRequisitesUISMSTool, Storage>
  {
    public PreRequisites()
      : base("SMSTOOL.PREREQUISITES", "SMSTOOL.ROOT", 1, "send-text-message/configurator/prerequisites.htm")
    {
    }
  }
}
