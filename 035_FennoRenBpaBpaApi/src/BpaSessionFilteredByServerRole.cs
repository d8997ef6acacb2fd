/*
 * Wraps an inner session and lets the current user reach several of its sub-objects only when that
 * user's role flag is set. The user is resolved once in the constructor, and each role flag is
 * read by reflection as a bool property named by a guard string. Every guarded property checks the
 * role on each read and throws SecurityException before the inner object is fetched. Unguarded
 * members and Close, Flush and Dispose pass straight through to the inner session.
 */
using FennoRen.Bpa.BpaApi.Internal;
using FennoRen.Bpa.BpaApi.PublicEnums;
using FennoRen.Bpa.BpaApi.Scopes.Agents;
using FennoRen.Bpa.BpaApi.Scopes.Users;
using System;
using System.Security;

namespace FennoRen.Bpa.BpaApi
{
internal class BpaSessionFilteredByServerRole<T> : IInternalBpaSession where T : IBpaSession
{
    protected readonly T _inner;
    private readonly INativeUser _tcUser;

    public BpaSessionFilteredByServerRole(T inner, ICurrentUserProvider currentUserProvider)
    {
        _inner = inner;
        // The native user is taken once here, so every later role check reads flags from this same
        // object for the lifetime of the wrapper.
        _tcUser = currentUserProvider.GetCurrentUser().NativeUser;
    }

    /// <summary>
    /// The lambda runs only after the role check passes, so a denied caller never touches the inner
    /// session's property.
    /// </summary>
    public IFolder RootFolder => ApplySecurity(UserRoles.TaskAdministrator.Desc(), () => _inner.RootFolder);

    public IAllTasks Tasks => ApplySecurity(UserRoles.TaskAdministrator.Desc(), () => _inner.Tasks);
    public ISteps Steps => ApplySecurity(UserRoles.TaskAdministrator.Desc(), () => _inner.Steps);

    public IGlobalConnectionXmls ToolConnectionXmls => ApplySecurity(UserRoles.ToolAdministrator.Desc(), () => _inner.ToolConnectionXmls);

    /// <summary>
    /// Either role is enough; the || short-circuits, so the second role is read only when the first
    /// is false. This overload's message names no role.
    /// </summary>
    public IServerOptions Options => ApplySecurity(CheckSecurity(UserRoles.ServerAdministrator.Desc()) || CheckSecurity(UserRoles.TaskAdministrator.Desc()), () => _inner.Options);

    public IUsers Users => ApplySecurity(CheckSecurity(UserRoles.SecurityAdministrator.Desc()) || CheckSecurity(UserRoles.TaskAdministrator.Desc()), () => _inner.Users);
    public IUser CurrentUser => _inner.CurrentUser;

    public IProvidersRoot Providers => _inner.Providers;

    public IShortcutGroups ShortcutGroups => _inner.ShortcutGroups;

    public IGlobalFormulas Formulas => ApplySecurity(UserRoles.FormulaAdministrator.Desc(), () => _inner.Formulas);
    public IGlobalFunctions Functions => ApplySecurity(UserRoles.FunctionAdministrator.Desc(), () => _inner.Functions);

    public IGlobalVariables Variables => ApplySecurity(UserRoles.VariableAdministrator.Desc(), () => _inner.Variables);

    public IInternalServices InternalServices
    {
        get
        {
            // Internal services exist only when the wrapped session is itself internal; any other
            // inner session makes this getter throw.
            if (!(_inner is IInternalBpaSession internalBpaSession))
            {
                throw new ApplicationException("BpaSession is not set to the internal mode");
            }

            return internalBpaSession.InternalServices;
        }
    }

    public IServerStatus ServerStatus => _inner.ServerStatus;
    public IEventLog EventLog => _inner.EventLog;
    public IEntryLocks Locks => _inner.Locks;
    public ILicenseKeys LicenseKeys => _inner.LicenseKeys;

    public IRepositories Repositories => ApplySecurity(UserRoles.RepositoryAdministrator.Desc(), () => _inner.Repositories);

    public IOemInformation OemInformation => _inner.OemInformation;

    public IServerMeta ServerMeta => _inner.ServerMeta;

    public ITokenManager TokenManager => _inner.TokenManager;

    public IMaintenance Maintenance => ApplySecurity(CheckSecurity(UserRoles.ServerAdministrator.Desc()) || CheckSecurity(UserRoles.SystemAdministrator.Desc()), () => _inner.Maintenance);
    public IAgents Agents => _inner.Agents;

    public IRecycleBin RecycleBin => _inner.RecycleBin;

    public IImportExport ImportExport => _inner.ImportExport;

    public virtual void Close()
    {
        _inner.Close();
    }

    public virtual void Flush()
    {
        _inner.Flush();
    }

    /// <summary>
    /// Close is virtual, so disposing a subclass runs that subclass's override.
    /// </summary>
    public void Dispose()
    {
        Close();
    }

    public bool CheckSecurity(string guardPropertyName)
    {
        // The guard name must match a public instance bool property of the native user; if no
        // property matches, GetProperty returns null and the next member access throws
        // NullReferenceException.
        var result = (bool)_tcUser.GetType().GetProperty(guardPropertyName).GetMethod.Invoke(_tcUser, new object[] {});
        return result;
    }

    private TObject ApplySecurity<TObject>(string guardPropertyName, Func<TObject> objectProvider)
    {
        var hasAccess = CheckSecurity(guardPropertyName);

        if (!hasAccess)
        {
            // The message drops the first two characters of the guard name; a name shorter than
            // two characters makes Substring throw instead.
            throw new SecurityException("Required role " + guardPropertyName.Substring(2) + " is missing");
        }

        return objectProvider();
    }

    private TObject ApplySecurity<TObject>(bool hasAccess, Func<TObject> objectProvider)
    {
        if (!hasAccess)
        {
            throw new SecurityException("Required role is missing");
        }

        return objectProvider();
    }
}
}
