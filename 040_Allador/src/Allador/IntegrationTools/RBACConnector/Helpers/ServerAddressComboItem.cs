using System;

namespace Allador.IntegrationTools.RBACConnector.Helpers
{
    /// <summary>
    /// Combo box items show Name while carrying Address as data.
    /// </summary>
    public class ServerAddressComboItem
    {
        public string Name { get; set; }
        public string Address { get; set; }
        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// ToString is what a combo box displays, so DisplayName is shown while UniqueName and the
    /// endpoint travel with the item.
    /// </summary>
    public class OrganisationListComboItem
    {
        /// <summary>
        /// Used to set the organisation connection name in the connection config XML
        /// </summary>
        public string UniqueName { get; set; }

        ///<summary>
        ///The display name of the organisation which is visible to the user
        ///</summary>
        public string DisplayName { get; set; }

        ///<summary>
        ///The organisation specific service endpoint for this entry
        ///</summary>
        public string OrganisationSvcEndpoint { get; set; }

        public override string ToString()
        {
            return DisplayName;
        }
    }

    public class QueryExpressionOptions
    {
        /// <summary>
        /// Controls if the multi-value filter support is enabled on the filter criteria.
        /// </summary>
        public Boolean MultiValueFilterSupport { get; set; }
    }
}
