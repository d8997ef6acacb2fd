/*
 * Interface for a connection model holding its source XML, its parameters and an encryption key
 * hash.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal interface IItsdknConnectionModel
    {
        string OriginXml { get; set; }
        IItsdknConnectionParametersModel Parameters { get; set; }
        string EncryptionKeyHash { get; set; }
    }
}
