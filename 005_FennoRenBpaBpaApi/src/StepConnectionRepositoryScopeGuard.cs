/*
 * Defines the step connection repositories, which share an All/ReplaceAll shape, plus a guard that
 * wraps any of them. The empty variant has no connections. The itsdk-based variant keeps one
 * connection in the tool's "ConnectionID" and "Connection" entry fields. The managed and native
 * variants adapt step data to RALVANO repository types and convert each header between the tool
 * and RALVANO models through the conversion service. These three build their behaviour as lambdas
 * in the constructor, capturing the constructor arguments, and their public methods only invoke
 * them. The guard passes reads through and checks every header before it delegates a replace.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using FennoRen.Bpa.BpaApi.Scopes.Connections;
using FennoRen.Bpa.BpaApi.Scopes.ToolMeta;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Stands in for steps that carry no connections: All yields nothing, and ReplaceAll throws
    /// NotImplementedException.
    /// </summary>
    internal class EmptyStepConnectionRepository : IEmptyStepConnectionRepository
    {
        public IEnumerable<IToolConnectionHeader> All(IEntryChunksSet stepData)
        {
            return Enumerable.Empty<IToolConnectionHeader>();
        }

        public void ReplaceAll(IEntryChunksSet stepData, IEnumerable<IToolConnectionHeader> connectionHeaders)
        {
            throw new NotImplementedException(nameof(ReplaceAll));
        }
    }

    /// <summary>
    /// Holds at most one connection per step, in two entry fields addressed by toolPath.
    /// </summary>
    internal class ItsdkBasedStepConnectionRepository : IItsdkBasedStepConnectionRepository
    {
        private readonly Func<IEntryChunksSet, IEnumerable<IToolConnectionHeader>> _all;
        private readonly Action<IEntryChunksSet, IEnumerable<IToolConnectionHeader>> _replaceAll;

        public ItsdkBasedStepConnectionRepository(EntryFieldsSetFactory fs, RALVANO.StrongTypes.BpaApi.IRalvanoToolConnectionHeaderFactory ralvanoToolConnectionHeaderFactory,
            IConnectionDataConversionService connectionDataConversionService,
            string toolPath, Guid providerGlobalClassGuid,
            ToolConnectionIdFactory toolConnectionIdFactory, ToolConnectionHeaderFactory toolConnectionHeaderFactory)
        {
            _all =
                stepData =>
                {
                    var headers = new List<IToolConnectionHeader>();

                    // The fields set is created on each call, bound to the given step and the
                    // toolPath captured from the constructor.
                    IEntryFieldsSet f = fs(stepData, toolPath);

                    // The null-conditional operator gives null when a field is absent, and that
                    // null id and name are passed on to the header factories as they are.
                    var connectionId = f.GetField("ConnectionID")?.ToString();
                    var connectionName = f.GetField("Connection")?.ToString();

                    IToolConnectionId toolConnectionId =
                        toolConnectionIdFactory(providerGlobalClassGuid, () => connectionId,
                            _ => throw new InvalidOperationException());
                    IToolConnectionHeader toolConnectionHeader = toolConnectionHeaderFactory(toolConnectionId,
                        () => connectionName, _ => throw new InvalidOperationException());

                    // All returns exactly one header on every call, even when both fields are
                    // missing.
                    headers.Add(toolConnectionHeader);

                    return headers;
                };

            _replaceAll =
                (stepData, connectionHeaders) =>
                {
                    var ralvanoConnectionHeaders =
                        connectionHeaders.Select(c => connectionDataConversionService.ToRalvanoModel(c));
                    // Only the first header is converted and stored, and any further headers are
                    // ignored. With an empty sequence nothing is written, and the existing fields
                    // are kept.
                    var ralvanoConnectionHeader = ralvanoConnectionHeaders.FirstOrDefault();
                    if (ralvanoConnectionHeader != null)
                    {
                        IEntryFieldsSet f = fs(stepData, toolPath);

                        // The stored id is the RALVANO model's Key, and the display name comes
                        // from the same converted header.
                        f.SetField("ConnectionID", ralvanoConnectionHeader.Id.Key);
                        f.SetField("Connection", ralvanoConnectionHeader.DisplayName);
                    }
                };
        }

        public IEnumerable<IToolConnectionHeader> All(IEntryChunksSet stepData)
        {
            return _all(stepData);
        }

        public void ReplaceAll(IEntryChunksSet stepData, IEnumerable<IToolConnectionHeader> connectionHeaders)
        {
            _replaceAll(stepData, connectionHeaders);
        }
    }

    internal class ManagedStepConnectionRepository : IManagedStepConnectionRepository
    {
        private readonly Func<IEntryChunksSet, IEnumerable<IToolConnectionHeader>> _all;
        private readonly Action<IEntryChunksSet, IEnumerable<IToolConnectionHeader>> _replaceAll;

        public ManagedStepConnectionRepository(Data.StoreEntryFactory storeEntryFactory,
            Data.EntryDataFactory entryDataFactory,
            RalvanoToolConnectionHeaderFactory ralvanoToolConnectionHeaderFactory,
            IConnectionDataConversionService connectionDataConversionService,
            RALVANO.StrongTypes.BpaApi.IManagedToolStepConnectionRepository ralvanoManagedToolStepConnectionRepository, string toolPath)
        {
            _all =
                stepData =>
                {
                    IEntryData entryData = entryDataFactory(stepData, toolPath);
                    // The entry data is wrapped for the RALVANO repository, with default values
                    // for the first three factory arguments.
                    RALVANO.StrongTypes.IEntryData ralvanoEntryData = storeEntryFactory(default, default, default, entryData, toolPath);
                    var headers =
                        ralvanoManagedToolStepConnectionRepository.All(ralvanoEntryData)
                            .Select(c => connectionDataConversionService.ToToolModel(c)).ToList();

                    return headers;
                };

            // The conversion is lazy, so ToRalvanoModel runs while the ralvano repository enumerates
            // the headers.
            _replaceAll =
                (stepData, connectionHeaders) =>
                {
                    IEntryData entryData = entryDataFactory(stepData, toolPath);
                    RALVANO.StrongTypes.IEntryData ralvanoEntryData = storeEntryFactory(default, default, default, entryData, toolPath);
                    var ralvanoConnectionHeaders =
                        connectionHeaders.Select(c => connectionDataConversionService.ToRalvanoModel(c));

                    ralvanoManagedToolStepConnectionRepository.ReplaceAll(ralvanoEntryData, ralvanoConnectionHeaders);
                };
        }

        public IEnumerable<IToolConnectionHeader> All(IEntryChunksSet stepData)
        {
            return _all(stepData);
        }

        public void ReplaceAll(IEntryChunksSet stepData, IEnumerable<IToolConnectionHeader> connectionHeaders)
        {
            _replaceAll(stepData, connectionHeaders);
        }
    }

    internal class NativeStepConnectionRepository : INativeStepConnectionRepository
    {
        private readonly Func<IEntryChunksSet, IEnumerable<IToolConnectionHeader>> _all;
        private readonly Action<IEntryChunksSet, IEnumerable<IToolConnectionHeader>> _replaceAll;

        public NativeStepConnectionRepository(
            IConnectionDataConversionService connectionDataConversionService,
            RALVANO.StrongTypes.BpaApi.INativeToolStepConnectionRepository ralvanoNativeToolStepConnectionRepository,
            RalvanoReadChunksSetFactory ralvanoReadOnlyEntryChunksFactory)
        {
            _all =
                (stepData) =>
                {
                    // Step data is exposed to the RALVANO native repository through a read-only
                    // chunks wrapper, and the result is converted back into tool headers.
                    RALVANO.StrongTypes.BpaApi.IRalvanoEntryChunksSet ralvanoEntryChunksSet = ralvanoReadOnlyEntryChunksFactory(stepData);
                    var headers =
                        ralvanoNativeToolStepConnectionRepository.All(ralvanoEntryChunksSet)
                            .Select(c => connectionDataConversionService.ToToolModel(c)).ToList();

                    return headers;
                };

            _replaceAll =
                (IEntryChunksSet stepData, IEnumerable<IToolConnectionHeader> connectionHeaders) =>
                {
                    // ReplaceAll for not supported for Native tools - should not be even called
                };
        }

        public IEnumerable<IToolConnectionHeader> All(IEntryChunksSet stepData)
        {
            return _all(stepData);
        }

        public void ReplaceAll(IEntryChunksSet stepData, IEnumerable<IToolConnectionHeader> connectionHeaders)
        {
            _replaceAll(stepData, connectionHeaders);
        }
    }

    /// <summary>
    /// Wraps another repository: All is passed through unchanged, while ReplaceAll first checks
    /// every header against one allowed provider scope and that scope's existing connections.
    /// </summary>
    internal class StepConnectionRepositoryScopeGuard : IStepConnectionRepositoryScopeGuard
    {
        private readonly IToolStepConnectionRepository _inner;
        private readonly IToolConnectionCollection _toolConnection;
        private readonly Guid _allowedScopeGlobalGuid;
        private readonly Guid _allowedScopeConfigGuid;

        public StepConnectionRepositoryScopeGuard(IProviderLookup providerLookup, Guid allowedScopeAnyGuid,
            IToolStepConnectionRepository inner, IToolConnectionCollection toolConnection)
        {
            // The guid may be of any kind and is resolved to its global guid. An unresolvable one
            // maps to Guid.Empty and is rejected. The global guid is used for scope checks, and
            // the original guid is used for the connection lookup.
            _allowedScopeGlobalGuid = providerLookup.DoGlobalGuidJob(allowedScopeAnyGuid, globalGuid => globalGuid.Global,
                () => Guid.Empty);
            if (_allowedScopeGlobalGuid == Guid.Empty)
            {
                throw new ArgumentException($"{nameof(allowedScopeAnyGuid)}:{allowedScopeAnyGuid}");
            }

            _inner = inner;
            _toolConnection = toolConnection;
            _allowedScopeConfigGuid = allowedScopeAnyGuid;
        }

        public IEnumerable<IToolConnectionHeader> All(IEntryChunksSet stepData)
        {
            return _inner.All(stepData);
        }

        public void ReplaceAll(IEntryChunksSet stepData,
            IEnumerable<IToolConnectionHeader> connectionHeaders)
        {
            // The existing connections are fetched once per call, before any header is checked.
            IEnumerable<IToolConnection> connections =
                _toolConnection.GetGlobalConnectionRepositoryForTool(_allowedScopeConfigGuid).GetAll();

            // Checking is all-or-nothing. The first invalid header throws before the inner
            // repository is called, so step data is not touched. connectionHeaders is enumerated
            // here and again by the inner ReplaceAll.
            foreach (IToolConnectionHeader header in connectionHeaders)
            {
                var hasScopeMismatch = header.Id.LocalKeyScope != _allowedScopeGlobalGuid;
                if (hasScopeMismatch)
                {
                    throw new ArgumentException(
                        $"The connection header is not valid for this repository:{header.Id.LocalKeyScope}, allowed scope is: {_allowedScopeGlobalGuid}");
                }

                // Existence is checked by LocalKey alone, because the scope has already been
                // compared above.
                var exists = connections.Any(g => g.Header.Id.LocalKey == header.Id.LocalKey);
                if (!exists)
                {
                    throw new ArgumentException(
                        $"Connection does not exist: [{header.Id.LocalKeyScope}:::{header.Id.LocalKey}]");
                }
            }

            _inner.ReplaceAll(stepData, connectionHeaders);
        }
    }
}
