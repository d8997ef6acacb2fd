using MeltaTor.Shared.Classes;

namespace MeltaTor.AddIns.SmsToolAddin.Modules.PreRequisites
{
  /// <summary>
  /// Non-generic class so the Windows Forms designer can host the derived page.
  /// </summary>
  public class PreRequisitesUIBase : BasePreRequisitesModuleUI<SmsComponent, IPreRequisitesStorage>
  {
  }
}
