using Tool.Shared.Classes;

namespace Tool.Shared.Helpers
{
    /// <summary>
    /// Gives the schema of a predefined data source as text. The source may hold an XSD or an
    /// example XML document; for the latter the schema is inferred.
    /// </summary>
    public class SchemaFormatter
    {
        private readonly SchemaConfig _schemaConfig;

        public SchemaFormatter(SchemaConfig schemaConfig)
        {
            _schemaConfig = schemaConfig;
        }

        public string GetFormattedSchemaString()
        {
            if (string.IsNullOrEmpty(_schemaConfig?.Schema))
            {
                return string.Empty;
            }

            return DtlHelper.SchemaToString(DtlHelper.GetSchemaFromString(_schemaConfig.Schema));
        }
    }
}
