/*
 * Serializable record of one named server connection: host, port and whether HTTPS is used.
 * XmlElement Order fixes the sequence of elements XmlSerializer writes.
 */
using System;
using System.Xml.Serialization;

namespace Allador.IntegrationTools.RBACConnector.GlobalConnectionOptions
{
    [Serializable()]
    public class ConnectionDefinition
    {
        [XmlElement(Order = 1)]
        public string ConnectionName { get; set; }

        [XmlElement(Order = 2)]
        public string ServerAddress { get; set; }

        [XmlElement(Order = 3)]
        public int PortNumber { get; set; }

        [XmlElement(Order = 4)]
        public bool UseHttps { get; set; }

    }
}
