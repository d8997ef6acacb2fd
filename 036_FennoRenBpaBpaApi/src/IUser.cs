/*
 * Describes one user: id, name, native account, allowed actions and operations, script objects and
 * a nullable last login. The user converts itself to a chunk set through ToChunkSet and saves
 * changes through Update.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public interface IUser
    {
        IEntryId UserId { get; }

        string Name { get; }

        bool IsDefaultAdministrator { get; }

        INativeUser NativeUser { get; }

        IAllowedActions Actions { get; }

        IScriptObjects ScriptObjects { get; }

        DateTime? LastLoggedIn { get; }

        IAllowedOperations AllowedOperations { get; }

        IEntryChunksSet ToChunkSet();

        void Update();
    }
}
