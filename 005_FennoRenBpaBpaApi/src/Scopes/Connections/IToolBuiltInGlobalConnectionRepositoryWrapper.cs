/*
 * Extends IGlobalConnectionRepository with add, update, delete, exists and get-all over
 * IToolConnection entities, keyed by IToolConnectionId, plus untyped helpers that create a
 * settings object and read or write its key and display name.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using FennoRen.Bpa.BpaApi.Scopes.Connections;
using RALVANO.StrongTypes.BpaApi;
using RALVANO.StrongTypes;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IToolBuiltInGlobalConnectionRepositoryWrapper : global::FennoRen.Bpa.BpaApi.Scopes.Connections.IGlobalConnectionRepository
    {
        IEnumerable<IToolConnection> GetAll();
        void Delete(IToolConnectionId id);
        bool Exists(IToolConnectionId id);
        void Update(IToolConnection entity);
        void Add(IToolConnection entity);
        /// <summary>
        /// The configuration helpers below take plain object arguments, so this check is how a
        /// caller can test a value before passing it to them.
        /// </summary>
        bool IsConfiguration(object obj);
        object NewSettingsInstance();
        string GetKeyFromConfiguration(object configuration);
        void SetKeyInConfiguration(object xmlConfiguration, string newKey);
        string GetDisplayNameFromConfiguration(object configuration);
        void SetDisplayNameInConfiguration(object configuration, string newDisplayName);
        void Dispose();
    }
}
