/*
 * Factory delegates that build global formulas and functions, their chunk sets, their parameters
 * and their creation services. Several take callbacks rather than fixed values, so the objects
 * they build are handed getters, setters or customizing actions instead of snapshots.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Subroutines
{
  using FennoRen.Bpa.BpaApi.Scopes.Subroutines;
  using System;

  /// <summary>
  /// The body is passed as a getter and setter pair and the name as a getter. The parameters come
  /// through a provider callback.
  /// </summary>
  internal delegate IFunctionCommon CommonFunctionFactory(Func<string> getName, Func<string> getFullBody, Action<string> setFullBody, Func<IFunctionParameters> paramatersProvider);
  internal delegate IGlobalFormulaChunksSet FormulaChunksSetFactory();
  internal delegate IGlobalFunctionChunksSet FunctionChunkSetFactory();
  /// <summary>
  /// A parameter gets its name, a getter for the owning parameters model and the manager of its
  /// collection.
  /// </summary>
  internal delegate IFunctionParameterItem FunctionParameterFactory(string name, Func<IFunctionParameters> getModel, IFunctionParameterCollectionManager manager);
  /// <summary>
  /// Builds the formula object by pairing a store edge id with its chunk set; the function factory
  /// below works the same way.
  /// </summary>
  internal delegate IGlobalFormula GlobalFormulaFactory(IStoreEdgeId storeEdgeId, IGlobalFormulaChunksSet chunksSet);
  internal delegate IGlobalFunction GlobalFunctionFactory(IStoreEdgeId storeEdgeId, IGlobalFunctionChunksSet chunksSet);
  /// <summary>
  /// The action receives a new formula chunk set so that callers can customize it; the function
  /// variant below takes the same kind of action for function chunk sets.
  /// </summary>
  internal delegate INewFormulaDefaultDataFactory NewFormulaDefaultDataFactoryFactory(Action<IGlobalFormulaChunksSet> customizeNewChunksSet);
  internal delegate INewFunctionDefaultDataFactory NewFunctionDefaultDataFactoryFactory(Action<IGlobalFunctionChunksSet> customizeNewChunksSet);
  internal delegate IFunctionParameterCollectionManager ParameterCollectionFactory(Func<IFunctionParameters> paramatersProvider);
  /// <summary>
  /// Fixes the entry scope and entry type, and takes an object factory from an edge id and a chunk
  /// set plus a default-data factory. The constraints restrict the object to IGlobalSubroutine and
  /// the chunk set to IGlobalSubroutineChunksSet.
  /// </summary>
  internal delegate IGlobalSubroutineCreationService<TObject, TChunksSet> SubroutineCreationServicFactory<TObject, TChunksSet>(EntryScopeEnum entryScope, Guid entryType, Func<IStoreEdgeId, TChunksSet, TObject> objectFactory, INewSubroutineDefaultDataFactory<TChunksSet> newDataFactory) where TObject : IGlobalSubroutine where TChunksSet : IGlobalSubroutineChunksSet;
}
