/*
 * Converts connection data between tool-side types and their RALVANO counterparts at three levels:
 * whole connections, which also need a header service, headers, and ids.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Connections
{
    internal interface IConnectionDataConversionService
    {
        /// <summary>
        /// ToToolModel and ToRalvanoModel convert between the two models in opposite directions and
        /// use the same header service.
        /// </summary>
        IToolConnection ToToolModel(
            RALVANO.StrongTypes.BpaApi.IRalvanoToolConnectionEntity entity,
            RALVANO.StrongTypes.BpaApi.IRalvanoToolConnectionHeaderService dataExtractor);

        RALVANO.StrongTypes.BpaApi.IRalvanoToolConnectionEntity ToRalvanoModel(
            IToolConnection entity, RALVANO.StrongTypes.BpaApi.IRalvanoToolConnectionHeaderService dataExtractor);

        /// <summary>
        /// Ids convert only toward the tool model; there is no ToRalvanoModel overload taking an
        /// IToolConnectionId.
        /// </summary>
        IToolConnectionId ToToolModel(RALVANO.StrongTypes.BpaApi.IRalvanoToolConnectionId ralvanoConnectionId);

        /// <summary>
        /// Header conversion goes both ways and, unlike whole connections, needs no header service.
        /// </summary>
        IToolConnectionHeader ToToolModel(RALVANO.StrongTypes.BpaApi.IRalvanoToolConnectionHeader ralvanoConnectionHeader);

        RALVANO.StrongTypes.BpaApi.IRalvanoToolConnectionHeader ToRalvanoModel(IToolConnectionHeader toolConnectionHeader);
   }
}
