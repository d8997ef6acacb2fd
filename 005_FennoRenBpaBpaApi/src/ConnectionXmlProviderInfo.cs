/*
 * Captures a connection XML repository's two provider GUIDs and a display name, so callers can
 * describe a provider without holding the repository itself.
 */
using System;
using System.Diagnostics;

namespace FennoRen.Bpa.BpaApi
{
    [DebuggerDisplay("Name: '{DisplayName}' - Global:'{RelatedProviderGlobalCLSID}', Config:'{RelatedProviderConfigCLSID}'")]
    class ConnectionXmlProviderInfo : IGlobalConnectionXmlProviderInfo
    {
        public ConnectionXmlProviderInfo(IConnectionXmlRepository connectionXmlRepository)
        {
            RelatedProviderGlobalCLSID = connectionXmlRepository.ProviderId;
            RelatedProviderConfigCLSID = connectionXmlRepository.ProviderStepConfigId;
            // The runtime type name with every "Repository" substring removed, e.g. an
            // OleDbRepository instance gives "OleDb".
            DisplayName = connectionXmlRepository.GetType().Name.Replace("Repository", "");
        }

        public Guid RelatedProviderGlobalCLSID { get; }
        public Guid RelatedProviderConfigCLSID { get; }
        public string DisplayName { get; }
    }
}
