using System.Xml.Schema;


namespace Tool
{
    /// <summary>
    /// Represents a complex property containing several subordinate properties
    /// </summary>
    public class ComplexProperty : SchemaGenObject
    {
        /// <summary>
        /// Passes the owning schema sequence to the base class; no state of its own is added here.
        /// </summary>
        public ComplexProperty(XmlSchemaSequence ownerSequence)
            : base(ownerSequence)
        { }
    }
}
