using System;

namespace Tool.Shared.Classes
{
    /// <summary>
    /// A predefined data source: the schema the input variable's XML follows. Stored in the
    /// SelectedDataSource step field.
    /// </summary>
    [Serializable]
    public class SchemaConfig
    {
        public string Name { get; set; } = string.Empty;

        public string Schema { get; set; } = string.Empty;

        public override string ToString()
        {
            return Name;
        }
    }
}
