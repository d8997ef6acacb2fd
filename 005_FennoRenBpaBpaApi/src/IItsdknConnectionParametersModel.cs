/*
 * Interface for connection parameters that carry the connection's identifiers.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal interface IItsdknConnectionParametersModel
    {
        IConnectionIdentities Identifiers { get; set; }
    }
}
