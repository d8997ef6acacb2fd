/*
 * Empty base binding the structure UI to its component and storage interfaces.
 */
namespace MeltaTor.AddIns.SmsToolAddin.Modules.SmsToolStructure
{
  using Shared.Classes;
  using Shared.Interfaces;

  public class SmsToolStructureUIBase : ModuleUIBase<IConfigurationComponent, ISmsToolStructureStorage>
  {
  }
}
