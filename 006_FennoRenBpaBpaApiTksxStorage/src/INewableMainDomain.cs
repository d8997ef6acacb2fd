/*
 * Defines a New operation on a main domain that takes the raw content of a new file.
 */
namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    interface INewableMainDomain
    {
        void New(ITksxRawContent newTksxFileContent);
    }
}
