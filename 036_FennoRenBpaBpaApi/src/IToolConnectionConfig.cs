/*
 * Identifies a tool connection configuration by Guid and saves or deletes it.
 */
namespace FennoRen.Bpa.BpaApi
{
    using System;

    public interface IToolConnectionConfig
    {
        Guid WorldWideIdentifier { get; }

        void Save();

        void Delete();
    }

}
