/*
 * Declares the same global connection members as IDefaultGlobalItsdkBasedConnectionRepository:
 * add, update, delete and existence checks keyed by IToolConnectionId, GetAll, and key and display
 * name accessors on an untyped settings object, with NewSettingsInstance to create one.
 */
using System.Collections.Generic;
using System;
using FennoRen.Bpa.BpaApi.Scopes.Connections;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IGlobalConnectionRepositoryScopeGuard : global::FennoRen.Bpa.BpaApi.Scopes.Connections.IGlobalConnectionRepository
    {
        void Add(IToolConnection entity);
        void Delete(IToolConnectionId id);
        void Dispose();
        bool Exists(IToolConnectionId id);
        IEnumerable<IToolConnection> GetAll();
        string GetDisplayNameFromConfiguration(object settings);
        string GetKeyFromConfiguration(object settings);
        bool IsConfiguration(object obj);
        object NewSettingsInstance();
        void SetDisplayNameInConfiguration(object settings, string newDisplayName);
        void SetKeyInConfiguration(object settings, string newKey);
        void Update(IToolConnection entity);
    }
}
