/*
 * Contract for checking a signed XML string, reporting failure by throwing.
 */
namespace LicensingDataExtractor.Interfaces
{
    public interface ISignatureVerifier
    {
        void VerifySignature(string xml);
    }
}
