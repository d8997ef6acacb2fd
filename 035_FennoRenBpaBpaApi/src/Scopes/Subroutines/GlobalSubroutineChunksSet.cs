/*
 * Presents a subroutine's name, body and description as properties backed by one native structure,
 * serialised into a named chunk. Creation and update times live in separate file-time chunks. No
 * value is cached: each read deserialises the chunk, and each write reads the structure, changes
 * one field and serialises the whole structure back. Two wrappers over the same entry therefore
 * always see each other's writes.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Subroutines
{
  internal class GlobalSubroutineChunksSet<TNativeItem> : IGlobalSubroutineChunksSet
    where TNativeItem : struct, INativeSubroutineDomain
  {
    private readonly IEntryChunksSet _chunksSet;
    private readonly Func<string> _getName;
    private readonly Action<string> _setName;
    private readonly Func<string> _getBody;
    private readonly Action<string> _setBody;
    private readonly Func<string> _getDescription;
    private readonly Action<string> _setDescription;
    private readonly Func<TNativeItem> _getFormulaConfig;
    private readonly Action<TNativeItem> _setFormulaConfig;

    protected TNativeItem NativeConfig
    {
      get => _getFormulaConfig();
      set => _setFormulaConfig(value);
    }

    public string Name
    {
      get => _getName();
      set => _setName(value);
    }

    public DateTime UpdatedAt
    {
      // UPDT and TIME are separate chunks outside the native structure, so setting them leaves the
      // config chunk untouched.
      get => _chunksSet.GetLocalFileTimeChunk("UPDT");
      set => _chunksSet.AddFileTimeChunk("UPDT", value);
    }

    public DateTime CreatedAt
    {
      get => _chunksSet.GetLocalFileTimeChunk("TIME");
      set => _chunksSet.AddFileTimeChunk("TIME", value);
    }

    public IEntryChunksSet InnerChunksSet => _chunksSet;

    public string Body
    {
      get => _getBody();
      set => _setBody(value);
    }

    public string Description
    {
      get => _getDescription();
      set => _setDescription(value);
    }

    public GlobalSubroutineChunksSet(IEntryChunksSet chunksSet, IByteConvertionService byteConversionService, string configChunkName)
    {
      _chunksSet = chunksSet;

      _getFormulaConfig = () => {
        var cfg = new TNativeItem();
        // When the chunk is missing, a default-initialised structure is returned, so a new entry
        // reads default field values instead of failing.
        var srcBuffer = _chunksSet.GetChunk(configChunkName, (byte[])null);
        if (srcBuffer != null) {
          cfg = byteConversionService.ByteArrayToStructure<TNativeItem>(srcBuffer);
        }

        return cfg;
      };

      _setFormulaConfig = (newConfig) => {
        var cfg = new TNativeItem();
        var dstBuffer = byteConversionService.StructureToByteArray<TNativeItem>(newConfig);
        _chunksSet.AddChunk(configChunkName, dstBuffer, false);
      };

      _setDescription = (newDescription) => {
        // Starting from the current structure keeps the other fields; writing a fresh structure
        // would wipe the name and body.
        var cfg = _getFormulaConfig();
        cfg.Description = newDescription;
        _setFormulaConfig(cfg);
      };

      _getDescription = () =>
      {
        var cfg = _getFormulaConfig();
        return cfg.Description;
      };

      _getBody = () =>
      {
        var cfg = _getFormulaConfig();
        return cfg.Body;
      };

      _setBody = (newBody) => {
        var cfg = _getFormulaConfig();
        cfg.Body = newBody;
        _setFormulaConfig(cfg);
      };
      _getName = () =>
      {
        var cfg = _getFormulaConfig();
        return cfg.Name;
      };

      _setName = (newName) => {
        var cfg = _getFormulaConfig();
        cfg.Name = newName;
        _setFormulaConfig(cfg);
        // Besides the structure field, the name is also recorded on the underlying chunks set, so
        // both stay in step whenever Name is assigned.
        _chunksSet.AddName(newName);
      };
    }
  }
}
