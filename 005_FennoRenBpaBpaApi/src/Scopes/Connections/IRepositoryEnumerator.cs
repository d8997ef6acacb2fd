/*
 * Enumerator over IToolConnectionEnvelope items that adds no members of its own.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using FennoRen.Bpa.BpaApi.Scopes.Connections;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IRepositoryEnumerator : IEnumerator<IToolConnectionEnvelope>
    {
    }
}
