/*
 * Module for the tool summary page, shown under a fixed display name.
 */
using System.Windows.Forms;
using MeltaTor.Shared.Helpers;
namespace MeltaTor.AddIns.SmsToolAddin.Modules.SmsTool
{
  using Shared.Classes;

  public class SmsTool : ModuleBase<SmsToolUI>
  {
    /// <summary>
    /// Its second argument is the same string that SmsToolStructure passes as its first.
    /// </summary>
    public SmsTool() : base("SMSTOOL.ROOT", "SMSSTRUCTURE.ROOT", 3, "Send Text Message Agent", "send-text-message/configurator/tool-summary.htm")
    {
    }

    public override string DisplayName
    {
      get
      {
        return "Send Text Message Tool";
      }
    }
  }
}
