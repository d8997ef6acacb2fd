/*
 * Adds a settable busy flag and a busy stage text.
 */
namespace BPAClientServices.Interfaces
{
  public interface ISystemItem : ISystemIsBusy
  {
    new bool IsBusy { get; set; }
    string BusyStage { get; set; }
  }
}
