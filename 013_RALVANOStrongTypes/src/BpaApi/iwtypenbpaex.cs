/*
 * Declares the contracts for tool connections. A connection is an entity made of a header and
 * details: the header holds an id (key scope plus key) and a display name, and the details wrap an
 * untyped configuration object. A global repository stores these entities by id and creates new
 * configuration objects. Its settable factory builds entities from a key scope, a configuration
 * and a header service that gets and sets the key and display name inside that configuration. Step
 * repositories list or replace a step's connection headers and share a settable header factory.
 */
using System;
using System.Collections.Generic;

namespace RALVANO.StrongTypes.BpaApi
{
    public interface IRalvanoToolConnectionHeader
    {
        IRalvanoToolConnectionId Id { get; }

        string DisplayName { get; }
    }

    public interface IRalvanoToolConnectionEntity
    {
        IRalvanoToolConnectionHeader Header { get; }

        IRalvanoToolConnectionDetails Details { get; }
    }

    public interface IRalvanoToolConnectionDetails
    {
        object Configuration { get; }
    }

    public interface IRalvanoToolConnectionHeaderFactory
    {
        IRalvanoToolConnectionHeader CreateHeader(Guid scope, string localKey, string displayName);
    }

    public interface IRalvanoToolConnectionFactory
    {
        /// <summary>
        /// The configuration is untyped here, and the header service is the declared way to read or
        /// write its key and display name.
        /// </summary>
        IRalvanoToolConnectionEntity CreateEntity(Guid keyScope, object configuration, IRalvanoToolConnectionHeaderService headerService);
    }

    public interface IRalvanoToolConnectionHeaderService
    {
        bool IsValidKeyFormat(string key);
        string GetKeyFromConfiguration(object connectionData);
        string GetDisplayNameFromConfiguration(object connectionData);
        void SetKeyInConfiguration(object connectionData, string key);
        void SetDisplayNameInConfiguration(object connectionData, string displayName);
    }

    public interface IRalvanoToolConnectionId
    {
        /// global unique identifier of the scope of the key
        Guid KeyScope { get; }  // KeyScope = ToolGuid

        // unique identifier within the key scope.
        string Key { get; }
    }

    public interface IRalvanoToolGlobalConnectionRepository
    {
        IRalvanoToolConnectionFactory InjectedConnectionDataFactory { get; set; }

        IEnumerable<Guid> GetAllSupportedKeyScopes();
        IEnumerable<IRalvanoToolConnectionEntity> GetAll();

        void Delete(IRalvanoToolConnectionId id);
        void Add(IRalvanoToolConnectionEntity connectionData);
        void Update(IRalvanoToolConnectionEntity connectionData);
        bool Exists(IRalvanoToolConnectionId connectionDataId);

        IRalvanoToolConnectionHeaderService BasicDataService { get; }

        /// <summary>
        /// These two give the repository's typed check for the object-typed configurations passed
        /// around these contracts.
        /// </summary>
        object NewConfiguration();
        bool IsConfiguration(object obj);
    }

    public interface IRalvanoToolGlobalConnectionRepositoryRedirect
    {
        // global unique identifier of the tool the requests should be redirected to
        Guid TargetToolGuid { get; }
    }

    public interface IToolStepConnectionRepositoryBase {
        IRalvanoToolConnectionHeaderFactory InjectedToolConnectionHeaderFactory { get; set; }
    }

    /// <summary>
    /// Reads and writes address chunks by integer id, but GetChunkNames lists them as strings;
    /// AddDWORDChunk is the only adder that returns a value.
    /// </summary>
    public interface IRalvanoEntryChunksSet
    {
        IEnumerable<string> GetChunkNames();

        bool IsChunkPresent(int chunkId);
        byte[] GetChunk(int chunkId);

        bool GetBOOLChunk(int chunkId);
        string GetTextChunk(int chunkId);
        int GetDWORDChunk(int chunkId);
        Guid GetGuidChunk(int chunkId);

        byte[] GetChunkData();

        void AddTextChunk(int chunkId, string value);
        int AddDWORDChunk(int chunkId, int value);
        void AddGuidChunk(int chunkId, Guid value);
        void AddBOOLChunk(int chunkId, bool value);
    }

    public interface IManagedToolStepConnectionRepository : IToolStepConnectionRepositoryBase {
        /// <summary>
        /// All reads a step's complete header list and ReplaceAll writes it back; no method adds or
        /// removes a single header.
        /// </summary>
        IEnumerable<IRalvanoToolConnectionHeader> All(IEntryData stepData);

        void ReplaceAll(IEntryData stepData, IEnumerable<IRalvanoToolConnectionHeader> connectionHeaders);

    }

    /// <summary>
    /// This has the same shape as the managed repository, but the step data is a native chunk set
    /// instead of IEntryData.
    /// </summary>
    public interface INativeToolStepConnectionRepository : IToolStepConnectionRepositoryBase {
        IEnumerable<IRalvanoToolConnectionHeader> All(IRalvanoEntryChunksSet stepData);

        void ReplaceAll(IRalvanoEntryChunksSet stepData, IEnumerable<IRalvanoToolConnectionHeader> connectionHeaders);
    }
}
