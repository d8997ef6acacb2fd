/*
 * Interface that converts a connections XML document between encrypted and plain form with a
 * password.
 */
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IConnectionsEncrypter
    {
        XDocument Decrypt(string password, XDocument encryptedConnections);

        XDocument Encrypt(string password, XDocument plainConnections);
    }
}
