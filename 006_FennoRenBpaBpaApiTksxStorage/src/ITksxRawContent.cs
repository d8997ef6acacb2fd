namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    /// <summary>
    /// Content that can be written into a raw .tksx file.
    /// </summary>
    internal interface ITksxRawContent
    {
        void SaveContent(IRawTksxFile rawTksxFile);
    }
}
