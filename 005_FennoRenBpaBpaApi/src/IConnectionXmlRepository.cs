/*
 * Interface for a store of connection XML documents: list all, save one, and expose provider GUIDs
 * and a display name.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IConnectionXmlRepository
    {
        Guid ProviderId { get; }
        Guid ProviderStepConfigId { get; }
        IEnumerable<XDocument> All();
        void Save(XDocument xConnection);
        string DisplayName { get; }
    }
}
