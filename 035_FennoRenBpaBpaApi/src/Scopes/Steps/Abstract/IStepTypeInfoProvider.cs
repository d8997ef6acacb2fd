/*
 * Answers questions about step types keyed by Guid within one entry scope. It says whether a type
 * is well known and gives its display name. It maps a type to its runtime, global, config,
 * redirected and user class ids, and says whether the type is managed or IsItsdk.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Steps.Abstract
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;

  internal interface IStepTypeInfoProvider
  {
    bool IsWellKnownType(Guid type);


    string GetDisplayName(Guid type);


    IEnumerable<Guid> ListWellKnownTypes();


    Guid GetRuntimeClsId(Guid type);


    Guid GetGlobalClsId(Guid type);


    Guid GetConfigClsId(Guid type);


    Guid GetRedirectedClsId(Guid type);


    Guid GetUserClsId(Guid type);


    EntryScopeEnum ProviderScope { get; }


    bool IsManaged(Guid type);


    bool IsItsdk(Guid type);
  }
}
