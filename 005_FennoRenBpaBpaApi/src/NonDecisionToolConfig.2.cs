namespace FennoRen.Bpa.BpaApi
{
    using IWTYPESLib;

    using RALVANO.StrongTypes.BpaApi;

    using static RALVANO.StrongTypes.BpaApi.ERalvanoConnectionRelatedStepParameterFlags;
    using static RALVANO.StrongTypes.BpaApi.ERalvanoProcessingStepParameterFlags;

    internal delegate INonDecisionToolConfig NonDecisionToolConfigFactory(IToolConfigData configData);
}
