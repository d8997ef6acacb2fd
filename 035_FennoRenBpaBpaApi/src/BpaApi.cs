/*
 * Declares the internal delegate types that the API uses as factories and hooks. Components
 * receive one of these instead of calling constructors directly, so they can build exceptions,
 * users, lists, sessions and policies. Two of the delegates are hooks over entry chunk sets rather
 * than factories.
 */
using System;
using System.Collections.Generic;
using System.Security;
using FennoRen.Bpa.BpaApi.Data;
using FennoRen.Bpa.BpaApi.Extensions;
using FennoRen.Bpa.BpaApi.FileSystem.Abstract;
using FennoRen.Bpa.BpaApi.Impl.Engines.Remote;
using FennoRen.Bpa.BpaApi.Impl.Engines.RemoteRoles;
using FennoRen.Bpa.BpaApi.Impl.Services;
using FennoRen.Bpa.BpaApi.Impl.Other;
using FennoRen.Bpa.BpaApi.Impl.RoleBased;
using FennoRen.Bpa.BpaApi.Impl.RoleBpa;
using FennoRen.Bpa.BpaApi.Impl.RoleFactory;
using FennoRen.Bpa.BpaApi.Impl.RoleFileSystem;
using FennoRen.Bpa.BpaApi.Impl.RolePackage;
using FennoRen.Bpa.BpaApi.Impl.RoleRegistry;
using FennoRen.Bpa.BpaApi.Impl.RoleServer;
using FennoRen.Bpa.BpaApi.Impl.RoleSys;
using FennoRen.Bpa.BpaApi.Impl.RoleTask;
using FennoRen.Bpa.BpaApi.Impl.RoleThread;
using FennoRen.Bpa.BpaApi.Impl.RoleUsers;
using FennoRen.Bpa.BpaApi.SystemRegistry.Abstract;
using Castle.Core;
using FennoRen.Bpa.BpaApi.Function.NativeStructures.IWUI;

namespace FennoRen.Bpa.BpaApi
{
    internal delegate AccessDeniedException AccessDeniedExceptionImplFactory(string message, SecurityException inner);
    internal delegate IActiveUser ActiveUserFactory(IUser user, NativeStructures.ACTIVEUSERENTRY_DOMAIN activeUser);
    /// <summary>
    /// Hook run after an entry is loaded. It receives the target and source ids, the target's
    /// parent id, the target's chunk set and the incoming data mapper, and returns a chunk set in
    /// place of the one passed in.
    /// </summary>
    internal delegate IEntryChunksSet AfterLoadingEntryDelegate(IEntryId targetId, IEntryId targetParentId, IEntryChunksSet targetChunksSet, IEntryId sourceId, IIncommingEntryDataMapper entriesMap);
    internal delegate IAllowedActions AllowedActionsFactory(bool isForSystemAdministrator, IEntryChunksSet userData);
    internal delegate IAllowedAllFolderPermissionMembersAccessPolicy AllowedAllFolderPermissionMembersAccessPolicyFactory();
    internal delegate IAllowedOperations AllowedOperationsFactory(IUser user);
    internal delegate IAvailableStepsList AvailableStepsListFactory();
    /// <summary>
    /// Counterpart hook run before saving. It has no parent id or mapper, and it also returns a
    /// chunk set in place of the one it was given.
    /// </summary>
    internal delegate IEntryChunksSet BeforeSavingEntryDelegate(IEntryId targetId, IEntryChunksSet targetChunksSet, IEntryId sourceId);
    internal delegate IBpaSession BpaSessionFilteredByServerRoleFactory(IBpaSession inner);
    internal delegate ICallableWithErrorPolicyBuilder CallWithErrorPolicyFactory();
    internal delegate ChunkNotFoundExceptionImpl ChunkNotFoundExceptionImplFactory();
    internal delegate IConnectionSink ConnectionSinkFactory();
    /// <summary>
    /// Each validator is handed the current items and the candidate item. Because of params, a list
    /// can be built with no validators at all.
    /// </summary>
    internal delegate IConstrainedList<T> ConstrainedListFactory<T>(params Action<IEnumerable<T>, T>[] itemValidators);
    internal delegate ITaskCopyright CopyrightFactory(Func<string> getCopyright, Action<string> setCopyright, Func<string> getPassword, Action<string> setPassword);
}
