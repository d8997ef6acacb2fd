/*
 * Holds one tool connection's header and untyped settings, with calls to add, update, delete and
 * check existence.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public interface IToolConnection
    {
        IToolConnectionHeader Header { get; }

        Object Settings { get; }

        void Add();

        void Update();

        void Delete();

        Boolean Exists();
    }
}
