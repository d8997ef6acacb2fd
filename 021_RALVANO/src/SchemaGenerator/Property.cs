namespace RALVANO.SchemaGenerator
{
    /// <summary>
    /// Property struct represents an property on an object in the schema representing it.
    /// </summary>
    public struct Property
    {
        /// <summary>
        /// All fields are null on a default instance, and a null Name makes the schema build throw.
        /// </summary>
        private string _propertyName;
        private string _propertyFriendlyName;
        private string _propertyType;
        private string _propertyKey;
        private string _propertyRequired;

        /// <summary>
        /// Overloaded constructor for the struct taking basic parameters.
        /// </summary>
        /// <param name="name">Name of the property,</param>
        /// <param name="friendlyName">Friendly name of the property.</param>
        /// <param name="type">Type of the property.</param>
        public Property(string name, string friendlyName, string type)
        {
            _propertyName = name;
            _propertyFriendlyName = friendlyName;
            _propertyType = type;
            // These defaults mean the short constructor still produces tc:Key and tc:Required
            // attributes with the value "False".
            _propertyKey = "False";
            _propertyRequired = "False";
        }

        /// <summary>
        /// Overloaded constructor for the struct taking all applicable parameters.
        /// </summary>
        /// <param name="name">Name of the property,</param>
        /// <param name="friendlyName">Friendly name of the property.</param>
        /// <param name="type">Type of the property.</param>
        /// <param name="key">This property is key in the schema "True" or "False".</param>
        /// <param name="required">This property is required in the schema "True" or "False"</param>
        public Property(string name, string friendlyName, string type, string key, string required)
        {
            _propertyName = name;
            _propertyFriendlyName = friendlyName;
            _propertyType = type;
            _propertyKey = key;
            _propertyRequired = required;
        }

        /// <summary>
        /// Property representing the name of the property.
        /// </summary>
        public string Name
        {
            get { return _propertyName; }
        }

        /// <summary>
        /// Property representing the friendly name of the property. This is usually the name
        /// from Tridium AX but could also be set the the schema creator.
        /// </summary>
        public string FriendlyName
        {
            get { return _propertyFriendlyName; }
        }

        /// <summary>
        /// Property representing the type of the property the class supports
        /// xs:string
        /// xs:int
        /// xs:boolean
        /// xs:float
        /// </summary>
        public string Type
        {
            // Prefixed with "xs:" when the schema is built, so it should be a bare name such as
            // "int"; a value that already includes "xs:" gives "xs:xs:int".
            get { return _propertyType; }
        }

        /// <summary>
        /// Property representing the property being a schema key or not.
        /// Valid values are "True" or "False"
        /// </summary>
        public string Key
        {
            // An empty string skips writing the attribute, while "False" writes it out.
            get { return _propertyKey; }
        }

        /// <summary>
        /// Property representing if this property need to be set for the object or not.
        /// Valid values are "True" or "False"
        /// </summary>
        public string Required
        {
            // An empty string skips writing the attribute, while "False" writes it out.
            get { return _propertyRequired; }
        }
    }
}
