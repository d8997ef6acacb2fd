/*
 * Generic editable collection of subroutines. Enumeration reads native records from the data
 * repository and wraps each one with the object factory. New checks the name with the validator
 * and asks the creation service for an in-memory object.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal class TaskSubroutines<TObject, TNativeItem> : IEditableSubroutines<TObject>
        where TObject : class, ISubroutine
        where TNativeItem : struct, INativeSubroutineDomain
    {
        private readonly ITaskSubroutineDataRepository<TNativeItem> _dataRepository;
        private readonly Func<TNativeItem, TObject> _objectFactory;
        private readonly ITaskSubroutineCreationService<TObject, TNativeItem> _creationService;
        private readonly SubroutineNameValidator _subroutineName;


        public TaskSubroutines(ITaskSubroutineDataRepository<TNativeItem> dataRepository,
            Func<TNativeItem, TObject> objectFactory,
            ITaskSubroutineCreationService<TObject, TNativeItem> creationService,
            SubroutineNameValidator subroutineName)
        {
            _dataRepository = dataRepository;
            _objectFactory = objectFactory;
            _creationService = creationService;
            _subroutineName = subroutineName;
        }

        public IEnumerator<TObject> GetEnumerator()
        {
            // Select wraps records as the sequence is walked, and each enumeration asks the
            // repository again, so every pass yields new objects.
            return _dataRepository.ListItems().Select(t => _objectFactory(t)).GetEnumerator();

        }

        public TObject New(string name)
        {
            // The name is validated before the creation service sees it; the new object is not
            // added to the data repository here.
            var newTask = _creationService.CreateNewInMemory(_subroutineName.ValidateName(name));
            return newTask;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
