/*
 * Delegate type that turns an IToolConfigData into an INonDecisionToolConfig.
 */
namespace FennoRen.Bpa.BpaApi
{
    using IWTYPESLib;

    using RALVANO.StrongTypes.BpaApi;


    internal delegate INonDecisionToolConfig NonDecisionToolConfigFactory(IToolConfigData configData);
}
