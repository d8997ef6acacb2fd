namespace FennoRen.Bpa.BpaApi.SystemRegistry
{
  /// <summary>
  /// Registry hive to open.
  /// </summary>
  public enum RegistryScopeEnum
  {
    ClassesRoot,
    CurrentUser,
    LocalMachine
  }
}
