/*
 * Declares factories that produce dynamic entries, either bound to an entry file or built with no
 * arguments.
 */
namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal delegate IDynamicEntriesFromFile DynamicEntriesFromFileFactory(ITksxFile tksxFile);

    interface ISpecializedDynamicEntriesFactory
    {
        IDynamicEntries NewDynamicEntries();
    }
}
