/*
 * Interface that accepts one key string through Enter.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal interface ISingleKeyImporter
    {
        void Enter(string key);
    }
}
