/*
 * Defines the data contract for a tool connection that also implements the shared connection model
 * interfaces. Generic code can read and write it through those interfaces, while XML serialization
 * uses the public properties.
 */
using System.Runtime.Serialization;

namespace FennoRen.Bpa.BpaApi
{
    internal static class ItsdknToolXmlModel
    {
        private const string XML_NAMESPACE = "http://fennoren.com/FennoRen.Bpa.BpaApi/ConnectionsXml/Core/ItsdknToolConnection";

        [DataContract(Namespace = XML_NAMESPACE, Name = "Connection")]
        public class ItsdknToolConnection : IItsdknConnectionModel
        {
            [DataMember]
            public string OriginXml { get; set; }

            /// <summary>
            /// Forwards to the public property, so both views share one value.
            /// </summary>
            string IItsdknConnectionModel.OriginXml { get => OriginXml; set => OriginXml = value; }
            
            /// <summary>
            /// The interface setter casts, so any parameters object of another class throws
            /// InvalidCastException.
            /// </summary>
            IItsdknConnectionParametersModel IItsdknConnectionModel.Parameters { get => Parameters; set => Parameters = (ItsdknToolConnectionParameters)value; }

            [DataMember]
            public string EncryptionKeyHash { get; set; }
            [DataMember]
            public ItsdknToolConnectionParameters Parameters { get; set; } = new ItsdknToolConnectionParameters();
        }

        [DataContract(Namespace = XML_NAMESPACE, Name = "Parameters")]
        public class ItsdknToolConnectionParameters : IItsdknConnectionParametersModel
        {
            [DataMember]
            public string ServerName { get; set; }

            /// <summary>
            /// Same casting rule here: only Identities instances can be assigned through the
            /// interface.
            /// </summary>
            IConnectionIdentities IItsdknConnectionParametersModel.Identifiers { get => this.Identities; set => this.Identities = (Identities)value; }

            /// <summary>
            /// Serialized under the element name "Identities", unlike the "Identifiers" member of
            /// the other connection models.
            /// </summary>
            [DataMember]
            public Identities Identities { get; set; } = new Identities();
        }
    }
}
