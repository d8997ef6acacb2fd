/*
 * Defines writing default starting content into a raw TKSX file.
 */
namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal interface INewTksxDefaultRawContent
    {
        void SaveContent(IRawTksxFile rawTksxFile);
    }
}
