/*
 * Stores a tool's global connections: lists them, adds, updates, deletes, and checks existence by
 * id. It also works on untyped settings objects: it creates them, tests whether an object is one,
 * and reads or writes its key and display name.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Connections
{
    using System;
    using System.Collections.Generic;

    public interface IGlobalConnectionRepository : IDisposable
    {
        IEnumerable<IToolConnection> GetAll();

        void Add(IToolConnection entity);

        void Update(IToolConnection entity);

        void Delete(IToolConnectionId id);

        Boolean Exists(IToolConnectionId id);

        Boolean IsConfiguration(Object obj);

        Object NewSettingsInstance();

        String GetKeyFromConfiguration(Object settings);

        void SetKeyInConfiguration(Object settings, String newKey);

        String GetDisplayNameFromConfiguration(Object settings);

        void SetDisplayNameInConfiguration(Object settings, String newDisplayName);
    }
}
