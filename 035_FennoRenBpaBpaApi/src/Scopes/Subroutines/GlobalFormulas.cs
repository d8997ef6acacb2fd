/*
 * Holds the global formulas through the shared subroutine collection base, adding a folder entry
 * id and a copy operation that go to the injected id factory and creation service.
 */
using System;
using FennoRen.Bpa.BpaApi.Scopes.Logics;
using FennoRen.Bpa.BpaApi.Scopes.Logics.Models;

namespace FennoRen.Bpa.BpaApi.Scopes.Subroutines
{
    internal class GlobalFormulas : GlobalSubroutines<IGlobalFormula, IGlobalFormulaChunksSet>, IGlobalFormulas
    {
        private readonly IEntryIdFactory _entryIdFactory;

        public GlobalFormulas(
            IGlobalFormulasDataRepository dataRepository,
            Func<IStoreEdgeId, IGlobalFormulaChunksSet, IGlobalFormula> objectFactory,
            IGlobalFormulaCreationServiceProvider creationServiceProvider,
            SubroutineNameValidator subroutineName,
            IEntryIdFactory entryIdFactory
            )
            : base(dataRepository, objectFactory, creationServiceProvider.Service, subroutineName)
        {
            _entryIdFactory = entryIdFactory;
        }

        /// <summary>
        /// Each read builds a new id from formula scope, folder type and index 0.
        /// </summary>
        public IEntryId EntryId => _entryIdFactory.CreateEntryId(EntryScopeEnum.ESGlobalFormula, EntryType.ETGUID_FOLDER, 0);

        public IGlobalFormula CopyFormula(string targetName, IGlobalFormula sourceFormula)
        {
            // targetName is handed on unchanged; in this class the name validator is only given to
            // the base.
            return _creationService.CreateFromSubroutine(targetName, sourceFormula);
        }
    }
}
