/*
 * Holds the global functions through the shared subroutine collection base, adding a folder entry
 * id and a copy operation that validates the target name first.
 */
using FennoRen.Bpa.BpaApi.Scopes.Logics;
using FennoRen.Bpa.BpaApi.Scopes.Logics.Models;

namespace FennoRen.Bpa.BpaApi.Scopes.Subroutines
{
    internal class GlobalFunctions : GlobalSubroutines<IGlobalFunction, IGlobalFunctionChunksSet>, IGlobalFunctions
    {
        private readonly IEntryIdFactory _entryIdFactory;
        private readonly SubroutineNameValidator _subroutineName;

        /// <summary>
        /// The lambda adapts GlobalFunctionFactory to the Func the base expects; each call goes
        /// straight to functionFactory.
        /// </summary>
        public GlobalFunctions(
            IFunctionsDataRepository dataRepository, 
            GlobalFunctionFactory functionFactory, 
            IFunctionsCreationServiceProvider creationServiceProvider, 
            SubroutineNameValidator subroutineName, 
            IEntryIdFactory entryIdFactory
        ) : base(
                dataRepository, 
                (storeId, chunksSet) => functionFactory(storeId, chunksSet),
                creationServiceProvider.Service,
                subroutineName
            )
        {
            _subroutineName = subroutineName;
            _entryIdFactory = entryIdFactory;
        }

        /// <summary>
        /// A fresh id on each read: function scope, folder type, index 0.
        /// </summary>
        public IEntryId EntryId =>  _entryIdFactory.CreateEntryId(EntryScopeEnum.ESGlobalFunction, EntryType.ETGUID_FOLDER, 0);

        public IGlobalFunction CopyFunction(string targetName, IGlobalFunction sourceFunction)
        {
            // The name returned by ValidateName, not the raw argument, goes to the creation
            // service.
            return _creationService.CreateFromSubroutine(_subroutineName.ValidateName(targetName), sourceFunction);
        }
    }
}
