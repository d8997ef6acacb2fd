namespace Allador.IntegrationTools.RBACConnector.Helpers
{
    public abstract class RollbaseProperty
    {
        public abstract string Name { get; }
    }

    public class RollbaseField : RollbaseProperty
    {
        private readonly string _fieldName;

        /// <summary>
        /// The only mandatory property for a field, field name is used to uniquely identify it.
        /// </summary>
        /// <param name="fieldName"></param>
        public RollbaseField(string fieldName)
        {
            _fieldName = fieldName;
        }

        public string FieldName { get { return _fieldName; } }
        public string FieldType { get; set; }
        public bool IsKey { get; set; }
        public bool IsRequired { get; set; }
        public bool IsPrimaryKey { get; set; }
        public bool IsColumnMapped { get; set; }
        public bool InternalProperty { get; set; }


        //Rollbase specific values
        public string RollbaseFieldType { get; set; }
        public string RollbaseFieldName { get; set; }
        public string RollbaseFieldPostfix { get; set; }
        public string RollbaseRelatedEntity { get; set; }


        //Equals(), GetHashCode(), and ToString() used for Distinct Linq methods
        public override bool Equals(object obj)
        {
            var item = obj as RollbaseField;
            if (item == null)
                return false;

            return item.FieldName == FieldName;
        }

        public override int GetHashCode()
        {
            return _fieldName.GetHashCode();
        }

        public override string ToString()
        {
            return FieldName;
        }

        public override string Name => FieldName;
    }
}
