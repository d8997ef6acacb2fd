/*
 * Exposes the server's global variables as a collection. New and CopyVariable pass validated names
 * to the creation service, and enumeration wraps each persisted item from the repository in a
 * variable object. This class itself writes nothing to the store.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FennoRen.Bpa.BpaApi.NativeStructures.Env;

namespace FennoRen.Bpa.BpaApi
{
    internal class GlobalVariables : IGlobalVariables
    {
        /// <summary>
        /// A server-scope folder entry id with number 0, built afresh on each read.
        /// </summary>
        public IEntryId EntryId => _entryIdFactory.CreateEntryId(EntryScopeEnum.EntryScopeServer, EntryType.ETGUID_FOLDER, 0);

        public GlobalVariables(IGlobalVariableDataRepository variableDataRepsitory, GlobalVariableFactory globalVariableFactory, IGlobalVariableCreationService creationService, IGlobalVariablesAccessor svaAccessor, SubroutineNameValidator subroutineName, IEntryIdFactory entryIdFactory)
        {
            _variableDataRepsitory = variableDataRepsitory;
            _globalVariableFactory = globalVariableFactory;
            _variableCreationService = creationService;
            _subroutineName = subroutineName;
            _entryIdFactory = entryIdFactory;
        }

        public IGlobalVariable New(string name)
        {
            // The creation service receives the validator's result, not the raw name; CopyVariable
            // below does the same with the target name.
            var result = _variableCreationService.CreateNewInMemory(_subroutineName.ValidateName(name));
            return result;
        }

        public IGlobalVariable CopyVariable(string targetName, IGlobalVariable sourceVariable)
        {
            return _variableCreationService.CreateFromVariable(_subroutineName.ValidateName(targetName), sourceVariable);
        }

        #region Private

        private readonly IGlobalVariableDataRepository _variableDataRepsitory;
        private readonly IGlobalVariableCreationService _variableCreationService;
        private readonly GlobalVariableFactory _globalVariableFactory;
        private readonly SubroutineNameValidator _subroutineName;
        private readonly IEntryIdFactory _entryIdFactory;

        public IEnumerator<IGlobalVariable> GetEnumerator()
        {
            // Each enumeration lists the repository again and wraps every (store edge id, chunk
            // set) pair in a new variable object through the factory.
            var items = _variableDataRepsitory
                .ListItems()
                .Select(v => _globalVariableFactory(v.Item1, v.Item2));
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
