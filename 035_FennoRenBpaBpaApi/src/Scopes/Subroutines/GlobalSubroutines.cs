/*
 * Collection view over one kind of global subroutine. Enumerating reads the stored entries through
 * the repository and wraps each one in a domain object. New validates the name and builds an
 * unsaved object through the creation service.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;

namespace FennoRen.Bpa.BpaApi.Scopes.Subroutines
{
  internal class GlobalSubroutines<TObject, TChunksSet> : ISubroutines<TObject>
    where TObject : IGlobalSubroutine
    where TChunksSet : IGlobalSubroutineChunksSet
  {
    private readonly IGlobalSubroutineDataRepository<TChunksSet> _dataRepository;
    private readonly Func<IStoreEdgeId, TChunksSet, TObject> _objectFactory;
    protected readonly IGlobalSubroutineCreationService<TObject, TChunksSet> _creationService;
    private readonly SubroutineNameValidator _subroutineName;

    public GlobalSubroutines(IGlobalSubroutineDataRepository<TChunksSet> dataRepository,
      Func<IStoreEdgeId, TChunksSet, TObject> objectFactory, IGlobalSubroutineCreationService<TObject, TChunksSet> creationService,
      SubroutineNameValidator subroutineName)
    {
      _dataRepository = dataRepository;
      _objectFactory = objectFactory;
      _creationService = creationService;
      _subroutineName = subroutineName;
    }

    public IEnumerator<TObject> GetEnumerator()
    {
      // Each enumeration reads the store again and creates new objects, so objects from an earlier
      // pass are not shared and their unsaved edits do not show up.
      var list = _dataRepository.ListItems().Select(t => _objectFactory(t.Item1, t.Item2));
      return list.GetEnumerator();
    }

    public TObject New(string name)
    {
      // The object exists only in memory; it reaches the store, and the duplicate-name check runs,
      // only when Save is called on it.
      var newItem = _creationService.CreateNewInMemory(_subroutineName.ValidateName(name));
      return newItem;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }
}
