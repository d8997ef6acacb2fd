/*
 * Defines a policy that is applied to a raw TKSX file while it is being opened.
 */
namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    interface IOpenTksxFilePolicy
    {
        void ApplyPolicy(IRawTksxFile openingRawTksxFile);
    }
}
