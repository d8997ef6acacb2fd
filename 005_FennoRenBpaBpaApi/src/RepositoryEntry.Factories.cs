/*
 * Declares the factory delegates for the repository object model: a repository built from its
 * chunk set, entries and schemas from a repository plus chunks, schema lists from a repository id,
 * entry ids, and manual data rows from a string dictionary.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal delegate IRepositoryEntry RepositoryEntryFactory( IRepository repository, IEntryChunksSetWithId entryChunksSetWithId);

    internal delegate IRepositoryEntryId RepositoryEntryIdFactory(IEntryId entryId, IRepository repository);

    internal delegate IRepository RepositoryFactory(IEntryChunksSetWithId entryChunksSetWithId);

    internal delegate IRepositoryManualDataRow RepositoryManualDataRowFactory(
        IEntryId parentId, IRepository repository, IRepositorySchema schema, System.Collections.Generic.Dictionary<string, string> values);

    /// <summary>
    /// Properties come from raw native column bytes as a whole, while RepositoryPropertyFactory
    /// makes one property per REPOSITORY_COLUMN_INFO record.
    /// </summary>
    internal delegate IRepositoryProperties RepositoryPropertiesFactory(byte[] nativeColumnBytes);

    internal delegate IRepositoryProperty RepositoryPropertyFactory(REPOSITORY_COLUMN_INFO columnInfo);

    internal delegate IRepositorySchema RepositorySchemaFactory( IRepository repository, IEntryChunksSetWithId schemaChunksWithId);

    internal delegate IRepositorySchemas RepositorySchemasFactory( IRepository repository, IEntryId repositoryId);
}
