/*
 * Data contract types for a connection's display name and global Guid. Identities serializes only
 * its nested Identifiers member, and its own two properties read and write through to that object.
 */
using System;
using System.Runtime.Serialization;

namespace FennoRen.Bpa.BpaApi
{
    [DataContract(Namespace = ConnectionsXmlSettings.XML_IDENTITIES_NAMESPACE)]
    class Identities : IConnectionIdentities
    {
        /// <summary>
        /// Initialized so the forwarding properties below have an object to use on a fresh
        /// instance.
        /// </summary>
        [DataMember]
        public Identifiers Identifiers { get; set; } = new Identifiers();
        public string DisplayName { get => Identifiers.DisplayName; set => Identifiers.DisplayName = value; }
        public Guid InternalGlobalIdentifier { get => Identifiers.InternalGlobalIdentifier; set => Identifiers.InternalGlobalIdentifier = value; }
    }
    [DataContract(Name = "Identifiers", Namespace = ConnectionsXmlSettings.XML_IDENTITIES_NAMESPACE)]
    class Identifiers : IConnectionIdentities
    {
        [DataMember]
        public string DisplayName { get; set; }
        [DataMember]
        public Guid InternalGlobalIdentifier { get; set; }
    }
}
