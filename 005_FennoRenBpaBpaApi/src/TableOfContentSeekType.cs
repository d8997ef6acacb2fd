namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Which lookup string of the table of contents a lookup searches (LKP1 to LKP4). The native
    /// numbers are not in the sources: a lookup's number is its string's. Parent is the lookup
    /// RepositorySchema counts its rows with by parent: it compares the schema GUID, which a row
    /// keeps in LKP4.
    /// </summary>
    internal enum TableOfContentSeekType : uint
    {
        Lookup1 = 1,
        Lookup2 = 2,
        Lookup3 = 3,
        Lookup4 = 4,
        Parent = 4,
    }
}
