/*
 * Delegate signature that creates an IDecisionToolConfig from one IToolConfigData.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal delegate IDecisionToolConfig DecisionToolConfigFactory(IToolConfigData configData);
}
