/*
 * Editable handle to one global subroutine entry in the config store. Property reads and writes
 * pass straight through to the chunks-set Model, so edits stay in memory until Save hands the
 * Model and the edge id to the repository. Load replaces the Model with a fresh copy read from the
 * store, which discards unsaved edits. Delete removes the entry by id. Subclasses choose the text
 * that IsBodyValid checks.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Subroutines
{
  internal abstract class GlobalSubroutine<TChunksSet> : IGlobalSubroutine, IEntryOriginProvider
    where TChunksSet : IGlobalSubroutineChunksSet
  {
    private readonly IStoreEdgeId _storeEdgeId;
    private readonly IGlobalSubroutineDataRepository<TChunksSet> _subroutineDataRepository;
    protected readonly IVbsValidator _vbsValidator;

    protected TChunksSet Model { get; set; }

    public IEntryOrigin Origin { get; }

    public virtual string Name
    {
      get => Model.Name;
      // The VBS validator's return value is what gets stored, not the raw value, so any
      // normalising or rejecting it does happens before the model changes.
      set => Model.Name = _vbsValidator.ValidateName(value);
    }

    public DateTime CreatedAt
    {
      get => Model.CreatedAt;
      set => Model.CreatedAt = value;
    }

    public DateTime UpdatedAt
    {
      get => Model.UpdatedAt;
      set => Model.UpdatedAt = value;
    }

    string INamedItem.Name => Name;

    public string Description
    {
      get => Model.Description;
      set => Model.Description = value;
    }

    public virtual string Body
    {
      get => Model.Body;
      set => Model.Body = value;
    }

    public IEntryId EntryId => _storeEdgeId.EntryId;

    public GlobalSubroutine(IStoreEdgeId storeEdgeId, TChunksSet chunksSet,
      IGlobalSubroutineDataRepository<TChunksSet> subroutineDataRepository, IConfigStoreEntryOrigin entryOrigin, IVbsValidator vbsValidator)
    {
      _vbsValidator = vbsValidator;
      _storeEdgeId = storeEdgeId;
      Model = chunksSet;
      _subroutineDataRepository = subroutineDataRepository;
      Origin = entryOrigin;
    }

    /// <summary>
    /// Supplies the text that IsBodyValid passes to the VBS validator.
    /// </summary>
    protected abstract string GetBodyForValidation();

    public bool IsBodyValid(out string error)
    {
      return _vbsValidator.IsValid(GetBodyForValidation(), out error);
    }

    public void Delete()
    {
      _subroutineDataRepository.Delete(_storeEdgeId.EntryId);
    }

    public void Load()
    {
      Model = _subroutineDataRepository.Load(_storeEdgeId.EntryId);
    }

    public void Save()
    {
      _subroutineDataRepository.Save(_storeEdgeId, Model);
    }
  }
}
