namespace MeltaTor.Shared.Enums
{
    /// <summary>
    /// State a module shows in the wizard tree. The add-ins use different names for the same
    /// meaning: the "good" ones are Configured, OK, Finished, Checked and STATE_MET.
    /// </summary>
    public enum ModuleStateEnum
    {
        Default,
        NotConfigured,
        Configured,
        OK,
        NotFinished,
        Finished,
        Checked,
        Warning,
        STATE_MET,
        STATE_UNMET
    }

    /// <summary>How the host starts the components (command line of the Configurator).</summary>
    public enum ComponentInitMode
    {
        Normal,
        Upgrade,
        AfterUpgrade,
        Uninstall,
        Maintenance
    }

    /// <summary>Image on the action button of a PreRequisite row.</summary>
    public enum ActionButtonImagesEnum
    {
        None,
        Install,
        Config
    }

    /// <summary>wProductType of OSVERSIONINFOEX.</summary>
    public enum WindowsProductType : byte
    {
        Workstation = 1,
        DomainController = 2,
        Server = 3
    }
}
