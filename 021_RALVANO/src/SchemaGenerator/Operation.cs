namespace RALVANO.SchemaGenerator
{
    /// <summary>
    /// Operation struct represents an operation specifying if the object supports a certain operation. Operations SHOULD have
    /// a unique name.
    /// </summary>
    public struct Operation
    {
        private string _name;
        private string _friendlyName;
        private string _filterSettings;
        private string _filterConditions;

        /// <summary>
        /// The default struct constructor leaves every field null; a null FilterSettings or
        /// FilterConditions makes the saved attribute empty.
        /// </summary>
        public Operation(string name, string friendlyName, string filterSettings, string filterConditions)
        {
            _name = name;
            _friendlyName = friendlyName;
            _filterSettings = filterSettings;
            _filterConditions = filterConditions;
        }

        /// <summary>
        /// Sets the name of the operation.
        /// </summary>
        public string Name
        {
            // Being a struct, Operations returns copies, so a value set on a list element taken
            // from SchemaObject.Operations does not change the stored operation.
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Set the the friendly name of the operation. Friendly name can be left blank.
        /// </summary>
        public string FriendlyName
        {
            get { return _friendlyName; }
            set { _friendlyName = value; }
        }

        /// <summary>
        /// Setting filter settings state if the available object from this schema supports no filtering, an error to no filtering perform
        /// the operation, only the listed (FilterConditions) filtering options or any filtering conditions with this operation.
        /// Valid combinations are:
        /// 
        /// "NoFiltersAllowed"
        /// "NoFiltersErrorIfNone"
        /// "ListedOptionsOnly"
        /// "NoFiltersErrorIfNone;ListedOptionsOnly"
        /// 
        /// The two latter alternatives work together with the FilterCondition attribute. The semicolon signify that the filtering conditions
        /// are required for the object to perform the operation.
        /// </summary>
        public string FilterSettings
        {
            // Written out unchanged as an attribute; no check is made against the listed
            // combinations.
            get { return _filterSettings; }
            set { _filterSettings = value; }
        }

        /// <summary>
        /// Set valid conditions for filtering together with the 'FilterSettings' attribute. For combinations to the 'FilterSettings'
        /// attribute, see the attribute description.
        /// 
        /// Valid value: "Option1;Option2;Option3"
        /// </summary>
        public string FilterConditions
        {
            // Written out unchanged as an attribute; no check is made against FilterSettings.
            get { return _filterConditions; }
            set { _filterConditions = value; }
        }
    }
}
