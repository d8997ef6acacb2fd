namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Choice made for each import item; numbering starts at 1.
    /// </summary>
    public enum ImportItemUserSelection
    {
        Replace = 1,

        Ignore = 2,

        CreateNew = 3,
        // The names other callers use.
        Skip = Ignore,
        Rename = CreateNew,
        // The names the admin client uses.
        isReplace = Replace,
        isDoNothing = Ignore,
        isCreateNew = CreateNew,
    }
}
