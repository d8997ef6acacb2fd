/*
 * Interface exposing a table-of-content header mapping callback, plus a delegate creating one from
 * an import item mapping handler.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.ImportExport
{
    internal interface IObjectReplacementCallback
    {
        TableOfContentExportEntryHeaderMappingDelegate Callback { get; }
    }

    internal delegate IObjectReplacementCallback ObjectReplacementCallbackFactory(
        ImportItemMappingHandler importItemMappingHandler);
}
