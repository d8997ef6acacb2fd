/*
 * The session's internal services: building and exporting chunk sets from raw bytes, Windows
 * account validation, and the connector and stores as untyped objects.
 */
using System;
using Autofac;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.Threaded;
using FennoRen.Bpa.BpaApi.CoreInfrastructure;
using FennoRen.Bpa.BpaApi.Internal;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IInternalServices
    {
        IEntryChunksSet CreateChunksSetFromBytes(byte[] bytes);
        IChunksSetExporter ChunksSetExporter { get; }
        object ClientConnector { get; }
        object ConfigStore { get; }
        object RepositoryStore { get; }
        object LogStore { get; }
        IInternalWindowsAccountValidator WindowsAccountValidator { get; }
    }
}
