namespace Tool.Shared.Enums
{
    /// <summary>
    /// The data source chosen on the General tab; stored in the DataSourceType step field.
    /// </summary>
    public enum DataSourceTypeValues
    {
        /// <summary>No data source: the transformation runs on its constants alone.</summary>
        NoDataSource = 0,
        /// <summary>A recordset or XML output of an earlier step.</summary>
        TaskStepSource = 1,
        /// <summary>A predefined schema; the data comes from the SourceVariable text.</summary>
        CustomSchemaSource = 2,
        /// <summary>No choice has been made yet.</summary>
        NoneSelected = 3
    }
}
