/*
 * Declares a server-address contract and a token-based object registry interface.
 */
namespace FennoRen.Bpa.BpaApi
{
    public interface ITcServerAddress
    {
        string Server { get; }

    }

    /// <summary>
    /// Maps objects to tokens of type TTokenType and back.
    /// </summary>
    internal interface IObjectTracker<TTokenType>
    {
        TTokenType GetToken(object targetObject);
        object GetObject(TTokenType objectToken);
        TTokenType RegisterObject(object targetObject);
        void RemoveObject(TTokenType objectToken);
    }
}
