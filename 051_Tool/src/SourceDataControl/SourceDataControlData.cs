/*
 * Holds the General tab's data source choice so it can be copied and checked for changes:
 * CompareTo gives 0 only when another SourceDataControlData has the same type, step source, schema
 * text and variable.
 */
using System;
using RALVANO.StrongTypes;
using Tool.Shared.Classes;
using Tool.Shared.Enums;

namespace Tool.SourceDataControl
{
    /// <summary>
    /// The data source settings of the General tab. CompareTo follows ConfigFormData: 0 when
    /// every setting matches, -1 otherwise.
    /// </summary>
    public class SourceDataControlData : ICloneable, IComparable
    {
        public DataSourceTypeValues DataSourceType = DataSourceTypeValues.NoneSelected;
        public IMappableObject SelectedStepSource;
        public SchemaConfig SchemaConfig;
        public string SourceVariable = string.Empty;

        public object Clone()
        {
            // MemberwiseClone is shallow, so the copy shares the same SelectedStepSource and
            // SchemaConfig objects.
            return MemberwiseClone();
        }

        public int CompareTo(object obj)
        {
            var other = obj as SourceDataControlData;
            if (other == null)
            {
                return -1;
            }

            if (other.DataSourceType != DataSourceType) return -1;
            if (!Equals(other.SelectedStepSource, SelectedStepSource)) return -1;
            // Only the schema text is compared, and a null SchemaConfig on both sides counts as
            // equal.
            if (other.SchemaConfig?.Schema != SchemaConfig?.Schema) return -1;
            if (other.SourceVariable != SourceVariable) return -1;
            return 0;
        }
    }
}
