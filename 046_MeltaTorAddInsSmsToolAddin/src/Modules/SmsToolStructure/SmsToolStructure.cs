/*
 * Structure module for the add-in, whose display name follows the owning component's name rather
 * than a fixed string.
 */
using System.Windows.Forms;
using MeltaTor.Shared.Helpers;

namespace MeltaTor.AddIns.SmsToolAddin.Modules.SmsToolStructure
{
  using Shared.Classes;

  public class SmsToolStructure : ModuleBase<SmsToolStructureUI>
  {
    public SmsToolStructure() : base("SMSSTRUCTURE.ROOT", "STRUCTURE.TOOLSPECIFIC", 20,
      "SmsServiceStructure", "send-text-message/configurator/summary.htm")
    {
    }

    public override string DisplayName
    {
      get
      {
        return Component.DisplayName;
      }
    }
  }
}
