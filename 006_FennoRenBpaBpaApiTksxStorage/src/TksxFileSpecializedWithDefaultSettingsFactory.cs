/*
 * Defines factories that either open an entry file with default settings or create a root file
 * over a raw file.
 */
namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    interface ISpecializedTksxFileFactory
    {
        ITksxFile OpenWithDefaultSettings();
    }

    interface ISpecializedModularizedTksxFileFactory
    {
        ITksxFileRoot CreateTksxFile(IRawTksxFile rawTksxFile);
    }
}
