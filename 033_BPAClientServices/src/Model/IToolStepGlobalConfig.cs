/*
 * Lets a step say whether it uses a given global config GUID, and reload that config.
 */
using System;

namespace BPAClientServices.Model
{
    public interface IToolStepGlobalConfig
    {
        bool MatchesGlobalConfig(Guid configGuid);

        void ReloadGlobalConfig();
    }
}
