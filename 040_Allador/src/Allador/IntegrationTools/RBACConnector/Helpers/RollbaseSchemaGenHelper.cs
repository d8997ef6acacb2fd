/*
 * Extension methods that fill a SchemaGen with properties built from an object definition's field
 * list. The primary key field is found from the definition's pkColumn setting, or else from the
 * column named OBJ_ID. That field's name is passed to the converter along with every field, so
 * each property is built knowing which column is the key. String properties for a download path
 * and an internal supplementary reference can be appended separately.
 */
using System.Linq;

namespace Allador.IntegrationTools.RBACConnector.Helpers
{
    public static class RollbaseSchemaGenHelper
    {
        public const string SupplementaryReference = "SupplementaryReference";

        public static void AddPrimaryIdProperty(this SchemaGen schemaGen, DataObjectDefType dataObjectDefType, ConversionMode conversionMode)
        {
            var idField = GetPrimaryIdField(dataObjectDefType);

            // idField is null when no column matches, and the null-conditional then passes a null
            // key column on instead of throwing.
            var primaryKeyColumn = idField?.fieldName;

            var primaryIdProperties =
                MetadataToPropertyConverter.CreatePropertiesFromField(idField, dataObjectDefType, conversionMode, primaryKeyColumn);

            schemaGen.AddProperties(primaryIdProperties);
        }

        public static void AddPropertiesFromMetadata(this SchemaGen schemaGen, DataObjectDefType dataObjectDefType, ConversionMode conversionMode)
        {
            // Sorting by field name gives the same property order on every run, whatever the order
            // of the definition's fields.
            var orderedProperties = dataObjectDefType.DataFieldDefs.OrderBy(entry => entry.fieldName).ToList();

            var idField = GetPrimaryIdField(dataObjectDefType);
            var primaryKeyColumn = idField?.fieldName;

            foreach (var field in orderedProperties)
            {
                var properties = MetadataToPropertyConverter.CreatePropertiesFromField(field, dataObjectDefType, conversionMode, primaryKeyColumn);
                schemaGen.AddProperties(properties);
            }
        }

        private static DataFieldDefsTypeDataFieldDef GetPrimaryIdField(DataObjectDefType dataObjectDefType)
        {
            DataFieldDefsTypeDataFieldDef idField = null;

            // A set, non-empty pkColumn takes precedence over OBJ_ID. If neither matches a field's
            // column, the result is null.
            if (dataObjectDefType.Props != null && dataObjectDefType.Props.pkColumn != null && !string.IsNullOrEmpty(dataObjectDefType.Props.pkColumn))
            {
                idField = dataObjectDefType.DataFieldDefs.FirstOrDefault(field => field.columnName == dataObjectDefType.Props.pkColumn);
            }
            else
            {
                idField = dataObjectDefType.DataFieldDefs.FirstOrDefault(field => field.columnName == "OBJ_ID");
            }

            return idField;
        }

        public static void AddFileDownloadPathField(this SchemaGen schemaGen)
        {
            schemaGen.AddProperty(new SimpleProperty("FileDownloadPath", "FileDownloadPath", "string"));
        }

        public static void AddSupplementaryReferenceField(this SchemaGen schemaGen)
        {
            // InternalProperty flags this string property as internal, unlike the download path
            // property.
            schemaGen.AddProperty(new SimpleProperty(SupplementaryReference, SupplementaryReference, "string") {InternalProperty = true});
        }
    }
}
