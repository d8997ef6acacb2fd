/*
 * Produces the starting chunks set for a new subroutine: an empty set that is given the name and
 * equal created and updated times, then passed to an optional hook for type-specific defaults.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Subroutines
{
  internal class NewSubroutineDefaultDataFactory<TChunksSet> : INewSubroutineDefaultDataFactory<TChunksSet>
    where TChunksSet : IGlobalSubroutineChunksSet
  {
    private readonly Func<TChunksSet> _emptyChunksSetFactory;
    private readonly Action<TChunksSet> _customizeNewChunksSet;
    private readonly ICurrentTime _currentTime;

    public NewSubroutineDefaultDataFactory(Func<TChunksSet> emptyChunksSetFactory,
      Action<TChunksSet> customizeNewChunksSet, ICurrentTime currentTime)
    {
      _currentTime = currentTime;
      _emptyChunksSetFactory = emptyChunksSetFactory;
      _customizeNewChunksSet = customizeNewChunksSet;
    }

    public TChunksSet NewDefaultData(string name)
    {
      var formulaData = _emptyChunksSetFactory();
      formulaData.Name = name;
      formulaData.CreatedAt = _currentTime.Now;
      // Copying CreatedAt instead of reading the clock a second time makes both stamps identical.
      formulaData.UpdatedAt = formulaData.CreatedAt;
      // A null hook is skipped.
      _customizeNewChunksSet?.Invoke(formulaData);

      return formulaData;
    }
  }
}
