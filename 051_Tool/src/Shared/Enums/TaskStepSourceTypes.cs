namespace Tool.Shared.Enums
{
    /// <summary>
    /// Where the runtime takes its input from, worked out from the stored data source type and the
    /// type of the object mapped to InputData.
    /// </summary>
    public enum TaskStepSourceTypes
    {
        None = 0,
        XmlDataSource = 1,
        Recordset = 2,
        Variable = 3
    }
}
