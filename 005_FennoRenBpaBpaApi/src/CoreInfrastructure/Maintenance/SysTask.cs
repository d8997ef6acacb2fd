namespace FennoRen.Bpa.BpaApi
{
    /// <summary>System task commands for IClientConnector.DoSysTask; the number is chosen here.</summary>
    internal static class SysTask
    {
        public const uint DoSysMigrateTasksDatabase = 1;
    }
}
