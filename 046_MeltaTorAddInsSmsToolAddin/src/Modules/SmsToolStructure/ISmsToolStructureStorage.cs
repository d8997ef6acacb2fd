namespace MeltaTor.AddIns.SmsToolAddin.Modules.SmsToolStructure
{
  /// <summary>
  /// What the add-in's summary page reads from the storage.
  /// </summary>
  public interface ISmsToolStructureStorage
  {
    bool IsInstalled { get; }

    bool ArePreRequisitesMet { get; }
  }
}
