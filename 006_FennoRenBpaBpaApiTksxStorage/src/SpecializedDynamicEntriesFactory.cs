/*
 * Each call opens a .tksx file with default settings and wraps it in a file-backed dynamic entry
 * store. Nothing is cached here between calls, so each call returns a new store.
 */
namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal class SpecializedDynamicEntriesFactory : ISpecializedDynamicEntriesFactory
    {
        private readonly DynamicEntriesFromFileFactory _dynamicEntriesFactory;
        private readonly ISpecializedTksxFileFactory _tksxFactory;

        public SpecializedDynamicEntriesFactory(DynamicEntriesFromFileFactory dynamicEntriesFactory, ISpecializedTksxFileFactory tksxFactory)
        {
            _dynamicEntriesFactory = dynamicEntriesFactory;
            _tksxFactory = tksxFactory;
        }

        public IDynamicEntries NewDynamicEntries()
        {
            var specializedBminiStore = _tksxFactory.OpenWithDefaultSettings();
            var dynamicEntriesFromFile = _dynamicEntriesFactory(specializedBminiStore);
            return dynamicEntriesFromFile;
        }
    }
}
