namespace RALVANO.IntegrationToolSDK
{
    /// <summary>
    /// Linked property struct represents properties sent as linked field properties
    /// in the request sent to integration services.
    /// </summary>
    public struct LinkedProperty
    {
        /// <summary>
        /// Represents the name of the linked field.
        /// </summary>
        public string Name;

        /// <summary>
        /// Represents the value of the linked field.
        /// </summary>
        public string Value;

        /// <summary>
        /// Represents the string hierarchy path to the object this linked filter property is for.
        /// </summary>
        public string ObjectPath;

        /// <summary>
        /// Overloaded constructor for the struct taking all applicable parameters.
        /// </summary>
        /// <param name="objectPath">Object path describing the object containing the property.</param>
        /// <param name="fieldName"></param>
        /// <param name="fieldValue"></param>
        public LinkedProperty(string objectPath, string fieldName, string fieldValue)
        {
            // Value is null when the request marked the field with xsi:nil="true", and an empty
            // string when it was only left blank.
            Name = fieldName;
            Value = fieldValue;
            ObjectPath = objectPath;
        }
    }
}
