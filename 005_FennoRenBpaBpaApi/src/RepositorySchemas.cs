/*
 * Lists and creates the schemas of one repository. Every enumeration asks the store again for the
 * repository-definition entries under the given repository id and wraps each one in a schema
 * object. New returns a schema with no stored entry, which reaches the store only when that schema
 * is saved.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FennoRen.Bpa.BpaApi.InternalInterfaces;

namespace FennoRen.Bpa.BpaApi
{
    internal class RepositorySchemas : IRepositorySchemas
    {
        private readonly IEntryId _repositoryId;
        private readonly IRepository _repository;
        private readonly IRepositoryStore _repositoryStore;
        private readonly RepositorySchemaFactory _repositorySchemaFactory;

        public RepositorySchemas(IRepository repository, IEntryId repositoryId, IRepositoryStore repositoryStore, RepositorySchemaFactory repositorySchemaFactory)
        {
            this._repository = repository;
            // Listing uses this separately passed id, not the repository object's own entry id.
            _repositoryId = repositoryId;
            _repositoryStore = repositoryStore;
            _repositorySchemaFactory = repositorySchemaFactory;
        }

        public IEnumerator<IRepositorySchema> GetEnumerator()
        {
            var res = _repositoryStore.ListItemsByParent(_repositoryId, EntryScopeEnum.RepositoryDef).Select(e => _repositorySchemaFactory(_repository, e)).GetEnumerator();
            return res;
        }

        public IRepositorySchema New()
        {
            var res = _repositorySchemaFactory(_repository, null);
            return res;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
