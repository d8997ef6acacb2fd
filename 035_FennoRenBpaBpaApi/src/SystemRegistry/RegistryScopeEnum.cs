namespace FennoRen.Bpa.BpaApi.SystemRegistry
{
  /// <summary>
  /// Registry hive to open.
  /// </summary>
  public enum RegistryScopeEnum
  {
    ClassesRoot,
    CurrentUser,
    LocalMachine,
        // The names other callers use.
        Machine = LocalMachine,
    }
}
